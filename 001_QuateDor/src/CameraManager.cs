/*
 * Builds and owns the application's cameras: 2D, edit, 3D, player, animation, little-map and the
 * four hand-painted views. Initialize must run first. It creates most cameras under one
 * "CameraMgr" root, finds the player and little-map cameras in loaded objects, and registers two
 * event listeners that switch the hand-painted views. The mode methods then toggle which camera
 * objects are active. Aniamtion routes view changes through a single shared CameraAnimation, and
 * CaptureCamera and SetWallApha serve screenshot and wall-fade needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraManager : IManager
{
    public Camera Camera2D
    {
        get { return this.camera2D; }
    }
    public Camera CameraEdit
    {
        get { return this.cameraEdit; }
    }
    public Camera Camera3D
    {
        get { return this.camera3D; }
    }
    public Camera CameraPlayer
    {
        get { return this.cameraPlayer; }
        set { this.cameraPlayer = value; }
    }
    public Camera CameraHandPaintedTop
    {
        get { return this.cameraHandPaintedTop; }
        set { this.cameraHandPaintedTop = value; }
    }
    public Camera CameraHandPaintedPerspective
    {
        get { return this.cameraHandPaintedPerspective; }
        set { this.cameraHandPaintedPerspective = value; }
    }
    /// <summary>
    /// Calls GetComponent on every access, so it returns null if the setter has swapped in a camera
    /// without that controller.
    /// </summary>
    public CameraHandPaintedPerspectiveCtrl HandPaintedPerspectiveCtrl
    {
        get
        {
            return CameraHandPaintedPerspective.GetComponent<CameraHandPaintedPerspectiveCtrl>();
        }
    }
    public Camera CameraBirdEyeView
    {
        get { return this.cameraBirdEyeView; }
        set { this.cameraBirdEyeView = value; }
    }
    /// <summary>
    /// Looks the controller up on each call, the same way as HandPaintedPerspectiveCtrl.
    /// </summary>
    public CameraBirdEyeViewCtrl CameraBirdEyeViewCtrl
    {
        get
        {
            return CameraBirdEyeView.GetComponent<CameraBirdEyeViewCtrl>();
        }
    }
    public Camera CameraHandPaintedScreenshot
    {
        get { return this.cameraHandPaintedScreenshot; }
        set { this.cameraHandPaintedScreenshot = value; }
    }
    public GameObject CameraPlayerModel
    {
        get { return this.cameraPlayerModel; }
    }
    public Camera CameraAnim
    {
        get { return this.cameraAnim; }
    }
    public Camera LittleMapCamera
    {
        get { return this.littlemapcamera; }
        set { this.littlemapcamera = value; }
    }
    public Camera LittleMapCameraFroAllRoom
    {
        get { return this.littlemapcameraFroAllRoom; }
        set { this.littlemapcameraFroAllRoom = value; }
    }

    private Camera camera2D;
    private Camera cameraEdit;
    private Camera camera3D;
    private Camera cameraPlayer;
    private Camera cameraHandPaintedTop;
    private Camera cameraHandPaintedPerspective;
    private Camera cameraBirdEyeView;
    private Camera cameraHandPaintedScreenshot;
    private GameObject cameraPlayerModel;
    private Camera cameraAnim;
    /// <summary>
    /// Created once in Initialize around cameraAnim and shared by both Aniamtion overloads.
    /// </summary>
    private CameraAnimation anim;
    /// <summary>
    /// Root transform for every camera built by CreateCamera, so destroying it in Release removes
    /// them all together.
    /// </summary>
    private Transform cameraMgr;
    private Camera littlemapcamera;
    private Camera littlemapcameraFroAllRoom;
    /// <summary>
    /// Must run after the scene holds "PlayerControlUI" and UIManager's screenshot canvas exists,
    /// since both are looked up here without null checks.
    /// </summary>
    public void Initialize()
    {
        this.cameraMgr = new GameObject("CameraMgr").transform;

        // Culling masks are built by OR-ing one bit per named layer and inverting the result, so
        // the camera sees every layer except those listed. Shift binds tighter than OR, so each
        // term is a single layer bit.
        int _2Dmask = ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("Handpainted") | 1 << LayerMask.NameToLayer("Screenshot"));
        this.camera2D = CreateCamera("Camera2D", this.cameraMgr, _2Dmask);//相机2D一开始就显示着,所以不能 比如_2Dcamera.onPreCull+=以前场景里的东西还显示在界面上
        this.camera2D.orthographic = true;
        this.camera2D.transform.position = Config3D.CameraMainPos;
        this.camera2D.transform.rotation = Quaternion.Euler(Config3D.CameraMainRot);
        this.camera2D.gameObject.AddComponent<Camera2DCtrl>();

        this.cameraEdit = CreateCamera("CameraEdit", this.cameraMgr, _2Dmask);
        this.cameraEdit.gameObject.AddComponent<CameraMovement>();

        // Loads and spawns the first-person rig; its transform becomes the follow target and its
        // child "PointLight" is handed to the light manager.
        this.cameraPlayerModel = UnityEngine.Object.Instantiate(Resources.Load("FPSController")) as GameObject;
        Singleton<CameraHelper>.Instance.cameraFollowTransform = this.cameraPlayerModel.transform;//置入遥控中
        // GameObject.Find searches all active objects by name, so this relies on the rig just
        // spawned containing an object called "FirstPersonCharacter".
        this.cameraPlayer = GameObject.Find("FirstPersonCharacter").GetComponent<Camera>();
        this.cameraPlayer.enabled = false;
        Singleton<LightManager>.Instance.PlayerPointLight = this.cameraPlayerModel.transform.Find("PointLight").GetComponent<Light>();

        // Unlike the 2D mask, this also hides the "2D" and "LittleMap" layers, so 2D drawings
        // never appear in the 3D view.
        this.camera3D = CreateCamera("Camera3D", this.cameraMgr, ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("2D") | 1 << LayerMask.NameToLayer("LittleMap") | 1 << LayerMask.NameToLayer("Screenshot") | 1 << LayerMask.NameToLayer("Handpainted")));
        this.camera3D.backgroundColor = HouseDrawingModel.Camera3DBackGroundColor;
        Camera3DCtrl _o = this.camera3D.gameObject.AddComponent<Camera3DCtrl>();
        _o.SetUp(Global3D.Camera3DTarget);
        // Left enabled but with its object inactive, so activating the object alone is enough to
        // start rendering.
        this.camera3D.enabled = true;
        this.camera3D.gameObject.SetActive(false);

        this.cameraAnim = CreateCamera("CameraAnimation", this.cameraMgr, 0);//layermask设为0 动画期间camera2D和camera3D都不显示
        // A mask of 0 means this camera draws only its clear colour; CameraAnimation drives it
        // between the from and to cameras.
        this.anim = new CameraAnimation(this.cameraAnim);

        // 小地图专用相机
        littlemapcamera = GameObject.Find("PlayerControlUI").transform.transform.Find("LittleMapCamera").GetComponent<Camera>();
        littlemapcameraFroAllRoom = GameObject.Find("PlayerControlUI").transform.transform.Find("AllRoomLMCamera").GetComponent<Camera>();

        //// ~~俯视图专用相机
        this.cameraHandPaintedTop = CreateCamera("CameraHandPaintedTop", this.cameraMgr, ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("2D") | 1 << LayerMask.NameToLayer("LittleMap") | 1 << LayerMask.NameToLayer("Screenshot") | 1 << LayerMask.NameToLayer("3DComponet")));
        this.cameraHandPaintedTop.backgroundColor = HouseDrawingModel.cameraTransparentColor;
        this.cameraHandPaintedTop.orthographic = true;
        // Depths order the hand-painted cameras when several are active. Screenshot at -10 draws
        // first, then top at -2, perspective at -1 and bird's-eye at 0 last, on top.
        this.cameraHandPaintedTop.depth = -2f;
        this.cameraHandPaintedTop.gameObject.SetActive(false);
        this.cameraHandPaintedTop.rect = HouseDrawingModel.DrawingFrameRect;
        this.cameraHandPaintedTop.transform.position = Config3D.CameraMainPos;
        this.cameraHandPaintedTop.transform.rotation = Quaternion.Euler(Config3D.CameraMainRot);
        this.cameraHandPaintedTop.gameObject.AddComponent<CameraHandPaintedTopCtrl>();
        //画轮廓专用相机
        this.cameraHandPaintedPerspective = CreateCamera("CameraHandPaintedPerspective", this.cameraMgr, ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("2D") | 1 << LayerMask.NameToLayer("LittleMap") | 1 << LayerMask.NameToLayer("Screenshot") | 1 << LayerMask.NameToLayer("3DComponet")));
        this.cameraHandPaintedPerspective.backgroundColor = HouseDrawingModel.cameraTransparentColor;
		var perspective = cameraHandPaintedPerspective.gameObject.AddComponent<CameraHandPaintedPerspectiveCtrl>();
        this.cameraHandPaintedPerspective.enabled = true;
        this.cameraHandPaintedPerspective.fieldOfView = 90;
        this.cameraHandPaintedPerspective.depth = -1f;
        this.cameraHandPaintedPerspective.renderingPath = RenderingPath.Forward;
        this.cameraHandPaintedPerspective.rect = HouseDrawingModel.DrawingFrameRectScreenShot;
        this.cameraHandPaintedPerspective.gameObject.SetActive(false);
        // The render-texture helper is attached disabled, so it stays inert until something
        // enables it.
        this.cameraHandPaintedPerspective.gameObject.AddComponent<CameraRenderTexture>().enabled = false;

        // 主视图,鸟瞰图
        this.cameraBirdEyeView = CreateCamera("CameraBirdEyeView", this.cameraMgr, ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("2D") | 1 << LayerMask.NameToLayer("Screenshot") | 1 << LayerMask.NameToLayer("3DComponet")
                                                                                                                                                         | 1 << LayerMask.NameToLayer("LittleMap")));
        this.cameraBirdEyeView.backgroundColor = HouseDrawingModel.cameraTransparentColor;
        this.cameraBirdEyeView.renderingPath = RenderingPath.Forward;
        this.cameraBirdEyeView.depth = 0;
        this.cameraBirdEyeView.rect = HouseDrawingModel.HandPaintedCameraRect;
        this.cameraBirdEyeView.gameObject.AddComponent<CameraBirdEyeViewCtrl>();
        this.cameraBirdEyeView.enabled = true;
        this.cameraBirdEyeView.gameObject.SetActive(false);

		// Starts from the 2D mask, but that mask is then replaced so this camera renders the
		// "Screenshot" layer alone.
		this.cameraHandPaintedScreenshot = CreateCamera("cameraHandPaintedScreenshot", this.cameraMgr, _2Dmask);
		this.cameraHandPaintedScreenshot.rect = HouseDrawingModel.DrawingFrameRectScreenShot;
		this.cameraHandPaintedScreenshot.renderingPath = RenderingPath.Forward;
		this.cameraHandPaintedScreenshot.orthographic = true;
		this.cameraHandPaintedScreenshot.enabled = true;
		this.cameraHandPaintedScreenshot.depth = -10f;
		this.cameraHandPaintedScreenshot.gameObject.SetActive(false);
		this.cameraHandPaintedScreenshot.cullingMask = 1 << LayerMask.NameToLayer("Screenshot");
        this.cameraHandPaintedScreenshot.cullingMask = 1 << LayerMask.NameToLayer("Screenshot");
        // Binds the screenshot canvas to this camera so that canvas is drawn through it.
        UIManager.Instance.HandPaintedScreenshotCanvas.Canvas.worldCamera = this.cameraHandPaintedScreenshot;
        EventDispatcher.AddListener("EnterHandPaintedIndexView", EnterHandPaintedIndexView);
		EventDispatcher.AddListener("EnterPerspectiveHandPaintedView", EnterPerspectiveHandPaintedView);
		// Overwrites the viewport rects assigned above with the preview sizes;
		// SetHandpaintedExportRect restores the HouseDrawingModel rects.
		SetHandpaintedPreviewRect();
    }

    /// <summary>
    /// Clears only the references listed here. Destroying the root takes all CreateCamera children
    /// with it, but not the player rig or the little-map cameras.
    /// </summary>
    public void Release()
    {
        this.anim = null;
        this.camera2D = this.camera3D = this.cameraEdit = this.cameraAnim = null;
        UnityEngine.Object.Destroy(this.cameraMgr.gameObject);
    }

    /// <summary>
    /// Returns the 2D camera to its start position and zoom, stops any running animation and
    /// disables every view camera.
    /// </summary>
    public void Exit()
    {
        this.camera2D.GetComponent<Camera2DCtrl>().Move(Config3D.CameraMainPos);
        Camera2DCtrl.size = 5.0f;
        this.anim.Executing = false;
        this.camera2D.enabled = this.camera3D.enabled = this.cameraEdit.enabled = false;
        this.cameraAnim.enabled = false;
    }

    /// <summary>
    /// Same reset as Exit, except the 2D camera stays enabled so drawing can resume at once.
    /// </summary>
    public void ExitToDraw2D()
    {
        this.camera2D.GetComponent<Camera2DCtrl>().Move(Config3D.CameraMainPos);
        Camera2DCtrl.size = 5.0f;
        this.anim.Executing = false;
        this.camera2D.enabled = true;
        this.camera3D.enabled = false;
        this.cameraEdit.enabled = false;
        this.cameraAnim.enabled = false;
    }


    /// <summary>
    /// Each call replaces the shared animation's callbacks, so starting a second animation drops
    /// the first one's handlers. UI input is blocked before start runs and unblocked only after
    /// complete runs; either callback may be null.
    /// </summary>
    public void Aniamtion(Camera from, Camera to, System.Action start, System.Action complete)
    {
        this.anim.OnStart = () => {
            UIManager.Instance.UIBlock(true);
            if (start != null)
                start();
        };

        this.anim.OnComplete = () => {
            if (complete != null)
                complete();
            UIManager.Instance.UIBlock(false);
        };

        this.anim.Execute(from, to);
    }

    /// <summary>
    /// Same wrapping as the other overload; the two ViewMode values are passed through to
    /// CameraAnimation.Execute.
    /// </summary>
    public void Aniamtion(Camera from, Camera to, System.Action start, System.Action complete, ViewMode fromModel, ViewMode toModel)
    {

        this.anim.OnStart = () => {
            UIManager.Instance.UIBlock(true);
            if (start != null)
                start();
        };

        this.anim.OnComplete = () => {
            if (complete != null)
                complete();
            UIManager.Instance.UIBlock(false);
        };

        this.anim.Execute(from, to, fromModel,toModel);
    }

    /// <summary>
    /// Every camera starts disabled at depth -1, with far plane 100, a solid clear colour and
    /// deferred shading. Callers override the settings they need.
    /// </summary>
    private Camera CreateCamera(string name, Transform parent, int layerMask)
    {
        Camera camera = new GameObject(name).AddComponent<Camera>();
        camera.transform.SetParent(parent, false);
        camera.depth = -1;
        camera.farClipPlane = 100;
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = Config3D.Camera2DBackgroundColor;
        camera.cullingMask = layerMask;
        camera.renderingPath = RenderingPath.DeferredShading;
        camera.enabled = false;
        return camera;
    }

    /// <summary>
    /// WorldToViewportPoint gives x and y from 0 to 1 across the view and z as distance in front of
    /// the camera. Rect.Contains checks only x and y. For example, a point 5 units straight ahead
    /// maps to (0.5, 0.5, 5) and passes when 5 lies between the near and far planes. Points behind
    /// the camera get a negative z and fail.
    /// </summary>
    public bool IsPointInCamera(Camera cam, Vector3 wordPos)
    {
        bool __inScreen = false;
        Vector3 _ViewPos = cam.WorldToViewportPoint(wordPos);
        //**z  距离鱼眼镜头的距离
        __inScreen = new Rect(0f, 0f, 1f, 1f).Contains(_ViewPos);
        bool __inClip = _ViewPos.z >= cam.nearClipPlane
                        && _ViewPos.z <= cam.farClipPlane;
        bool __pointInCameraRange = __inScreen && __inClip;
        return __pointInCameraRange;
    }
    /// <summary>
    /// Returns false at the first point outside the view; an empty array returns true.
    /// </summary>
    public bool IsPointsInCamera(Camera cam, Vector3[] wordPoss)
    {
        for (int i = 0; i < wordPoss.Length; i++)
        {
            if (!IsPointInCamera(cam, wordPoss[i]))
            {
                return false;
            }
        }
        return true;
    }

    private void EnterHandPaintedIndexView()
    {
        cameraBirdEyeView.gameObject.SetActive(true);
        cameraBirdEyeView.enabled = true;
        cameraHandPaintedTop.gameObject.SetActive(false);
        cameraHandPaintedPerspective.gameObject.SetActive(false);
    }
	private void EnterPerspectiveHandPaintedView()
	{
		cameraBirdEyeView.gameObject.SetActive(false);
		cameraBirdEyeView.enabled = false;
	}

    /// <summary>
    /// 进入手绘模式，固定相机参数，进入导出手绘图的参数
    /// </summary>
    public void EnterHandPaintendMode()
    {
        cameraHandPaintedTop.enabled = true;
        cameraHandPaintedTop.gameObject.SetActive(true);
		CameraHandPaintedScreenshot.gameObject.SetActive(true);
        cameraHandPaintedPerspective.gameObject.SetActive(false);
        cameraBirdEyeView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 退出手绘模式，回到预览模式，预览模式的参数
    /// </summary>
    public void ExitHandPaintendMode()
    {
        cameraHandPaintedTop.gameObject.SetActive(false);
        cameraHandPaintedPerspective.gameObject.SetActive(false);
        cameraBirdEyeView.gameObject.SetActive(false);
        cameraHandPaintedScreenshot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 进入预览模式
    /// </summary>
    public void SetHandpaintedPreviewRect()
    {
        cameraHandPaintedTop.rect = new Rect(Vector2.zero, new Vector2(1280f, 1280f));
        cameraHandPaintedPerspective.rect = new Rect(Vector2.zero, new Vector2(1280f, 720f));
        cameraBirdEyeView.rect = new Rect(Vector2.zero, new Vector2(720f, 1280f));
        cameraHandPaintedScreenshot.rect = new Rect(Vector2.zero, new Vector2(1280f, 720f));
    }

    /// <summary>
    /// 进入导出手绘图模式
    /// </summary>
    public void SetHandpaintedExportRect()
    {
        cameraHandPaintedTop.rect = HouseDrawingModel.DrawingFrameRect;
        cameraHandPaintedPerspective.rect = HouseDrawingModel.DrawingFrameRectScreenShot;
        cameraBirdEyeView.rect = HouseDrawingModel.HandPaintedCameraRect;
        cameraHandPaintedScreenshot.rect = HouseDrawingModel.DrawingFrameRectScreenShot;
    }

    /// <summary>
    /// Renders the camera once into a screen-sized texture with 8x antialiasing and a 32-bit depth
    /// buffer. It then copies only the camera's pixel rect into a new RGB texture. For example, a
    /// pixel rect of (100, 50, 640, 360) gives a 640×360 texture read from that region. The caller
    /// owns the returned texture.
    /// </summary>
    public Texture2D CaptureCamera(Camera camera)
    {
        var rect = camera.pixelRect.size;
        var screen = new RenderTexture(Screen.width, Screen.height, 32, RenderTextureFormat.ARGB32);
        screen.antiAliasing = 8;

        camera.targetTexture = screen;
        camera.Render();
        RenderTexture.active = screen;

        var pic = new Texture2D((int)rect.x, (int)rect.y, TextureFormat.RGB24, false);
        pic.ReadPixels(camera.pixelRect, 0, 0);
        pic.Apply();

        // Target and active texture are reset before the temporary texture is destroyed, so
        // neither is left pointing at a freed texture.
        camera.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(screen);
        Resources.UnloadUnusedAssets();
        return pic;
    }
    /// <summary>
    /// The input is on a 0–255 scale and is divided to Unity's 0–1 alpha; for example, 128 gives
    /// about 0.502. Only materials whose name contains "OutWall3DHandPaintedMat" change, matched by
    /// substring.
    /// </summary>
    public void SetWallApha(float apha)
    {
        List<Material> mtlList = GetWallMaterials;
        for (int i = 0; i < mtlList.Count; i++)
        {
            if (mtlList[i].name.Contains("OutWall3DHandPaintedMat"))
            {
                Color _color = mtlList[i].color;
                _color.a = apha / 255f;
                mtlList[i].SetColor("_Color", _color);
            }
        }
    }

    /// <summary>
    /// Finds "Parent/roomRoot" anew on every access. If it is absent, the list comes back empty and
    /// SetWallApha does nothing.
    /// </summary>
    private List<Material> GetWallMaterials
    {
        get
        {
            GameObject roomRootGo = GameObject.Find("Parent/roomRoot");
            List<Renderer> wallRenderers = new List<Renderer>();
            if (roomRootGo)
            {
                // With the default arguments, GetComponentsInChildren skips inactive children, so
                // walls under inactive objects are not faded.
                wallRenderers = roomRootGo.GetComponentsInChildren<Renderer>().ToList();
            }
            List<Material> wallMaterilas = new List<Material>();
            for (int i = 0; i < wallRenderers.Count; i++)
            {
                // Renderer.materials returns the renderer's own material instances, so later
                // colour changes affect only these renderers, not the shared asset.
                wallMaterilas.AddRange(wallRenderers[i].materials);
            }
            return wallMaterilas;
        }


    }
}
