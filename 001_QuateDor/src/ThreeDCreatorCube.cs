/*
 * Builds box-shaped walls and marker spheres out of quad meshes. CreateFgWall turns a segment plus
 * a thickness into a four-point footprint. CreateFgq or CreateWall then lift that footprint to
 * Config3D.WALL_HEIGHT, build one quad per face through CreateMeshObj, merge the faces with
 * CombineMesh and parent the result under the given root on a fixed layer. CreateBoundCube feeds
 * the bounds of curved walls into the CreateWall path.
 */
using System;
using UnityEngine;


using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;


public class ThreeDCreatorCube : Singleton<ThreeDCreatorCube>
{
    /// <summary>  
    /// 生成遮罩物体
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="v">墙体的四个点</param>
    ///  <param name="inwall"></param>
    public Transform CreateMeshObj(bool visible, string name, Vector3[] v, bool inwall = false)
    {
        // There is no length check here, so v must hold exactly four points to match the four UVs.
        GameObject wall = new GameObject(name);
        Mesh mesh = new Mesh();
        wall.AddComponent<MeshFilter>().mesh = mesh;

        mesh.vertices = v;
        mesh.triangles = MeshHelper.TriangleIndex();
        mesh.uv = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        mesh.UploadMeshData(false);

        // The renderer and OutWallLayer are added only when visible is true; otherwise the object
        // has just its MeshFilter.
        if (visible)
        {
            wall.AddComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.OutWall3DMat();
            wall.layer = LayerMask.NameToLayer("OutWallLayer");
        }
        return wall.transform;
    }

    public void CreateBoundCube(HouseComponent bound, GameObject root)
    {
        // Only CurveWall components are handled and others return silently; a CurveWall that is
        // not a BoundComponent only logs.
        if (bound.Type == ComponentEnum.CurveWall) //检查构件类型
        {
            BoundComponent bc = bound as BoundComponent;
            if (bc != null)
            {
                Vector3[] v = new Vector3[4];

                // The clone matters because CreateWall overwrites the y of the array it receives;
                // writing into the copy leaves bc.bounds unchanged.
                v = bc.bounds.Clone() as Vector3[];
                CreateWall(string.Empty, v, Config3D.WALL_HEIGHT, root.transform);

            }
            else
            {
                Debug.Log("bc null");
            }
        }
    }


    public void CreateFgWall(bool visible, Vector3 p1, Vector3 p2, float thickness, string name, Transform root)
    {
        Vector3 direcToeTrans = (p2 - p1).normalized;
        // dir is the XZ direction turned 90 degrees. For example, p1 (0,0,0), p2 (2,0,0) and
        // thickness 0.2 give dir (0,0,1) and corners (2,0,0.1), (2,0,-0.1), (0,0,-0.1), (0,0,0.1).
        // Equal p1 and p2 give a zero direction and four coincident corners.
        Vector3 dir = new Vector3(-direcToeTrans.z, 0, direcToeTrans.x);

        Vector3[] alon = new Vector3[4];
        alon[0] = p2 + dir * thickness * 0.5f;
        alon[1] = p2 - dir * thickness * 0.5f;
        alon[2] = p1 - dir * thickness * 0.5f;
        alon[3] = p1 + dir * thickness * 0.5f;

        CreateFgq(visible, name, alon, Config3D.WALL_HEIGHT, root);
    }

