/*
 * Draws the 2D plan of the rooms from wall outline points published on HouseDrawingModel. Each
 * Update takes the inner and outer point lists, sets them to null so a batch is drawn once, clears
 * everything drawn before, then adds pooled LineRenderers for every outline. It also triangulates
 * each outer boundary with Poly2Tri into a new mesh object. The meshes and the per-object material
 * copies it creates are tracked in roomOutWallAssets and destroyed in Clear, while line renderers
 * go back to the pool. When no data has arrived and no outer wall mesh exists, ReCheckDrawOutWall
 * fires a rebuild event, at most once until the next Clear.
 */
using DG.Tweening;
using Poly2Tri;
using System;
using System.Collections.Generic;
using System.Linq;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using IxdaDor;

using UnityEngine;

public class BuildRoomView : IDisposable, IClear, IUpdate
{
    /// <summary>
    /// 二维线的材质
    /// </summary>
    private Material lineMat;
    /// <summary>
    /// 室外墙轮廓线
    /// </summary>
    private List<LineRenderer> roomOutLineList;
    /// <summary>
    /// 室内墙轮廓线
    /// </summary>
    private List<LineRenderer> roomInLine;
    /// <summary>
    /// 单墙的线框
    /// </summary>
    private List<LineRenderer> singleWallLines;
    /// <summary>
    /// Copy of the outer-wall material, owned by this view; used for outWall unless copy-figure
    /// mode is showing.
    /// </summary>
    private Material outWallMeshMat;
    /// <summary>
    /// Scene object tagged "outwall" created once in the constructor and toggled by Show.
    /// </summary>
    private GameObject outWall;
    private List<GameObject> singleWallMesh;
    /// <summary>
    /// Outer-wall mesh objects made by NewGameObject; they are destroyed in Clear rather than
    /// pooled.
    /// </summary>
    private List<GameObject> roomOutWallMesh;
    /// <summary>
    /// Meshes and material copies created for outer-wall objects; Clear destroys them explicitly
    /// because destroying a GameObject does not free them.
    /// </summary>
    private List<UnityEngine.Object> roomOutWallAssets = new List<UnityEngine.Object>();
    /// <summary>
    /// Threshold for "no outer wall mesh drawn yet" in ReCheckDrawOutWall.
    /// </summary>
    private const int NUMBERONE = 1;

    //bool  重绘外墙线是否检测一次
    private bool boolrecheckoutwall = true;
    /// <summary>
    /// Material choice depends on copy-figure mode: the shared copy-mode wall material when a
    /// figure is shown, otherwise this view's own copy.
    /// </summary>
    public BuildRoomView()
    {
        outWall = new GameObject("OutWall");
        outWall.tag = "outwall";
        outWallMeshMat = new Material(ResourcesHelper.Instance.OutWallMeshMat());
        //默认外墙灰色
        outWall.AddComponent<MeshRenderer>().material = CopyFigure.Instance.OnShowFigure ? ResourcesHelper.Instance.WallMashOnCopymode() : this.outWallMeshMat;
        roomOutWallMesh = new List<GameObject>();
        singleWallMesh = new List<GameObject>();
        lineMat = ResourcesHelper.Instance.OutWall2DMat();
        roomOutLineList = new List<LineRenderer>();
        roomInLine = new List<LineRenderer>();
        singleWallLines = new List<LineRenderer>();
    }

    public void Dispose()
    {
        Show(false);
        Clear();
    }

    public void Clear()
    {
        // Outer-wall objects were created with new GameObject, not taken from the pool, so they
        // are destroyed here instead of returned.
        if (roomOutWallMesh.Count > 0)
        {
            foreach (var item in roomOutWallMesh)
            {
                MonoBehaviour.Destroy(item);
            }
        }
        roomOutWallMesh.Clear();
        foreach (var asset in roomOutWallAssets)
        {
            MonoBehaviour.Destroy(asset);
        }
        roomOutWallAssets.Clear();

        // Re-arms the one-time rebuild request, so after each Clear an empty view may ask for the
        // outer wall again.
        boolrecheckoutwall = true;//每次清理下true;

        foreach (var item in singleWallMesh)
        {
            ResourcesHelper.Instance.ReturnObjectToPool(item);
        }
        singleWallMesh.Clear();

        foreach (var item in roomOutLineList)
        {
            // Line renderers are deactivated before returning to the pool so they do not stay
            // visible.
            item.gameObject.SetActive(false);
            ResourcesHelper.Instance.ReturnObjectToPool(item.gameObject);
        }
        roomOutLineList.Clear();

        foreach (var item in roomInLine)
        {
            item.gameObject.SetActive(false);
            ResourcesHelper.Instance.ReturnObjectToPool(item.gameObject);
        }
        roomInLine.Clear();

        foreach (var item in singleWallLines)
        {
            item.gameObject.SetActive(false);
            ResourcesHelper.Instance.ReturnObjectToPool(item.gameObject);
        }
        singleWallLines.Clear();
    }

