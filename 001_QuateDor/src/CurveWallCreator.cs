/*
 * Builds the meshes of a curved wall from a CurveWall model as child objects of this component.
 * SetUp stores the model. UpdateMesh1 then joins its two point lines (pointsList and
 * pointsListOut) into one outline and builds a top cap, two end caps and a ceiling-height outline
 * placed under a shared root. When no window height is set, it also builds both wall faces, the
 * floor, the ceiling and colliders. Pieces are named children that are found again by name on the
 * next rebuild, so their meshes are replaced rather than duplicated. UpdateMeshObj turns paired
 * vertices into quad strips, and CreateWallMesh triangulates an outline through the
 * CreatePolygonByPoly2T singleton; the private window helpers combine strips to build an opening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

/// <summary>
/// 负责创建异形墙的类
/// </summary>
public class CurveWallCreator : MonoBehaviour
{
    /// <summary>
    /// //添加开洞后面的点距离
    /// </summary>
    private float _buttomPointsDistance = 1;
    /// <summary>
    /// //添加开洞后面的点距离
    /// </summary>
    private float _topPointsDistance = 0.3f;
    /// <summary>
    /// 关联的模型
    /// </summary>
    private CurveWall curveWall;
    /// <summary>
    /// 缓存创建的mesh
    /// </summary>
    private Mesh mesh;
    /// <summary>
    /// 设置关联的模型
    /// </summary>
    /// <param name="curveWall"></param>
    public void SetUp(CurveWall curveWall)
    {
        // The model must be set before UpdateMesh1, which returns without doing anything while it
        // is null.
        this.curveWall = curveWall;
        // 为mesh组件创建新的mesh对象
        mesh = new Mesh();
        // Needs a MeshFilter on this object; GetComponent returns null otherwise and the
        // assignment throws.
        gameObject.GetComponent<MeshFilter>().mesh = mesh;
    }
    /// <summary>
    /// 创建异形墙的9个组成部分
    /// </summary>
    [ContextMenu("Execute")]
    public void UpdateMesh1()
    {
        if (curveWall == null)
        {
            return;
        }
        //重设高度
        curveWall.Height = Config3D.WALL_HEIGHT;
        //计算中心
        curveWall.CalculateCenter();
        //第一面墙
        List<Vector3> vertexslistout = new List<Vector3>();
        // Joins the base-side points with the reversed offset-side points into one closed outline;
        // e.g. pointsList [A,B,C] and pointsListOut [A',B',C'] give [A,B,C,C',B',A'].
        // vertexslistin keeps the reversed copy [C',B',A'] and is read again below.
        vertexslistout.AddRange(curveWall.pointsList);
        List<Vector3> vertexslistin = new List<Vector3>();
        vertexslistin.AddRange(curveWall.pointsListOut);
        vertexslistin.Reverse();
        vertexslistout.AddRange(vertexslistin);
        //创建屋顶
        List<Vector3> sqvertexslistin = new List<Vector3>();
        // Raises every outline point to wall height while keeping x and z, so the top outline has
        // the same order as the ground one.
        for (int i = 0; i < vertexslistout.Count; i++)
        {
            sqvertexslistin.Add(new Vector3(vertexslistout[i].x, curveWall.Height, vertexslistout[i].z));
        }
        // CreateWallMesh returns null when triangulation fails, so the material is set only on
        // success.
        var wallTop = CreateWallMesh("Top", sqvertexslistin, true);
        if (wallTop != null)
            wallTop.gameObject.GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.OutWall3DMat();
        //四个疙瘩
        vertexslistout.Reverse();
        //用于内部显示墙
        //插值
        List<Vector3> overList = new List<Vector3>();
        // After the reversal above, vertexslistout runs [A',B',C',C,B,A]; overList starts from the
        // reversed offset side [C',B',A'] and then adds the first and last base points.
        overList.AddRange(vertexslistin);
        overList.Add(curveWall.pointsList[0]);
        overList.Add(curveWall.pointsList[curveWall.pointsList.Count - 1]);
        // Reversing gives [C,A,A',B',C']: the offset side, closed off by the two base-side end
        // points. The next loop lifts it to wall height.
        overList.Reverse();
        for (int i = 0; i < overList.Count; i++)
        {
            overList[i] = new Vector3(overList[i].x, curveWall.Height, overList[i].z);
        }

        // The root sits on the singleton and is shared by every curved wall, so pieces from
        // different walls are told apart by the Id in their name.
        if (Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot == null)
        {
            Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot = new GameObject("lur");
            Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot.layer = LayerMask.NameToLayer("Ground"); ;
        }
        else
        {
            // The previous piece was moved under this shared root, so the transform.Find inside
            // CreateWallMesh cannot see it. It is removed here first, together with its mesh, so a
            // rebuild does not leave a duplicate; DestroyImmediate removes it at once instead of
            // at frame end.
            var exitTf = Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot.transform.Find("other" + curveWall.Id);
            if (exitTf != null)
            {
                Destroy(exitTf.GetComponent<MeshFilter>().sharedMesh);
                DestroyImmediate(exitTf.gameObject);
            }
            exitTf = null;
        }

        // Created under this transform, then moved to the shared root with its local values kept,
        // put on the LittleMap layer, given two-sided shadows and the ceiling material.
        var wallleftbotom1 = CreateWallMesh("other" + curveWall.Id, overList, false);
        if (wallleftbotom1 != null)
        {
            wallleftbotom1.gameObject.layer = LayerMask.NameToLayer("LittleMap");
            wallleftbotom1.SetParent(Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot.transform, false);

            var meshRen = wallleftbotom1.gameObject.GetComponent<MeshRenderer>();
            meshRen.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
            meshRen.material = ResourcesHelper.Instance.Ceil3DMat();
        }

        // End cap at the first point: vertexslistout[0] is A' and its last item is A, while the
        // last and first items of sqvertexslistin are A' and A at wall height. Together they give
        // the quad A', A, A-top, A'-top.
        var left = new Vector3[] {
            vertexslistout[0],
            vertexslistout[vertexslistout.Count - 1],
            sqvertexslistin[sqvertexslistin.Count-1],
            sqvertexslistin[0]
        };

        // Four vertices make one quad (two triangles) in UpdateMeshObj; a null material means
        // OutWall3DMat and OutWallLayer when the piece is first created.
        var wallleft = UpdateMeshObj("Left", left, null);

        // End cap at the last point: index pointsList.Count of the raised outline is C' on top,
        // the index before it is C on top, vertexslistin[0] is C' and the last base point is C.
        var right = new Vector3[] {
            sqvertexslistin[curveWall.pointsList.Count],
            sqvertexslistin[curveWall.pointsList.Count-1],
            vertexslistin[0],
            curveWall.pointsList[curveWall.pointsList.Count-1]
        };
        var wallright = UpdateMeshObj("Right", right, null);

        // OpenWindow is false when WHeight is zero or negative, and only then are the faces,
        // floor, ceiling and colliders rebuilt here.
        if (!OpenWindow)
        {
            //用于外部显示墙墙
            List<Vector3> innerPoints = new List<Vector3>();
            List<Vector3> outsPoints = new List<Vector3>();
            List<Vector3> outsPointsList = new List<Vector3>();
            List<Vector3> innerPointsList = new List<Vector3>();
            List<Vector3> top_innerPointsList = new List<Vector3>();
            outsPoints.AddRange(curveWall.pointsListOut);
            //创建top面
            for (int i = 0; i < curveWall.pointsListOut.Count; i++)
            {
                top_innerPointsList.Add(new Vector3(curveWall.pointsListOut[i].x, curveWall.Height, curveWall.pointsListOut[i].z));
            }

            innerPoints.AddRange(curveWall.pointsList);
            for (int i = 0; i < curveWall.pointsList.Count; i++)
            {
                innerPointsList.Add(new Vector3(curveWall.pointsList[i].x, curveWall.Height, curveWall.pointsList[i].z));
                outsPointsList.Insert(0, new Vector3(curveWall.pointsList[i].x, curveWall.Height, curveWall.pointsList[i].z));
            }

            List<Vector3> toins = new List<Vector3>();
            List<Vector3> tooutts = new List<Vector3>();

            // Interleaves a top point and a ground point for each base point, top first, so each
            // two neighbouring columns form one quad in UpdateMeshObj; e.g. 3 points give 6
            // vertices and 2 quads.
            for (int i = 0; i < innerPoints.Count; i++)
            {
                toins.Add(innerPointsList[i]);
                toins.Add(innerPoints[i]);
            }

            // The offset side interleaves ground first, the reverse of the base side, so its
            // triangles wind the other way and this face points away from the base-side face.
            for (int i = 0; i < outsPoints.Count; i++)
            {
                tooutts.Add(outsPoints[i]);
                tooutts.Add(top_innerPointsList[i]);
            }
            // Back gets the inner-wall material only when it is first created. Front's material
            // and layer are set again below because UpdateMeshObj applies them only to a new
            // renderer.
            var win = UpdateMeshObj("Back", toins.ToArray(), ResourcesHelper.Instance.InWall3DMat());
            var wout = UpdateMeshObj("Front", tooutts.ToArray(), null);

            //清理和生成地板 
            wallTop = CreateWallMesh("Down", curveWall.pointsList, true);
            if (wallTop != null)
                wallTop.gameObject.GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.Room3DMat();

            //创建顶部
            wallTop = CreateWallMesh("UP", innerPointsList, false);
            if (wallTop != null)
                wallTop.gameObject.GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.InWall3DMat();
            wout.GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.OutWall3DMat();
            wout.gameObject.layer =LayerMask. NameToLayer("OutWallLayer");

            // An existing collider still refers to the mesh destroyed during the rebuild, so it is
            // removed and a new one is added; a newly added MeshCollider takes the MeshFilter's
            // current mesh.
            if (win.gameObject.GetComponent<MeshCollider>() == null)
            {
                win.gameObject.AddComponent<MeshCollider>();
            }
            else
            {
                DestroyImmediate(win.gameObject.GetComponent<MeshCollider>());
                win.gameObject.AddComponent<MeshCollider>();
            }
            if (wout.gameObject.GetComponent<MeshCollider>() == null)
            {
                wout.gameObject.AddComponent<MeshCollider>();
            }
            else
            {
                DestroyImmediate(wout.gameObject.GetComponent<MeshCollider>());
                wout.gameObject.AddComponent<MeshCollider>();
            }
        }
    }

    /// <summary>
    /// 作用更新mesh  当前使用
    /// </summary>
    public Transform UpdateMeshObj(string name, Vector3[] vertex, Material mat = null)
    {
        // Reuses a direct child with this name, so repeated calls with the same name replace one
        // object's mesh rather than adding objects.
        var tf = transform.Find(name);
        if (!tf)
        {
            tf = new GameObject(name).transform;
            // With no material given, the piece gets the outer-wall material and OutWallLayer. The
            // material and layer are applied only when a renderer is added here, never to an
            // existing renderer.
            if (mat == null)
            {
                tf.gameObject.AddComponent<MeshRenderer>().material = ResourcesHelper.Instance.OutWall3DMat();
                tf.gameObject.layer = LayerMask.NameToLayer("OutWallLayer");
            }
            else
            {
                tf.gameObject.AddComponent<MeshRenderer>().material = mat;
            }
            tf.gameObject.AddComponent<MeshFilter>();
            tf.transform.SetParent(transform, false);
        }
        else
        {
            if (!tf.gameObject.GetComponent<MeshRenderer>())
            {
                if (mat == null)
                {
                    tf.gameObject.AddComponent<MeshRenderer>().material = ResourcesHelper.Instance.OutWall3DMat();
                    tf.gameObject.layer = LayerMask.NameToLayer("OutWallLayer");
                }
                else
                {
                    tf.gameObject.AddComponent<MeshRenderer>().material = mat;
                }
            }
            
            if (!tf.gameObject.GetComponent<MeshFilter>())
            {
                tf.gameObject.AddComponent<MeshFilter>();
            }

            // Clears any children of the reused piece; Destroy takes effect at the end of the
            // frame.
            for (int i = tf.transform.childCount - 1; i >= 0; --i)
            {
                UnityEngine.Object.Destroy(tf.transform.GetChild(i).gameObject);
            }
        }
        Mesh curMesh;
        Mesh mesh = new Mesh();
        // The old mesh is destroyed before the new one is assigned, so a rebuild does not leave
        // the previous Mesh object behind.
        var oldMesh = tf.GetComponent<MeshFilter>().sharedMesh;
        if (oldMesh != null)
            Destroy(oldMesh);
        tf.GetComponent<MeshFilter>().mesh = mesh;
        curMesh = mesh;

        // Vertices are set before triangles because Unity rejects triangle indices that point past
        // the current vertex array.
        curMesh.vertices = vertex;

        // Vertices are read as pairs along a strip. k pairs give k-1 quads of six indices each, so
        // the length is 6(k-1) = 3·2k - 6. The vertex count must be even for the loop to fill the
        // array exactly, and 2 vertices give an empty mesh.
        int[] triangles = new int[vertex.Length * 3 - 6];

        int n = 0;

        // Each step joins the pair n,n+1 with the pair n+2,n+3 as the triangles (n,n+2,n+1) and
        // (n+1,n+2,n+3); e.g. 4 vertices give 0,2,1 and 1,2,3. The order of the two vertices
        // within each pair decides which way the quad faces.
        for (int i = 0; i < triangles.Length; i += 6)
        {
            triangles[i] = n;
            triangles[i + 1] = n + 2;
            triangles[i + 2] = n + 1;
            triangles[i + 3] = n + 1;
            triangles[i + 4] = n + 2;
            triangles[i + 5] = n + 3;
            n += 2;

        }

        curMesh.triangles = triangles;

        curMesh.RecalculateBounds();
        curMesh.RecalculateNormals();
        // Passing false keeps the mesh data readable on the CPU after upload.
        curMesh.UploadMeshData(false);

        return tf;
    }

    /// <summary>
    /// Fixed integer values for the six sides of a wall piece.
    /// </summary>
    enum Face {
        Buttom=0,
        Top=1,
        Left=2,
        Right=3,
        Back=4,
        Front=5,
    }
    /// <summary>
    /// 更新底部面积
    /// </summary>
    public void UpdateButtomMesh()
    {
        //顶点必须是逆时针
        var vertex = new Vector3[curveWall.points.Length + 1];
        // Vertex 0 is the midpoint of V1 and V2 and is the fan centre; e.g. V1 (0,0,0) and V2
        // (2,0,4) give (1,0,2). The model's points follow from index 1.
        vertex[0] = (curveWall.V1 + curveWall.V2) * .5f;
        for (int i = 1; i < vertex.Length; i++)
        {
            vertex[i] = curveWall.points[i - 1];
        }
        // Every vertex is set to height 0.01, just above y = 0.
        for (int i = 0; i < vertex.Length; i++)
        {
            vertex[i].y = .01f;
        }

        List<int> bTriangles = new List<int>();
        // Fan indices: each step adds the centre 0 with vertices i and i+1, giving points.Length
        // triangles for points.Length + 1 vertices.
        for (int i = 0; i < vertex.Length - 1; i++)
        {
            bTriangles.Add(0);
            bTriangles.Add(i);
            bTriangles.Add(i + 1);
        }
    }
    /// <summary>
    /// 是否开窗
    /// </summary>
    private bool OpenWindow
    {
        get
        {
            // Any positive window height turns window mode on; zero or below means a plain wall.
            return curveWall.WHeight > 0;
        }
    }
    /// <summary>
    /// 创建可以开窗的异形墙
    /// </summary>
    public void CreateHoleWindow(float pastdata, float bpDistance, float tpDistance, bool openYk)
    {
    }
    /// <summary>
    /// 创建不开窗的异形墙
    /// </summary>
    private void CreateWithOutWindow()
    {

    }
    /// <summary>
    /// 创建顶部或者底部的异形墙
    /// </summary>
    private void CreateWallMesh(string name, int startidnex, int endindex, bool headOrEnd, Vector3 pos, Transform _root)
    {


        // The offset direction comes from the model. Each point is paired with a copy moved
        // WALL_TICKNESS along it, so each column has a base point and a point one wall thickness
        // away.
        var cross = curveWall.GetCrossDirection();

        List<Vector3> inner0_1 = new List<Vector3>();
        List<Vector3> out0_1 = new List<Vector3>();
        //顶点应该是逆时针
        for (int i = startidnex; i <= endindex; i++)
        {
            // For each index from startidnex to endindex inclusive, the ground pair (offset, base)
            // goes into inner0_1 and the same pair at wall height goes into out0_1.
            inner0_1.Add(curveWall.points[i] + (cross) * Config3D.WALL_TICKNESS);
            inner0_1.Add(curveWall.points[i]);

            var topPoint3 = curveWall.points[i] + new Vector3(0, curveWall.Height, 0);
            out0_1.Add(topPoint3 + cross * Config3D.WALL_TICKNESS);
            out0_1.Add(topPoint3);
        }

        //补充可能缺少的顶点
        if (headOrEnd)
        {
            // With headOrEnd true the extra position closes the run after the last index;
            // otherwise it goes in front. The two Inserts at index 0 run in reverse so the pair
            // still reads offset first, then base.
            inner0_1.Add(pos + (cross) * Config3D.WALL_TICKNESS);
            inner0_1.Add(pos);
            var topPoint3 = pos + new Vector3(0, curveWall.Height, 0);
            out0_1.Add(topPoint3 + cross * Config3D.WALL_TICKNESS);
            out0_1.Add(topPoint3);
        }
        else
        {
            var topPoint3 = pos + new Vector3(0, curveWall.Height, 0);
            out0_1.Insert(0, topPoint3);
            out0_1.Insert(0, topPoint3 + cross * Config3D.WALL_TICKNESS);
            inner0_1.Insert(0, pos);
            inner0_1.Insert(0, pos + (cross) * Config3D.WALL_TICKNESS);
        }



        //组装顶点
        List<Vector3> innerPoints = new List<Vector3>();
        List<Vector3> outsPoints = new List<Vector3>();

        // inner0_1 has even length, so stepping by 2 visits every column. innerPoints takes ground
        // then top on the offset side, and outsPoints takes top then ground on the base side; the
        // swapped order makes that face wind the other way. E.g. indices 2 to 3 plus pos give 3
        // columns, 6 vertices and 2 quads per face.
        for (int i = 0; i < inner0_1.Count - 1; i += 2)
        {
            innerPoints.Add(inner0_1[i]);
            innerPoints.Add(out0_1[i]);

            outsPoints.Add(out0_1[i + 1]);
            outsPoints.Add(inner0_1[i + 1]);

        }

        //创建简单Mesh对象
        var win = UpdateMeshObj("back" + name, innerPoints.ToArray());
        var wout = UpdateMeshObj("front" + name, outsPoints.ToArray());

        win.SetParent(_root, false);
        wout.SetParent(_root, false);
    }
    /// <summary>
    /// 创建中间的墙面
    /// </summary>
    private void CreateWallMeshMiddle(int startidnex, int endindex, Vector3 startpos, Vector3 endPos, Transform _root)
    {

        // Builds the wall bands that remain above and below an opening. One band is
        // _topPointsDistance (0.3) deep under the wall top and the other is _buttomPointsDistance
        // (1) high from the ground, each on both the offset and base sides.
        var cross = curveWall.GetCrossDirection();

        List<Vector3> inner0_1 = new List<Vector3>();
        List<Vector3> out0_1 = new List<Vector3>();

        //顶点应该是逆时针
        for (int i = startidnex; i <= endindex; i++)
        {
            inner0_1.Add(curveWall.points[i] + (cross) * Config3D.WALL_TICKNESS);
            inner0_1.Add(curveWall.points[i]);

            var topPoint3 = curveWall.points[i] + new Vector3(0, curveWall.Height, 0);
            out0_1.Add(topPoint3 + cross * Config3D.WALL_TICKNESS);
            out0_1.Add(topPoint3);
        }
        List<Vector3> out0_2 = new List<Vector3>();
        List<Vector3> out1_2 = new List<Vector3>();
        List<Vector3> outMU = new List<Vector3>();
        List<Vector3> outMD = new List<Vector3>();
        // Per column: out0_2 is the offset-side top band (lowered, then top) and outMU the
        // base-side top band (top, then lowered). outMD is the offset-side bottom band (ground,
        // then raised) and out1_2 the base-side bottom band (raised, then ground). Each face has
        // the reverse pair order of its counterpart, so the two face opposite ways.
        for (int i = 0; i < out0_1.Count - 1; i += 2)
        {
            out0_2.Add(out0_1[i] - new Vector3(0, _topPointsDistance, 0));
            out0_2.Add(out0_1[i]);

            outMU.Add(out0_1[i + 1]);
            outMU.Add(out0_1[i + 1] - new Vector3(0, _topPointsDistance, 0));



            outMD.Add(inner0_1[i]);
            outMD.Add(inner0_1[i] + new Vector3(0, _buttomPointsDistance, 0));

            out1_2.Add(inner0_1[i + 1] + new Vector3(0, _buttomPointsDistance, 0));
            out1_2.Add(inner0_1[i + 1]);
        }

        // A start or end position equal to Vector3.zero counts as absent, so a real point at the
        // origin is skipped. Positions are at ground level and get the wall height added for the
        // top bands. Each pair of Inserts at index 0 is reversed so the front pair keeps the
        // loop's order.
        if (startpos != Vector3.zero)
        {
            outMU.Insert(0, startpos - new Vector3(0, _topPointsDistance, 0) + new Vector3(0, curveWall.Height, 0));
            outMU.Insert(0, startpos + new Vector3(0, curveWall.Height, 0));

            out0_2.Insert(0, startpos + cross * Config3D.WALL_TICKNESS + new Vector3(0, curveWall.Height, 0));
            out0_2.Insert(0, startpos + cross * Config3D.WALL_TICKNESS - new Vector3(0, _topPointsDistance, 0) + new Vector3(0, curveWall.Height, 0));

            out1_2.Insert(0, startpos);
            out1_2.Insert(0, startpos + new Vector3(0, _buttomPointsDistance, 0));

            outMD.Insert(0, startpos + cross * Config3D.WALL_TICKNESS + new Vector3(0, _buttomPointsDistance, 0));
            outMD.Insert(0, startpos + cross * Config3D.WALL_TICKNESS);

        }

        // The end column is appended in loop order.
        if (endPos != Vector3.zero)
        {
            out0_2.Add(endPos + cross * Config3D.WALL_TICKNESS - new Vector3(0, _topPointsDistance, 0) + new Vector3(0, curveWall.Height, 0));
            out0_2.Add(endPos + cross * Config3D.WALL_TICKNESS + new Vector3(0, curveWall.Height, 0));

            outMU.Add(endPos + new Vector3(0, curveWall.Height, 0));
            outMU.Add(endPos - new Vector3(0, _topPointsDistance, 0) + new Vector3(0, curveWall.Height, 0));

            outMD.Add(endPos + cross * Config3D.WALL_TICKNESS);
            outMD.Add(endPos + cross * Config3D.WALL_TICKNESS + new Vector3(0, _buttomPointsDistance, 0));


            out1_2.Add(endPos + new Vector3(0, _buttomPointsDistance, 0));
            out1_2.Add(endPos);
        }

        // 创建简单Mesh对象
        var win0_2 = UpdateMeshObj("backMU", out0_2.ToArray());
        var wout0_2 = UpdateMeshObj("frontMU", outMU.ToArray());

        var win1_2 = UpdateMeshObj("backMD", outMD.ToArray());
        var wout1_2 = UpdateMeshObj("frontMD", out1_2.ToArray());


        win0_2.SetParent(_root, false);
        wout0_2.SetParent(_root, false);

        win1_2.SetParent(_root, false);
        wout1_2.SetParent(_root, false);
    }

    /// <summary>
    /// 创建窗户
    /// </summary>
    private void CreateWindowMesh(int startidnex, int endindex, Vector3 startpos, Vector3 endPos, Transform _root)
    {

        //创建ButtomWin
        List<Vector3> innerPoints = new List<Vector3>();

        // Builds the surfaces lining the opening: a sill strip at _buttomPointsDistance, a head
        // strip at Height - _topPointsDistance, and a jamb quad at each end. E.g. with Height 2.8
        // the opening runs from 1 to 2.5.
        var cross = curveWall.GetCrossDirection();

        // Sill pairs run offset first, then base; start or end positions equal to Vector3.zero are
        // skipped, as in CreateWallMeshMiddle.
        for (int i = startidnex; i <= endindex; i++)
        {
            innerPoints.Add(curveWall.points[i] + (cross) * Config3D.WALL_TICKNESS + new Vector3(0, _buttomPointsDistance, 0));
            innerPoints.Add(curveWall.points[i] + new Vector3(0, _buttomPointsDistance, 0));
        }

        if (startpos != Vector3.zero)
        {
            innerPoints.Insert(0, startpos + new Vector3(0, _buttomPointsDistance, 0));
            innerPoints.Insert(0, startpos + new Vector3(0, _buttomPointsDistance, 0) + (cross) * Config3D.WALL_TICKNESS);
        }

        if (endPos != Vector3.zero)
        {
            innerPoints.Add(endPos + cross * Config3D.WALL_TICKNESS + new Vector3(0, _buttomPointsDistance, 0));
            innerPoints.Add(endPos + new Vector3(0, _buttomPointsDistance, 0));
        }

        //创建简单Mesh对象
        var wbuttom = UpdateMeshObj("ButtomWin", innerPoints.ToArray());

        wbuttom.SetParent(_root, false);
        //===================================================================
        //创建TopWin

        List<Vector3> toInnerPoints = new List<Vector3>();

        // Head pairs run base first, then offset, the reverse of the sill, so the head and the
        // sill face opposite ways.
        for (int i = startidnex; i <= endindex; i++)
        {
            var p0 = curveWall.points[i] + new Vector3(0, (curveWall.Height - _topPointsDistance), 0);

            toInnerPoints.Add(p0);
            toInnerPoints.Add(p0 + cross * Config3D.WALL_TICKNESS);
        }


        if (startpos != Vector3.zero)
        {
            toInnerPoints.Insert(0, (startpos + new Vector3(0, (curveWall.Height - _topPointsDistance), 0) + (cross) * Config3D.WALL_TICKNESS));
            toInnerPoints.Insert(0, (startpos + new Vector3(0, (curveWall.Height - _topPointsDistance), 0)));
        }

        if (endPos != Vector3.zero)
        {
            toInnerPoints.Add((endPos + new Vector3(0, (curveWall.Height - _topPointsDistance), 0)));
            toInnerPoints.Add((endPos + cross * Config3D.WALL_TICKNESS + new Vector3(0, (curveWall.Height - _topPointsDistance), 0)));
        }
        //创建简单Mesh对象
        var wtop = UpdateMeshObj("TopWin", toInnerPoints.ToArray());

        wtop.SetParent(_root, false);

        //====================================
        //LeftWin
        Vector3[] leftpos = new Vector3[] {

            toInnerPoints[1],
            toInnerPoints[0],
            innerPoints[0],
            innerPoints[1],
        };
        //left
        var wLeft = UpdateMeshObj("LeftWin", leftpos);
        // The left jamb joins the first head pair and the first sill pair into one quad, and the
        // right jamb does the same with the last pairs. Each strip must hold at least one pair, or
        // these indices are out of range.
        wLeft.SetParent(_root, false);

        //RightWin
        Vector3[] rightpos = new Vector3[] {
            innerPoints[innerPoints.Count-2],
            innerPoints[innerPoints.Count-1],
            toInnerPoints[toInnerPoints.Count-1],
            toInnerPoints[toInnerPoints.Count-2],

        };

        //right
        var wright = UpdateMeshObj("RightWin", rightpos);
        wright.SetParent(_root, false);
    }
    /// <summary>
    /// 创建窗口
    /// </summary>
    private void CreateWindowYaKou(int startidnex, int endindex, Vector3 startpos, Vector3 endPos, float length, Transform _root)
    {

        List<Vector3> hxwpos = new List<Vector3>();
        List<Vector3> out0_1 = new List<Vector3>();

        List<Vector3> outhxwpos = new List<Vector3>();

        //创建HXWButtom

        var cross = curveWall.GetCrossDirection();
        // tx reaches past the wall thickness by length, and the pane built here stands at that
        // distance along the cross direction.
        float tx = Config3D.WALL_TICKNESS + length;

        // Sill-height pairs run (tx, thickness). Unlike in the other helpers, the start and end
        // positions are always added, with no zero check.
        for (int i = startidnex; i <= endindex; i++)
        {
            hxwpos.Add(curveWall.points[i] + (cross) * tx + new Vector3(0, _buttomPointsDistance, 0));
            hxwpos.Add(curveWall.points[i] + (cross) * Config3D.WALL_TICKNESS + new Vector3(0, _buttomPointsDistance, 0));
        }
        var startTop = startpos;
        var endTop = endPos;

        hxwpos.Insert(0, startTop + new Vector3(0, _buttomPointsDistance, 0) + (cross) * Config3D.WALL_TICKNESS);
        hxwpos.Insert(0, startTop + new Vector3(0, _buttomPointsDistance, 0) + (cross) * tx);

        hxwpos.Add((endTop + cross * tx + new Vector3(0, _buttomPointsDistance, 0)));
        hxwpos.Add((endTop + cross * Config3D.WALL_TICKNESS + new Vector3(0, _buttomPointsDistance, 0)));
        List<Vector3> toInnerPoints = new List<Vector3>();
        List<Vector3> top_innerPointsList = new List<Vector3>();
        List<Vector3> top_innerPointsListOut = new List<Vector3>();
        //创建top面
        for (int i = startidnex; i <= endindex; i++)
        {
            // Head-height pairs run the other way, (thickness, tx).
            var p0 = curveWall.points[i] + new Vector3(0, (curveWall.Height - _topPointsDistance), 0);

            top_innerPointsList.Add(p0 + cross * Config3D.WALL_TICKNESS);
            top_innerPointsList.Add(p0 + (cross) * tx);
        }

        top_innerPointsList.Insert(0, startTop + new Vector3(0, (curveWall.Height - _topPointsDistance), 0) + (cross) * tx);
        top_innerPointsList.Insert(0, startTop + new Vector3(0, (curveWall.Height - _topPointsDistance), 0) + (cross) * Config3D.WALL_TICKNESS);

        top_innerPointsList.Add((endTop + cross * Config3D.WALL_TICKNESS + new Vector3(0, (curveWall.Height - _topPointsDistance), 0)));
        top_innerPointsList.Add((endTop + cross * tx + new Vector3(0, (curveWall.Height - _topPointsDistance), 0)));


        List<Vector3> innerPoints = new List<Vector3>();
        List<Vector3> outsPoints = new List<Vector3>();

        // Both lists hold pairs in the same column order. Taking the tx point from each, hxwpos[i]
        // and top_innerPointsList[i + 1], gives a vertical pane from sill height to head height.
        // outsPoints repeats it with the order swapped, so the pane has a face on each side.
        for (int i = 0; i < top_innerPointsList.Count; i += 2)
        {
            innerPoints.Add(hxwpos[i]);
            innerPoints.Add(top_innerPointsList[i + 1]);

            outsPoints.Add(top_innerPointsList[i + 1]);
            outsPoints.Add(hxwpos[i]);

        }

        // A new translucent material with alpha 0.25 is made on each call and shared by both
        // panes.
        Material mat = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));
        mat.color = new Color(0.25f, .6f, 0.75f, 0.25f);

        var win = UpdateMeshObj("HXW", innerPoints.ToArray());
        var wout = UpdateMeshObj("HXWF", outsPoints.ToArray());


        win.SetParent(_root, false);
        wout.SetParent(_root, false);

        // Set after UpdateMeshObj, which otherwise leaves the outer-wall material it gives to new
        // pieces.
        win.gameObject.GetComponent<MeshRenderer>().material = mat;
        wout.gameObject.GetComponent<MeshRenderer>().material = mat;
    }
    /// <summary>
    /// 创建异形墙
    /// </summary>
    public Transform CreateWallMesh(string name, List<Vector3> listv3, bool up = true, Material mat = null)
    {
        // A null material falls back to the outer-wall material, and the layer becomes
        // OutWallLayer whenever a renderer is added here.
        if (mat == null)
        {
            mat = ResourcesHelper.Instance.OutWall3DMat();
        }

        // Finds or creates the piece by name, in the same way as UpdateMeshObj.
        var tf = transform.Find(name);
        if (!tf)
        {
            tf = new GameObject(name).transform;
            tf.gameObject.AddComponent<MeshRenderer>().material = mat;
            tf.gameObject.layer = LayerMask.NameToLayer("OutWallLayer");
            tf.gameObject.AddComponent<MeshFilter>();
            tf.transform.SetParent(transform, false);
        }
        else
        {
            if (!tf.gameObject.GetComponent<MeshRenderer>())
            {
                tf.gameObject.AddComponent<MeshRenderer>().material = mat;
                tf.gameObject.layer = LayerMask.NameToLayer("OutWallLayer");
            }

            if (!tf.gameObject.GetComponent<MeshFilter>())
            {
                tf.gameObject.AddComponent<MeshFilter>();
            }

            for (int i = tf.transform.childCount - 1; i >= 0; --i)
            {
                UnityEngine.Object.Destroy(tf.transform.GetChild(i).gameObject);
            }
        }

        Mesh curMesh;
        Mesh mesh = new Mesh();
        // The previous mesh is destroyed before triangulation, so if triangulation fails below,
        // the piece is left with no mesh.
        var oldMesh = tf.GetComponent<MeshFilter>().sharedMesh;
        if (oldMesh != null)
            Destroy(oldMesh);
        tf.GetComponent<MeshFilter>().mesh = mesh;
        curMesh = mesh;

        var ver = listv3.ToArray();
        int[] triangles = null;

        try
        {
            // The up flag is passed straight to the triangulator; UpdateMesh1 passes true for Top
            // and Down and false for the ceiling pieces.
            triangles = Singleton<CreatePolygonByPoly2T>.Instance.CreateTriangles(listv3, up);
        }
        catch (Exception)
        {
            // On any triangulation exception the half-built mesh is dropped and null is returned;
            // callers check for null before touching the renderer.
            tf.GetComponent<MeshFilter>().sharedMesh = null;
            Destroy(mesh);
            return null;
        }

        // Vertices are set first, then UVs of matching length from MathHelper.PloygonUV, then the
        // triangles that index them.
        curMesh.vertices = ver;
        curMesh.uv = MathHelper.PloygonUV(ver);
        curMesh.triangles = triangles;

        curMesh.RecalculateNormals();
        curMesh.RecalculateBounds();
        curMesh.UploadMeshData(false);

        return tf.transform;
    }

}
