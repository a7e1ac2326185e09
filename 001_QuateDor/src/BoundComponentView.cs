/*
 * Base view for a component backed by a BoundComponent model: it draws the component on the 2D
 * plan and manages its 3D model and size tip. The constructor stores the model, fetches the line
 * material and calls the virtual InitLines, so overrides run before their own constructor bodies.
 * InitImage adds an optional SVG icon. Draw2D and Refresh copy the model's bounds, centre, axis
 * and size onto lines, icon and prefab. Update3D creates the prefab on first use and places it,
 * and Release returns the pooled lines and prefab and destroys the icon.
 */
using UnityEngine; using QuateDor.ZHouse.Models;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Data.HouseJson;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Helper;
using System.Linq;
using SVGImporter;

/// <summary>
/// 组件基类
/// </summary>
public class BoundComponentView : View, IDraw2D, ICreate3D, ISize3D {
    /// <summary>
    /// 组件图片icon
    /// </summary>
    public GameObject componentIcon;

    /// <summary>
    /// 是否显示icon
    /// </summary>
    protected bool isShowIcon = false;

    /// <summary>
    /// 组件图片icon宽度
    /// </summary>
    protected GameObject iconBound;


    /// <summary>
    /// The model this view draws; every draw and 3D method reads its bounds, Center, Axis and Size.
    /// </summary>
    protected BoundComponent boundComponent;


    //3D
    public GameObject prefab; protected LineRenderer[] lines;

    /// <summary>
    /// Fetched before InitLines in the constructor, because the line setups assign it to their
    /// renderers.
    /// </summary>
    protected Material linesMat;

    public BoundComponentView(BoundComponent boundComponent) : base(boundComponent) {
        this.boundComponent = boundComponent;
        linesMat = Singleton<ResourcesHelper>.Instance.ComponentMat();
        InitLines();
        // isShowIcon is false here for the shown subclasses, which set it only after this
        // constructor returns and then call InitImage themselves.
        if (isShowIcon) {
            InitImage();
        }
    }
    /// <summary>
    /// 初始化component图片
    /// </summary>
    public void InitImage() {
        // The null check lets InitImage be called again without building a second icon.
        if (componentIcon == null) {
            //create parent
            componentIcon = new GameObject();
            // Needs a scene object named EasyObjectPool; the icon starts at the model's oldSize
            // scale.
            componentIcon.transform.parent = GameObject.Find("EasyObjectPool").transform;
            componentIcon.transform.localScale = boundComponent.oldSize;

            //create svg photo
            Transform svgRender = componentIcon.transform.Find("SVG");
            //第一次创建
            if (svgRender == null) {
                GameObject svg = new GameObject("SVG");
                svg.layer = LayerMask.NameToLayer("2D");
                svg.AddComponent<SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVG(boundComponent.Type);
                // A render queue of 5000 comes after Unity's built-in queues, so the icon draws
                // over the plan.
                svg.GetComponent<MeshRenderer>().material.renderQueue = 5000;
                svg.transform.localScale = Vector3.one;
                // Turning 90 degrees about X lays the SVG, which is drawn in the XY plane, flat on
                // the XZ floor plane.
                svg.transform.eulerAngles = new Vector3(90, 0, 0);
                svg.transform.parent = componentIcon.transform;
                svg.transform.localPosition = Vector3.zero;
                componentIcon.name = (boundComponent.Type.ToString());
            }
            else {
                var svg = svgRender.gameObject;
                svg.layer = LayerMask.NameToLayer("2D");
                svg.GetComponent<SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVG(boundComponent.Type);
                svg.transform.parent = null;
                svg.transform.localScale = Vector3.one;
                svg.transform.eulerAngles = new Vector3(90, 0, 0);
                svg.transform.parent = componentIcon.transform;
                svg.transform.localPosition = Vector3.zero;
                componentIcon.name = (boundComponent.Type.ToString());
            }

            //create iconbound
            iconBound = new GameObject("iconBound");
            // Captures the icon renderer's world-space size while iconBound has no parent, so its
            // localScale equals that size. Parenting then keeps the world scale but changes
            // localScale.
            iconBound.transform.localScale = componentIcon.GetComponentInChildren<Renderer>().bounds.size;
            iconBound.transform.parent = componentIcon.transform;
            iconBound.transform.position = Vector3.zero;
            iconBound.transform.rotation = Quaternion.identity;
            // Placing the icon at once runs the subclass Draw2D, so any state that method reads
            // must exist before InitImage is called.
            Draw2D();
        }
    }
    /// <summary>
    /// 组件图片icon的边界
    /// </summary>
    public Vector3[] GetComponentIconBounds {

        get {

            if (componentIcon != null) {
                // Works on a clone, so the model itself is left unchanged.
                BoundComponent bc = (BoundComponent)boundComponent.Clone();
                // Detaching iconBound makes its localScale equal its world scale, which becomes
                // the clone's Size; it is reparented before returning.
                iconBound.transform.parent = null;
                bc.Size = iconBound.transform.localScale;
                bc.Center = boundComponent.Center;
                bc.CalculateBounds();
                iconBound.transform.parent = componentIcon.transform;
                return bc.bounds;
            }
            // Without an icon the result is an empty array, not null.
            return new Vector3[0];
        }
    }
    /// <summary>
    /// 组件图片icon的围栏
    /// </summary>
    public BoundComponent GetIconComponent {
        get {
            if (componentIcon != null) {
                BoundComponent bc = (BoundComponent)boundComponent.Clone();
                iconBound.transform.parent = null;
                bc.Size = iconBound.transform.localScale;
                // Unlike GetComponentIconBounds, the centre is taken from the icon renderer's
                // world bounds rather than from the model.
                bc.Center = componentIcon.GetComponentInChildren<Renderer>().bounds.center;
                bc.CalculateBounds();
                iconBound.transform.parent = componentIcon.transform;
                return bc;
            }
            // Without an icon this returns the model itself, not a copy, so changes made by the
            // caller reach the model.
            return boundComponent;
        }

    }
    public virtual void InitLines() {
        // The default outline is one closed four-point line, which Draw2D fills from bounds.
        lines = new LineRenderer[1];
        lines[0] = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        lines[0].startWidth = lines[0].endWidth = 0.02f;
        lines[0].gameObject.layer = LayerMask.NameToLayer("2D");
        lines[0].loop = true;
        lines[0].material = linesMat;
        lines[0].enabled = true;
        if (lines[0]) {
            lines[0].positionCount = 4;
            lines[0].SetPositions(new Vector3[4]);
        }
    }

