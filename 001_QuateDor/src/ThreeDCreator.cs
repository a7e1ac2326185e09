/*
 * Builds and tears down the 3D scene of the current house as one GameObject tree. Execute creates
 * the root hierarchy once and places a center object at the computed house center. It then runs
 * the polygon builders in a fixed order and opens every controller implementing IOpen. Clear
 * undoes this: it destroys the tree, closes those controllers and calls the component manager's
 * Update3D(false). In between, the mesh helpers turn four-point arrays into quad GameObjects with
 * outline, material, layer and collider, and the parenting helpers attach them under the roots, so
 * Execute must have run before those helpers are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 3D创建器
/// </summary>
public class ThreeDCreator : Singleton<ThreeDCreator>
{
    /// <summary>
    /// 进入门V命令
    /// </summary>
    public const string OPEN_ENTER_DOOR = "OpenEnterDoor";
    /// <summary>
    /// 模型类型
    /// </summary>
    public ViewMode CreateModelMode;

    /// <summary>
    /// Component manager cached in Init; Execute, Clear and BuildComponent all go through it, so
    /// they rely on Init having run first.
    /// </summary>
    private HouseComponentManager _hMgr;

    /// <summary>
    /// Looked up through the HouseDriver singleton on every access instead of being cached like
    /// _hMgr.
    /// </summary>
    protected RoomManager RMgr { get { return Singleton<HouseDriver>.Instance.RMgr; } }

    /// <summary>
    /// 场景根目录  
    /// </summary>
    private GameObject _parent;
    /// <summary>
    /// 房屋根目录
    /// </summary>
    public GameObject Parent
    {
        get { return _parent; }
        set { _parent = value; }
    }

    /// <summary>
    /// Null until Execute creates it; ClearObj destroys it separately, because it is not a child of
    /// Parent.
    /// </summary>
    public GameObject Center
    {
        get { return _center; }
    }

    private GameObject _center;

    /// <summary>
    /// 房间根目录
    /// </summary>
    private GameObject _roomParent;
    /// <summary>
    /// 顶面根目录
    /// </summary>
    private GameObject _ceilParent;

    /// <summary>
    /// 墙根目录
    /// </summary>
    private GameObject _wallParent;
    /// <summary>
    /// 构件根目录
    /// </summary>
    private GameObject _componentParent;

    private GameObject _roomRoot;

    public GameObject RoomRoot
    {
        get { return _roomRoot; }
        set { _roomRoot = value; }
    }

    /// <summary>
    /// Caches HMgr once, so a manager assigned to HouseDriver later is not picked up here.
    /// </summary>
    protected override void Init()
    {
        _hMgr = HouseDriver.Instance.HMgr;
    }

    /// <summary>
    /// Creates only the missing Parent, RoomParent and roomRoot objects, and leaves the center,
    /// ceiling, wall and component roots unset. Execute returns early whenever Parent exists, so
    /// calling this first makes a later Execute skip the whole build until Clear destroys Parent.
    /// </summary>
    public void CreateRoot()
    {
        if (Parent == null)
        {
            Parent = new GameObject("Parent");
        }

        if (_roomParent == null)
        {
            _roomParent = new GameObject("RoomParent");
            _roomParent.transform.SetParent(Parent.transform, false);
        }
        if (RoomRoot == null)
        {
            RoomRoot = new GameObject("roomRoot");
            RoomRoot.transform.SetParent(Parent.transform, false);
        }
    }

    /// <summary>
    /// 生成墙体
    /// </summary>
    /// <returns></returns>
    [ContextMenu("Execute")]
    public GameObject Execute(bool visible = true)
    {
        // Unity's bool conversion treats a destroyed object as false, so after Clear this check
        // lets the scene be rebuilt. A live Parent makes the call return the existing tree without
        // building anything.
        if (Parent)
        {
            return Parent;
        }
        _center = new GameObject("3DCenter");
        _center.transform.position = HouseHelper.CalculateHouseCenter();

        Parent = new GameObject("Parent");
        _roomParent = new GameObject("RoomParent");
        _roomParent.transform.SetParent(Parent.transform, false);
        RoomRoot = new GameObject("roomRoot");
        RoomRoot.transform.SetParent(Parent.transform, false);
        _ceilParent = new GameObject("CeilParent");
        _ceilParent.transform.SetParent(Parent.transform, false);
        // The wall root carries its own MeshFilter holding an empty Mesh.
        _wallParent = new GameObject("WallParent", typeof(MeshFilter));
        _wallParent.GetComponent<MeshFilter>().mesh = new Mesh();
        _wallParent.transform.SetParent(Parent.transform, false);
        _componentParent = new GameObject("ComponentParent");
        _componentParent.transform.SetParent(Parent.transform, false);

        // Build runs before the IOpen pass, so controllers are opened only after the geometry
        // exists. The loop still runs when Build returned early for a house with no components.
        Build(visible);
        foreach (var c in _hMgr.Controllers)
        {
            IOpen open = c.Value as IOpen;
            if (open != null)
            {
                open.Open(true);
            }
        }
        return Parent;
    }
    /// <summary>
    /// 清空所有模型
    /// </summary>
    public void Clear()
    {
        // Destroys first, then closes the IOpen controllers and calls Update3D(false), the reverse
        // of Execute's order.
        ClearObj();
        foreach (var c in _hMgr.Controllers)
        {
            IOpen open = c.Value as IOpen;
            if (open != null)
            {
                open.Open(false);
            }
        }
        _hMgr.Update3D(false);
    }

    /// <summary>
    /// 建筑墙
    /// </summary>
    private void Build(bool visible)
    {
        List<HouseComponent> bounds = HouseHelper.House.GetCurrentComponents();
        // With no current components nothing is built, and BuildComponent is not reached either.
        if (bounds.Count == 0)
        {
            return;
        }
        //实例化墙体多边形
        Singleton<CreatePolygon>.Instance.CreateCompomentSide(visible);
        // Runs between the component-side pass and the top pass on the same component list; the
        // remaining CreatePolygon passes then follow in this fixed order.
        Singleton<CreateTopPolygonByPoly2T>.Instance.ClearDivideWallHouseComponent(bounds);
        Singleton<CreatePolygon>.Instance.CreateTop(visible);
        Singleton<CreatePolygon>.Instance.CreateWall(visible);
        Singleton<CreatePolygon>.Instance.CreateRoomGround(visible);
        Singleton<CreatePolygon>.Instance.CreateTopLightUse(visible);
        // BuildComponent only acts when visible is true.
        BuildComponent(visible);
    }

    /// <summary>
    /// 优化房间Mesh
    /// </summary>
    public void CombineMeshForPlayer(bool visible)
    {
        // Each call adds a further CombineMesh component to RoomRoot.
        RoomRoot.AddComponent<CombineMesh>().Combine(visible);
        RoomRoot.layer = LayerMask.NameToLayer("Ground");
    }

    public void BuildComponent(bool visible = true)
    {
        if (visible)
        {
            _hMgr.Update3D(true);
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary> 
    private void ClearObj()
    {
        // DestroyImmediate removes Parent and all its children at once. The cached child roots
        // therefore become Unity-null in the same frame, and CreateRoot's null checks will
        // recreate them.
        if (Parent)
        {
            UnityEngine.Object.DestroyImmediate(Parent);
        }
        if (_center)
        {
            UnityEngine.Object.DestroyImmediate(_center);
        }
    }

   /// <summary>
    /// 获取平行线
    /// </summary>
    /// <param name="drawtype"></param>
    /// <param name="vector3s"></param>
    /// <returns></returns>
    private List<Vector3> GetRightAreLine(DrawType drawtype, Vector3[] vector3s)
    {
        
        // Returns the four points in drawing order. It returns null when drawtype is None or
        // unlisted, or when the normalized diagonals compare as the same line under
        // EquatableSameLine. Callers treat null as create nothing.
        List<Vector3> vertices = null;
        switch (drawtype)
        {
            case DrawType.None:
                break;
            case DrawType.Line:
                vertices = vector3s.ToListVector3();
                break;
            case DrawType.CorssLine:
                // CorssLine swaps the last two points, so input a,b,c,d becomes a,b,d,c, and the
                // check below then compares a−d with b−c.
                vertices = new List<Vector3>
                {
                    vector3s[0],
                    vector3s[1],
                    vector3s[3],
                    vector3s[2]
                };
                break;
            default:
                break;
        }
        if (vertices != null)
        {
            // Indexes 0 to 3 without a length check; both callers reject arrays that are not
            // exactly four long before calling.
            if((vertices[0]-vertices[2]).normalized.EquatableSameLine((vertices[1]-vertices[3]).normalized))
            return null;
        }
        return vertices;
    }
    /// <summary>
    /// 生成遮罩物体
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="vertices">墙体的四个点</param>
    /// <param name="drawtype">画墙的方式，线 或 十字</param>
    /// <param name="wallMat">墙体材质,外墙用外墙材质,点击外墙时用内墙材质</param>
    /// <param name="addCollider">是否生产碰撞器</param>
    public Transform CreateMeshObj(bool visible, string name, Vector3[] vertices, DrawType drawtype = DrawType.Line, Material wallMat = null, bool addCollider = true, bool usepassmat = false)
    {

        // Rejects anything but exactly four points, and any set GetRightAreLine refuses, which
        // includes DrawType.None.
        if (vertices.Length != 4)
        {
            return null;
        }
        // Only the null test is used here; the mesh below keeps the caller's original point order,
        // even for CorssLine.
        if (GetRightAreLine(drawtype,vertices) == null)
        {
              return null;
        }
        GameObject wall = new GameObject(name);
        Mesh mesh = new Mesh();
        wall.AddComponent<MeshFilter>().mesh = mesh;
        mesh.vertices = vertices;

        switch (drawtype)
        {
            case DrawType.Line:
                // The outline is drawn only when the next view mode is View3D, read from Global3D
                // rather than from CreateModelMode.
                mesh.triangles = MeshHelper.TriangleIndex();
                //创建房间Outline 仅镜头不使用此Outline
                if (Global3D.nextMode == ViewMode.View3D)
                {
                    Singleton<ThreeDCreatorOutLine>.Instance.CreateOutLine(vertices,Color.blue);
            }
                break;
            case DrawType.CorssLine:
                mesh.triangles = MeshHelper.TriangleIndexCross();
                if (Global3D.nextMode == ViewMode.View3D)
                {
                    Singleton<ThreeDCreatorOutLine>.Instance.CreateOutLine(vertices.ToLineVector3s(), Color.blue);
                }
                break;
            case DrawType.None:
                break;
            default:
                throw new ArgumentOutOfRangeException("drawtype", drawtype, null);
        }
      
        // The four UVs map the points, in order, to the texture corners top-left, top-right,
        // bottom-right and bottom-left, so the mesh needs exactly four vertices.
        mesh.uv = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        // Passing false keeps the mesh data readable on the CPU after upload.
        mesh.UploadMeshData(false);

        // When visible is false the object gets no renderer, no layer change and no collider, only
        // its MeshFilter.
        if (visible)
        {
            // Without a supplied material the outer-wall material is used, and only in that case
            // is the object moved to OutWallLayer; a supplied material keeps the default layer.
            if (wallMat == null)
            {
                SetMaterialWithCreateModel(wall, Singleton<ResourcesHelper>.Instance.OutWall3DMat(),usepassmat);
                wall.gameObject.layer = LayerMask.NameToLayer("OutWallLayer");
            }
            else
            {
                SetMaterialWithCreateModel(wall, wallMat,usepassmat);
            }
            // The MeshCollider is added after the vertices and triangles are set, so it picks up
            // the finished mesh from the MeshFilter.
            if (addCollider)
            {
                if (wall.GetComponent<MeshCollider>() != null)
                {
                    UnityEngine.Object.Destroy(wall.GetComponent<MeshCollider>());
                    wall.AddComponent<MeshCollider>();
                }
                else
                {
                    wall.AddComponent<MeshCollider>();
                }
            }
        }
        return wall.transform;
    }


    /// <summary>
    /// Adds a new MeshRenderer on every call. With usepassmat the given material is used as is.
    /// Otherwise CreateModelMode decides, and only PlayerCamera replaces it with the inner-wall
    /// material.
    /// </summary>
    public void SetMaterialWithCreateModel(GameObject gameObject, Material wallMat, bool usepassmat =false)
    {
        if (!usepassmat)
        {
            switch (CreateModelMode)
            {
                case ViewMode.View3D:
                case ViewMode.SunshineAnalysis:
                    //遇房间内墙使用房间材质；
                    gameObject.AddComponent<MeshRenderer>().material = wallMat;
                    break;
                case ViewMode.PlayerCamera:
                    gameObject.AddComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.InWall3DMat();
                    break;
                case ViewMode.HandpaintedMode:
                    gameObject.AddComponent<MeshRenderer>().material = wallMat;
                    break;
                default:
                    gameObject.AddComponent<MeshRenderer>().material = wallMat;
                    break;
            }
        }
        else
        {
            gameObject.AddComponent<MeshRenderer>().material = wallMat;
        }
    }

    public void SetRootParent(Transform createobj)
    {
        createobj.transform.SetParent(RoomRoot.transform, false);
    }

    public void SetWallParentParent(Transform createobj)
    {
        createobj.transform.SetParent(_wallParent.transform, false);
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    public Transform CreateMeshObject(CreateMeshData createMeshData)
    {
        return null;
    }
    /// <summary>
    /// 生成遮罩物体
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="meshVertices">墙体的四个点</param>
    /// <param name="meshType">网格类型</param>
    /// <param name="drawtype">画墙的方式，线 或 十字</param>
    /// <param name="addCollider">是否生产碰撞器</param>
    public Transform CreateMeshObject(string name, Vector3[] meshVertices, MeshType meshType, DrawType drawtype = DrawType.Line, bool addCollider = true)
    {

        // Unlike CreateMeshObj, this builds from the list GetRightAreLine returns. For CorssLine
        // the mesh and outline therefore use the reordered points a,b,d,c, still triangulated with
        // TriangleIndex, and a renderer is always added.
        if (meshVertices.Length != 4)
        {
            return null;
        }

        List<Vector3> vertices = GetRightAreLine(drawtype, meshVertices);
        if (vertices == null)
        {
            return null;
        }
        GameObject wall = new GameObject(name);
        Mesh mesh = new Mesh();
        wall.AddComponent<MeshFilter>().mesh = mesh;
        mesh.vertices = vertices.ToArray();

        mesh.triangles = MeshHelper.TriangleIndex();

        //创建房间Outline 仅镜头不使用此Outline
        if (CreateModelMode == ViewMode.View3D || CreateModelMode == ViewMode.HandpaintedMode)
        {
            Singleton<ThreeDCreatorOutLine>.Instance.CreateOutLine(vertices.ToArray(), Color.blue);
        }

        mesh.uv = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.UploadMeshData(false);

        SetMaterialWithCreateModel(wall, meshType);

        if (addCollider)
        {
            if (wall.GetComponent<MeshCollider>() != null)
            {
                UnityEngine.Object.Destroy(wall.GetComponent<MeshCollider>());
                wall.AddComponent<MeshCollider>();
            }
            else
            {
                wall.AddComponent<MeshCollider>();
            }
        }
        return wall.transform;
    }


    /// <summary>
    /// Chooses by Global3D.nextMode. View3D and unlisted modes use the MeshType material,
    /// HandpaintedMode uses the hand-painted outer-wall material, and SunshineAnalysis and
    /// PlayerCamera use the inner-wall material tinted with the MeshType material's color.
    /// </summary>
    public void SetMaterialWithCreateModel(GameObject gameObject,MeshType meshType)
    {
        Material material = null;
        switch (Global3D.nextMode)
        {
            case ViewMode.View3D:
            default:
                //遇房间内墙使用房间材质；
                gameObject.AddComponent<MeshRenderer>().material = GetMeshMaterial(meshType);
                break;
            case ViewMode.HandpaintedMode:
                gameObject.AddComponent<MeshRenderer>().material =
                    Singleton<ResourcesHelper>.Instance.OutWall3DHandPaintedMat();
                break;
            case ViewMode.SunshineAnalysis:
            case ViewMode.PlayerCamera:
                material = Singleton<ResourcesHelper>.Instance.InWall3DMat();
                // The color is written onto the material object that InWall3DMat returns, before
                // that material is assigned.
                material.color = GetMeshMaterial(meshType).color;
                gameObject.AddComponent<MeshRenderer>().material = material;
                break;
        }

    }

    /// <summary>
    /// WallBaseBearWall is the only type with its own material; None, CommonWall, HandPaintedWall
    /// and unlisted types all get the outer-wall material.
    /// </summary>
    private Material GetMeshMaterial(MeshType meshType)
    {
        switch (meshType)
        {
            case MeshType.None:
            case MeshType.CommonWall:
            default:
                return Singleton<ResourcesHelper>.Instance.OutWall3DMat();
            case MeshType.HandPaintedWall:
                return Singleton<ResourcesHelper>.Instance.OutWall3DMat();
            case MeshType.WallBaseBearWall:
                return Singleton<ResourcesHelper>.Instance.WallBaseBear3DMat();
        }
    }
}