    public void Show(bool isShow)
    {
        for (int i = 0; i < singleWallLines.Count; i++)
        {
            singleWallLines[i].enabled = isShow;
        }
        outWall.SetActive(isShow);
        for (int i = 0; i < singleWallMesh.Count; i++)
        {
            singleWallMesh[i].SetActive(isShow);
        }
        for (int i = 0; i < roomOutWallMesh.Count; i++)
        {
            roomOutWallMesh[i].SetActive(isShow);
        }
    }

    /// <summary>
    /// Removes points that nearly coincide with the previously kept one. A point sharing z within
    /// epsilon is dropped when x differs by 0.01 or less, and likewise with x and z swapped; e.g.
    /// after (1,0,2), (1.005,0,2) is dropped and (3,0,2) is kept. Each point is raised by Wall2DY
    /// in place, so the caller's array changes too.
    /// </summary>
    private List<Vector3> GetLessesPointes(Vector3[] item)
    {
        List<Vector3> points = new List<Vector3>();
        // Read before the loop, so an empty array would throw; the caller passes only arrays with
        // at least three points.
        Vector3 perviousPoint = item[0];
        for (int p = 0; p < item.Length; p++)
        {
            //绘制墙体描边线竖直向上偏移
            item[p] += new Vector3(0, Config3D.Wall2DY);
            //临近的两个点的x或z相等则不渲染
            if (points.Count > 0)
            {
                // Only x and z are compared, so the raised y of the kept points does not matter.
                if (perviousPoint.z.EqualsWithEpsilonLower(item[p].z))
                {
                    if (Mathf.Abs(perviousPoint.x - item[p].x) > 0.01f)
                    {
                        points.Add(item[p]);
                        perviousPoint = item[p];
                    }
                }
                else if (perviousPoint.x.EqualsWithEpsilonLower(item[p].x))
                {
                    if (Mathf.Abs(perviousPoint.z - item[p].z) > 0.01f)
                    {
                        points.Add(item[p]);
                        perviousPoint = item[p];
                    }
                }
                else
                {
                    points.Add(item[p]);
                    perviousPoint = item[p];
                }
            }
            else
            {
                // The first point is always kept.
                points.Add(item[p]);
            }
        }

        return points;
    }

    /// <summary>
    /// 绘制检测是否绘制外墙一次
    /// </summary>
    void ReCheckDrawOutWall()
    {
        // Runs only while no outer-wall mesh exists and the flag is armed; fires "ReBuildOutWall"
        // only when the current level has rooms, then disarms itself until Clear.
        if (roomOutWallMesh.Count < NUMBERONE && boolrecheckoutwall)
        {
            //这是针对已有一次布局的情况
            if (HouseHelper.House != null && HouseHelper.House.GetCurrentRooms().Count > 0)
            {
                Debug.Log("检测绘制外墙线一次");
                boolrecheckoutwall = false;
                EventDispatcher.Trigger("ReBuildOutWall");
            }
        }
    }