    public override void Refresh() {
        Draw2D();
        if (prefab) {
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
            prefab.transform.localScale = boundComponent.Size;
        }
    }


    /// <summary>
    /// 释放资源
    /// </summary>
    public override void Release() {
        //Component和room共用，所以这个component的line只能用on Hover Clear在自己component上Lighting，不能在其他component上lighting
        foreach (var line in lines) {
            // The width is restored to the default before pooling, so a line widened while in use
            // comes back at 0.02.
            line.startWidth = line.endWidth = 0.02f;
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(line.gameObject);
        }
        // The prefab goes back hidden through ReturnComponentObject, while the icon is destroyed
        // rather than pooled.
        if (prefab != null) {
            prefab.SetActive(false);
            Singleton<ResourcesHelper>.Instance.ReturnComponentObject(prefab);
        }
        prefab = null;
        if (componentIcon != null) {
            GameObject.Destroy(componentIcon);
            componentIcon = null;
        }
    }
    public virtual void Draw2D() {
        lines[0].SetPositions(boundComponent.bounds);
        if (isShowIcon) {
            //componetIcon更新
            if (componentIcon != null) {
                // The icon is kept at y = 0 on the plan, while the prefab below keeps the model's
                // full centre.
                componentIcon.transform.position = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
                componentIcon.transform.right = boundComponent.Axis;
                componentIcon.transform.localScale = boundComponent.Size;
            }
            if (prefab != null) {
                prefab.transform.localScale = boundComponent.Size;
                prefab.transform.position = boundComponent.Center;
                prefab.transform.right = boundComponent.Axis;
               

            }
        }
    }
    public GameObject Create3D() {
        if (boundComponent != null) {
            prefab = Singleton<ResourcesHelper>.Instance.CreateObj(boundComponent.Type);
            if (prefab != null) {
                switch (boundComponent.Type) {
                    case ComponentEnum.DoubleOpenDoor:
                    case ComponentEnum.SlidingDoor:
                    case ComponentEnum.MotherGateDoor:
                    case ComponentEnum.PassDoor:
                    case ComponentEnum.RollingShutterDoor:
                    case ComponentEnum.FloorWindow:
                    case ComponentEnum.SlidingWindow:
                    case ComponentEnum.RotatingWindow:
                    case ComponentEnum.WindowShades:
                    case ComponentEnum.Doorhole:
                    case ComponentEnum.DoorBase:
                    case ComponentEnum.WindowBase:
                    case ComponentEnum.BayWindow:
                        // Door and window types get one size tip per component. An existing tip
                        // whose BoundComponentId contains this Id is reused; otherwise a new one
                        // is created, registered with BoundComponentTipManage and hidden.
                        BoundComponentTip gettemp = Singleton<BoundComponentTipManage>.Instance.BoundComponentTip.Find(w => { return w.BoundComponentId.Contains(boundComponent.Id); });
                        if (gettemp == null) {  //判断是否已经创建了提示对象，有的话就不创建了
                            GameObject go = Singleton<ResourcesHelper>.Instance.CreateObjSizeTip();
                            BoundComponentTip tip = go.GetComponent<BoundComponentTip>();
                            tip.SetTipSizeAndData(boundComponent);
                            Singleton<BoundComponentTipManage>.Instance.BoundComponentTip.Add(tip);
                            go.SetActive(false);
                        }
                        break;
                    default:
                        break;
                }
            }
            switch (boundComponent.Type) {
                case ComponentEnum.None:
                    break;
                case ComponentEnum.InnerWall:
                case ComponentEnum.Railing:
                case ComponentEnum.PillarBase:
                    // Inner walls, railings and pillars get a BoxCollider if their prefab lacks
                    // one.
                    if (prefab.GetComponent<BoxCollider>() == null) {
                        prefab.AddComponent<BoxCollider>();
                    }
                    break;
                default:
                    break;
            }
            if (prefab != null) {
                // The prefab is returned hidden; Update3D decides when it is shown.
                prefab.gameObject.SetActive(false);
            }
        }
        return prefab;
    }
    public virtual void Update3D(bool active) {
        if (boundComponent == null) {
            return;
        }
        // The prefab is created lazily on the first update.
        if (!prefab) {
            Create3D();
        }
        // CenterOffset is called on the model before Center is read, as in CreateBounds.
        boundComponent.CenterOffset();
        prefab.transform.position = boundComponent.Center;
        // The yaw comes from the first bound edge, and a zero result is ambiguous. When bounds[0]
        // minus bounds[1] points along +X, for example (1,0,0) minus (0,0,0), the angle becomes
        // 180.
        float angle = -MathHelper.GetAngle(boundComponent.bounds[0], boundComponent.bounds[1]);
        if (angle == 0) {
            if ((boundComponent.bounds[0] - boundComponent.bounds[1]).normalized == Vector3.right) {
                angle = 180;
            }
        }
prefab.transform.rotation = Quaternion.Euler(0, angle, 0);


        prefab.transform.localScale = boundComponent.Size;
        prefab.SetActive(active);

        // In the player camera view, an active door prefab hides its DoorRoot/RotateRoot/door
        // child. Otherwise that child is shown again unless HMgr reports the door as entered.
        if (Global3D.nextMode == ViewMode.PlayerCamera && active) {
            //漫游状态进入房屋显示
            if (boundComponent.Type == ComponentEnum.DoorBase || boundComponent.Type == ComponentEnum.DoubleOpenDoor || boundComponent.Type == ComponentEnum.SlidingDoor || boundComponent.Type == ComponentEnum.MotherGateDoor || boundComponent.Type==ComponentEnum.RollingShutterDoor) {//不会再显示墙了
                GameObject wallB = prefab.transform.Find("DoorRoot/RotateRoot/door").gameObject;
                if (wallB != null) {
                    wallB.SetActive(false);
                }

            }
        }
        else {

            if (boundComponent.Type == ComponentEnum.DoorBase || boundComponent.Type == ComponentEnum.DoubleOpenDoor || boundComponent.Type == ComponentEnum.SlidingDoor || boundComponent.Type == ComponentEnum.MotherGateDoor || boundComponent.Type == ComponentEnum.RollingShutterDoor) {
                if (!Singleton<HouseDriver>.Instance.HMgr.IsEnterDoor(boundComponent.Id)) {
                    GameObject wallB = prefab.transform.Find("DoorRoot/RotateRoot/door").gameObject;
                    if (wallB != null) {
                        wallB.SetActive(true);
                    }
                }
               
            }
        }
    }
    public void Destroy3D() {
        // Destroy3D only hides the prefab; it stays assigned, and Release is what returns it to
        // the pool.
        if (prefab) {
            prefab.gameObject.SetActive(false);
        }
    }
    public virtual void Create3DSize(params object[] param) {
    }
    public virtual void Update3DSize() {
    }
    public virtual void Show3DSize(bool isShow) {
        // The tip is matched the other way round from Create3D: this Id must contain the tip's
        // BoundComponentId.
        BoundComponentTip temp = Singleton<BoundComponentTipManage>.Instance.BoundComponentTip.Find(w => { return boundComponent.Id.Contains(w.BoundComponentId); });
        if(temp==null) {
            return;
        }
        // Without a prefab, nothing is shown or hidden.
        if (prefab) {  //是否有模型，没有直接提示
            // For a door and window controller, the margins are recalculated first and passed to
            // the tip; any other controller shows the tip from the model alone.
            DoorAndWindowController d = Singleton<HouseDriver>.Instance.HMgr.Controllers[boundComponent.Id] as DoorAndWindowController;
            if (d != null) {
                d.CalculateMargin();
                temp.ShowTip(isShow, boundComponent, d);
            }
            else {
                temp.ShowTip(isShow, boundComponent);
            }
           
        }


    }