    private void CreateFgq(bool visible, string name, Vector3[] top, float height, Transform root)
    {
        // Writes height into the caller's array in place, then builds the top and four sides but
        // no bottom. The faces are combined using visible, and the result goes on the Build layer.
        if (top.Length != 4)
        {
            return;
        }

        Transform wallRoot = new GameObject(name).transform;
        for (int i = 0; i < top.Length; i++)
        {
            top[i].y = height;
        }

        Transform up = CreateMeshObj(visible, "top", top, false);
        up.SetParent(wallRoot, false);

        //左右底部  高度等于0  上下基础直接使用 顶面的点

        Vector3[] bPoint = new Vector3[] { top[3], top[2], top[1], top[0] };
        // bPoint holds the top corners in reverse order at ground level, so bPoint[k] sits under
        // top[3-k]. Each side face pairs two top corners with the ground copies of those same
        // corners.
        for (int i = 0; i < bPoint.Length; i++)
        {
            bPoint[i].y = 0;
        }

        Vector3[] stand = new Vector3[] { top[2], top[1], bPoint[2], bPoint[1] };

        Transform right = CreateMeshObj(visible, "right", stand, false);
        right.SetParent(wallRoot, false);

        stand = new Vector3[] { top[0], top[3], bPoint[0], bPoint[3] };

        Transform left = CreateMeshObj(visible,"left", stand, false);
        left.SetParent(wallRoot, false);
        stand = new Vector3[] { top[1], top[0], bPoint[3], bPoint[2] };
        Transform front = CreateMeshObj(visible,"front", stand, false);
        front.SetParent(wallRoot, false);
        stand = new Vector3[] { top[3], top[2], bPoint[1], bPoint[0] };

        Transform back = CreateMeshObj(visible, "back", stand, false);
        back.SetParent(wallRoot, false);

        wallRoot.gameObject.AddComponent<CombineMesh>().Combine(visible);
        wallRoot.gameObject.transform.SetParent(root, false);
        wallRoot.gameObject.layer = LayerMask.NameToLayer("Build");
    }

    private void CreateWall(string name, Vector3[] top, float height, Transform root)
    {
        // Same layout as CreateFgq, but it also adds a bottom face, always builds invisible quads,
        // combines with false, prefixes the name with curewall and uses the LittleMap layer.
        if (top.Length != 4)
        {
            return;
        }

        Transform wallRoot = new GameObject("curewall" + name).transform;
        for (int i = 0; i < top.Length; i++)
        {
            top[i].y = height;
        }

        Transform up = CreateMeshObj(false, "top", top, false);
        up.SetParent(wallRoot, false);

        //左右底部  高度等于0  上下基础直接使用 顶面的点

        Vector3[] bPoint = new Vector3[] { top[3], top[2], top[1], top[0] };
        for (int i = 0; i < bPoint.Length; i++)
        {
            bPoint[i].y = 0;
        }

        Transform buttom = CreateMeshObj(false, "buttom", bPoint, false);
        buttom.SetParent(wallRoot, false);

        Vector3[] stand = new Vector3[] { top[2], top[1], bPoint[2], bPoint[1] };

        Transform right = CreateMeshObj(false, "right", stand, false);
        right.SetParent(wallRoot, false);

        stand = new Vector3[] { top[0], top[3], bPoint[0], bPoint[3] };

        Transform left = CreateMeshObj(false, "left", stand, false);
        left.SetParent(wallRoot, false);

        stand = new Vector3[] { top[1], top[0], bPoint[3], bPoint[2] };
        Transform front = CreateMeshObj(false, "front", stand, false);
        front.SetParent(wallRoot, false);
        stand = new Vector3[] { top[3], top[2], bPoint[1], bPoint[0] };

        Transform back = CreateMeshObj(false, "back", stand, false);
        back.SetParent(wallRoot, false);

        wallRoot.gameObject.AddComponent<CombineMesh>().Combine(false);
        wallRoot.gameObject.transform.SetParent(root, false);
        wallRoot.gameObject.layer = LayerMask.NameToLayer("LittleMap");
    }

    public GameObject CreatePoint(Vector3 pos, Vector3 scale)
    {
        // A zero scale falls back to 0.1 on each axis; CreatePrimitive also gives the sphere a
        // collider.
        if (scale == Vector3.zero)
        {
            scale = new Vector3(0.1f, 0.1f, 0.1f);
        }
        GameObject o = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        o.transform.position = pos;
        o.transform.localScale = scale;

        return o;

    }

    public GameObject CreatePoint(Vector3 pos, Vector3 scale, string name)
    {
        // Same as the other overload, except that it also sets the object's name.
        if (scale == Vector3.zero)
        {
            scale = new Vector3(0.1f, 0.1f, 0.1f);
        }
        GameObject o = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        o.transform.name = name;
        o.transform.position = pos;
        o.transform.localScale = scale;

        return o;

    }

}