    public void Update()
    {
        // Both lists must be present; otherwise nothing is redrawn and only the one-time rebuild
        // check runs.
        List<Vector3[]> bounds = Singleton<HouseDrawingModel>.Instance.RoomOutWallPoints;
        List<Vector3[]> insideBounds = Singleton<HouseDrawingModel>.Instance.RoomInWallPoints;
        if (bounds == null || insideBounds == null)
        {
            ReCheckDrawOutWall();
            return;
        }

        // Nulling the shared lists marks this batch as consumed so later frames do not redraw it.
        Singleton<HouseDrawingModel>.Instance.RoomOutWallPoints = null;
        Singleton<HouseDrawingModel>.Instance.RoomInWallPoints = null;

        // Everything from the previous batch is removed before drawing, so each batch replaces the
        // plan.
        Clear();



        //内墙
        for (int j = 0; j < insideBounds.Count; j++)
        {
            Vector3[] _vertices = insideBounds[j];
            for (int p = 0; p < _vertices.Length; p++)
            {
                // Outlines are raised by Wall2DY to draw above the floor plane; the source arrays
                // are changed in place.
                _vertices[p] += new Vector3(0, Config3D.Wall2DY);
            }
            // The raised points are reduced by FindCornerPoint before drawing.
            _vertices = _vertices.ToListVector3().FindCornerPoint().ToArray();
            //内墙线
            var lineRenderer = ResourcesHelper.Instance.GetLineRenderer();
            lineRenderer.transform.name = "InsideWallLineRenderer";
            lineRenderer.loop = true;
            lineRenderer.endWidth = lineRenderer.startWidth = 0.02f;
            lineRenderer.material = lineMat;
            lineRenderer.positionCount = _vertices.Length;
            lineRenderer.SetPositions(_vertices);
            lineRenderer.enabled = true;
            roomInLine.Add(lineRenderer);
        }


        //外墙线
        //画外墙需要注意，外墙线是要剔除点的，所以在读取外墙数据的时候当点和点在一条线上时前一点不再添加到点集合里去
        int i;
        for (i = 0; i < bounds.Count; i++)
        {
            Vector3[] _bound = bounds[i];
            // Null outlines and outlines with fewer than three points are skipped; they cannot
            // form a polygon.
            if (_bound != null && _bound.Length >= 3)
            {

                List<Vector3> lessVectors = new List<Vector3>();
                // The simplified points are used only for the outline; triangulation below uses
                // the full boundary.
                lessVectors = GetLessesPointes(_bound);

                //画外墙描边线
                var lineRenderer = ResourcesHelper.Instance.GetLineRenderer();
                lineRenderer.transform.name = "OutWallLineRenderer";
                // Outer outlines go on the "2D" layer; inner outlines keep the pooled object's
                // layer.
                lineRenderer.gameObject.layer = LayerMask.NameToLayer("2D");
                lineRenderer.endWidth = lineRenderer.startWidth = 0.02f;
                lineRenderer.material = lineMat;
                lineRenderer.loop = true;
                lineRenderer.positionCount = lessVectors.Count;
                lineRenderer.SetPositions(lessVectors.ToArray());
                lineRenderer.enabled = true;
                roomOutLineList.Add(lineRenderer);


                //外墙
                //顺时针
                Polygon polygon = new Poly2Tri.Polygon(_bound.ToPolygonPoint());
                // The triangulated polygon is built into 2D vertices and triangle indices for the
                // mesh.
                P2T.Triangulate(polygon);
                Vector2[] newMeshV;
                int[] newTriangles;
                polygon.Build(out newMeshV, out newTriangles);
                Vector3 minP, maxP;
                // Texture tiling equals the boundary's XZ size; e.g. a boundary spanning x 0 to 6
                // and z 0 to 4 gives _TiledX 6 and _TiledY 4.
                _bound.BoundsPoint(out minP, out maxP);
                string objName = "OutWall" + i.ToString();
                GameObject outWallObj = NewGameObject(objName, newMeshV, newTriangles);
                // In copy-figure mode the object uses the shared copy-mode material, which is left
                // without tiling.
                if (!CopyFigure.Instance.OnShowFigure)
                {
                    Material outWallObjMat = outWallObj.GetComponent<MeshRenderer>().sharedMaterial;
                    outWallObjMat.SetFloat("_TiledX", maxP.x - minP.x);
                    outWallObjMat.SetFloat("_TiledY", maxP.z - minP.z);
                }
                roomOutWallMesh.Add(outWallObj);

                // Runs for each drawn boundary while copy mode is open.
                if (CopyFigure.Instance.IsOpenCopyMode)
                {
                    CopyFigure.Instance.HideFigureModeNotOnDraw(ViewMode.Draw);
                }
            }
        }
    }

    /// <summary>
    /// Builds a tagged outer-wall object with a fresh mesh and, outside copy-figure mode, its own
    /// material copy; both are added to roomOutWallAssets for Clear to destroy.
    /// </summary>
    private GameObject NewGameObject(string name, Vector2[] meshV, int[] triangle)
    {
        Mesh meshObj = null;
        GameObject roomOutWallMesh = new GameObject(name);
        roomOutWallMesh.tag = "outwall";

        bool onShowFigure = CopyFigure.Instance.OnShowFigure;
        // The shared copy-mode material is not tracked, so Clear never destroys it.
        roomOutWallMesh.AddComponent<MeshRenderer>().material = onShowFigure ? ResourcesHelper.Instance.WallMashOnCopymode() : new Material(ResourcesHelper.Instance.OutWallMeshMat());
        if (!onShowFigure)
        {
            roomOutWallAssets.Add(roomOutWallMesh.GetComponent<MeshRenderer>().sharedMaterial);
        }
        var objMeshFilter = roomOutWallMesh.AddComponent<MeshFilter>();

        var mesh = new Mesh();

        objMeshFilter.mesh = mesh;
        meshObj = mesh;
        roomOutWallAssets.Add(mesh);

        meshObj.Clear(false);
        // 2D vertices are lifted to 3D at height VerticalRoomY; UVs are derived from those
        // vertices, so they are set after them.
        meshObj.vertices = meshV.ToVector3(Config3D.VerticalRoomY);
        meshObj.uv = MathHelper.PloygonUV(meshObj.vertices);
        meshObj.triangles = triangle;
        meshObj.RecalculateBounds();
        meshObj.RecalculateNormals();
        // Passing false keeps the mesh data readable on the CPU after upload.
        meshObj.UploadMeshData(false);

        return roomOutWallMesh;
    }

}