    public virtual void Destroy3DSize() {
        // Only hides the tip; the tip stays registered with the manager.
        Show3DSize(false);

    }
    /// <summary>
    /// 创建包围网格体OneDoor
    /// </summary>
    public GameObject CreateBounds() {

        //为了解决非方形包围问题
        boundComponent.CenterOffset();
        // end1 and end2 lie half of Size.x on either side of the centre along Axis. For example,
        // centre (0,0,0), axis (1,0,0) and Size.x 2 give (1,0,0) and (-1,0,0).
        Ray ray = new Ray(boundComponent.Center, boundComponent.Axis);
        Vector3 end1 = ray.GetPoint(boundComponent.Size.x * 0.5f);
        Vector3 end2 = ray.GetPoint(-boundComponent.Size.x * 0.5f);
        Vector3[] bounds = MeshHelper.GenVertices(end1, end2, boundComponent.Size.z);
        Transform componentObj = new GameObject(boundComponent.Id).transform;
        Vector3[] quad1 = new Vector3[4];
        Vector3[] quad2 = new Vector3[4];
        // Top corners keep footprint order at the top height. Bottom corners run in reverse, so
        // vertex 7 lies under 0, 6 under 1, 5 under 2 and 4 under 3, which the side triangles rely
        // on.
        for (int i = 0; i < 4; i++) {
            //top
            quad1[i] = bounds[i];
            quad1[i].y = boundComponent.Center.y + boundComponent.Size.y * 0.5f;
            //bottom
            quad2[i] = bounds[3 - i];
            quad2[i].y = boundComponent.Center.y - boundComponent.Size.y * 0.5f;
        }
        //create mesh
        //Vertices
        var Vertices = new Vector3[]{
        //top 
        quad1[0], quad1[1], quad1[2], quad1[3],
        //bottom 
        quad2[0], quad2[1], quad2[2], quad2[3]       
        };
        // All UVs are zero; the renderer is disabled below in any case.
        Vector2[] UVs = new Vector2[Vertices.Length];
        for (int i = 0; i < UVs.Length; ++i) {
            UVs[i] = Vector2.zero;
        }
        //triangles
        var Triangles = new int[]{
            //top
            0,1,3,
            1,2,3,
            //bottom
            4,5,7,
            5,6,7,
            //right
            2,1,5,
            1,6,5,
            //left
            0,3,7,
            3,4,7,
            //forwward
            1,0,6,
            0,7,6,
            //back
            3,2,4,
            2,5,4
        };
        Mesh newMesh = new Mesh();
        componentObj.gameObject.AddComponent<MeshFilter>().mesh = newMesh;
        newMesh.vertices = Vertices;
        newMesh.triangles = Triangles;
        newMesh.uv = UVs;
        newMesh.RecalculateBounds();
        newMesh.RecalculateNormals();
        // Shader.Find needs the Diffuse shader to be present in the build; the renderer is then
        // disabled, so the box is invisible.
        componentObj.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        componentObj.gameObject.GetComponent<MeshRenderer>().enabled = false;
        // The returned object is new and not pooled, so the caller owns it and must destroy it.
        return componentObj.gameObject;
    }
    /// <summary>
    /// Does nothing here; subclasses with a margin line override it.
    /// </summary>
    public virtual void TempSetTarget() {
    }
}
