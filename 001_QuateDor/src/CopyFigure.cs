/*
 * Shows a reference image on a plane under the 2D drawing view so the user can trace over it, and
 * manages the tips that guide placing the start point. OpenCopyMode resets the plane to its
 * default scale and rotation, then applies the mirroring, size and rotation from a TextureInfo.
 * FreshFigureWithData instead downloads or loads a saved image and restores its stored scale and
 * rotation. While OnInitDrawPoint is set, Update passes mouse presses and drags to the draw point
 * controller until the StartDraw button calls MakeSureDrawPos. Most methods read and write the
 * "figurePlane" child of Figure, so CreateFigure, which runs from Awake, must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;
using System;
using System.Linq;
using MarchingBytes;

public class CopyFigure : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; KeyCtrl writes typed digits into DisInput through this reference.
    /// </summary>
    public static CopyFigure Instance;
    /// <summary>
    /// Set from TextureInfo in OpenCopyMode, or from the download in GetTextureByPath before
    /// OpenCopyModeWithData reads it.
    /// </summary>
    public Texture2D FigureTexture;
    /// <summary>
    /// KeyCtrl fills this text, and GetInputDistance parses it.
    /// </summary>
    public Text DisInput;
    /// <summary>
    /// Root of the instantiated CopyfigureTexture prefab; its "figurePlane" child carries the
    /// texture, scale and rotation.
    /// </summary>
    Transform Figure { get; set; } 
    float _inputDistance;
    /// <summary>
    /// Gates FreshFigure, SetTextureSwitch, HideFigureModeNotOnDraw and LoadoldData.
    /// </summary>
    public bool IsOpenCopyMode;
    public bool IsDragPeak;
    /// <summary>
    /// While true, Update lets the mouse drag the draw point; MakeSureDrawPos and CloseCopyMode
    /// clear it.
    /// </summary>
    public bool OnInitDrawPoint;
    private GameObject _setDrawTip;
    private GameObject _copyTip;
    private Toggle _textureSwitch;
    private GameObject _peakTip;
    /// <summary>
    /// _textureScale is the multiplier from RulerManager; _lastScaleX and _lastScaleZ keep the
    /// plane scale from before that multiplier so FreshLastScale can restore it.
    /// </summary>
    float _textureScale = 1;
    float _lastScaleX = 1;
    float _lastScaleZ = 1;
    public bool OnShowFigure;
    /// <summary>
    /// Filled on a mouse press and kept across frames, so drag and release test the collider hit at
    /// the press.
    /// </summary>
    RaycastHit _hit;
    GameObject _drawTipUi;
    Vector3 _defultScale;
    Vector3 _defultRotate;
    /// <summary>
    /// Filled in IsShowFigure with pool children whose names contain "SingleWallBg".
    /// </summary>
    readonly List<Transform> _singleWallList = new List<Transform>();
    /// <summary>
    /// The toggle's last choice; HideFigureModeNotOnDraw shows the plane only when this is true and
    /// the view is Draw.
    /// </summary>
    bool _isShowFigure = true;
    /// <summary>
    /// Set true once the start point is confirmed; opening or closing copy mode resets it.
    /// </summary>
    public bool surePonitPos = false;
    public bool IsNoShowStaticPonit;
    bool _onInitViewPos=true;
    public GameObject GetPeakTipObj()
    {
        return _peakTip;
    }

    public Texture2D GetFigureTexture()
    {
        return FigureTexture;
    }

    public bool GetFigureState()
    {
        return _isShowFigure;
    }

    /// <summary>
    /// Returns the plane's local x and z scale joined by '+', e.g. "0.9+0.9"; GetTextureByPath
    /// splits this same format.
    /// </summary>
    public string GettextureScale()
    {
        return Figure.transform.Find ("figurePlane").localScale.x+"+"+Figure.transform.Find ("figurePlane").localScale.z;
    }
       
    /// <summary>
    /// Returns the plane's world Y angle as text; GetTextureByPath parses it back into the Y
    /// rotation.
    /// </summary>
    public string GetTetureRotation()
    {
        string str;
        Quaternion rotation = Figure.transform.Find("figurePlane").rotation;
        Vector3 tempRotation = rotation.eulerAngles;
        str = tempRotation.y.ToString ();
        return str;
    }
    // Use this for initialization
    public void Awake () {
        Instance = this;
        InitObj ();

        EventDispatcher.AddListener<houseInfoClass, ViewMode>("FreshFigureWithData", FreshFigureWithData);

    }

    public void Start()
    {
        EventDispatcher.AddListener<bool>("HIDEDRAWBUTTON",SetTextureSwitch);
    }

    public void Update () {

        if (OnInitDrawPoint)
        {
            // A press of any mouse button hit-tests the draw point and stores the result in _hit
            // for the following drag and release.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().HitPoint(Input.mousePosition, out _hit);
            }

            if (Input.GetMouseButton(0))
            {
                // Left drag moves the point when the press hit a collider or StaicPointOncopy
                // flagged a new point. Y is forced to 0 to keep the point on the ground plane, and
                // both tips hide while dragging.
                if (_hit.collider||StaicPointOncopy.instance.newPoint)
                {
                    Vector3 tpos = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
                    tpos.y = 0f;
                    Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().Move(tpos);
                    SetCopyTipActive(false);
                    SetDrawPointTipActive(false);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // On release, the point's centre is converted to WorldUIRoot local coordinates,
                // falling back to the raw screen position if that fails. The set-point tip is then
                // placed 60 units right and up of it, which also shows the tip.
                if (_hit.collider||StaicPointOncopy.instance.newPoint)
                {
                    Vector2 uiPos;
                    Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Singleton<HouseDriver>.Instance.CMgr.Camera2D, Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center);
                    screenPos = RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.WorldUIRoot,
                    screenPos, Singleton<HouseDriver>.Instance.CMgr.Camera2D, out uiPos) ? uiPos : screenPos;
                    UpdateSetDrawPointTipPos(new Vector2(screenPos.x + 60, screenPos.y + 60));
                }
                // newPoint lasts for one drag; clearing it on release means the next drag needs a
                // fresh hit.
                if(StaicPointOncopy.instance.newPoint)
                    StaicPointOncopy.instance.newPoint = false;

            }
        }

        
    }

    /// <summary>
    /// CloseCopyMode runs here so the plane, toggle and tips start hidden; it uses _textureSwitch,
    /// so the toggle lookup must come first.
    /// </summary>
    void InitObj()
    {
        // 创建纹理平面
        CreateFigure();
        _textureSwitch = (transform.Find("TextureSwitch")).GetComponent<Toggle>();
        // The choice is stored in _isShowFigure so later view switches can respect it.
        _textureSwitch.onValueChanged.AddListener((bool isOn) =>
        {
            _isShowFigure = isOn;
            IsShowFigure(isOn);
        });

        CloseCopyMode();
        _defultScale = Figure.transform.Find ("figurePlane").localScale;
        _defultRotate = Figure.transform.Find ("figurePlane").rotation.eulerAngles;
    }

    /// <summary>
    /// Default plane state is 0.9 x and z scale and a 180° Y rotation; OpenCopyMode builds its
    /// scale and rotation on top of this.
    /// </summary>
    public void ResetFigureState()
    {
        Figure.transform.Find ("figurePlane").localScale = new Vector3(0.9f,1,0.9f);
        Figure.transform.Find ("figurePlane").localRotation = Quaternion.Euler(0, 180.0f, 0);
    }

    public float GetInputDistance()
    {
        // float.Parse throws FormatException on empty or non-numeric text, such as after KeyCtrl
        // deletes every digit.
        _inputDistance =  float.Parse(DisInput.text);
        return _inputDistance;
    }

    /// <summary>
    /// Multiplies the current scale, so repeated calls compound: a 0.9 plane with _textureScale 2
    /// becomes 1.8, then 3.6 on a second call.
    /// </summary>
    public void FreshFigure()
    {
        if (!IsOpenCopyMode)
            return;
        Figure.transform.Find ("figurePlane").transform.GetComponent<MeshRenderer>().material.mainTexture = FigureTexture;
        Figure.transform.Find ("figurePlane").localScale=new Vector3(Figure.transform.Find ("figurePlane").transform.localScale.x*_textureScale,1,Figure.transform.Find ("figurePlane").transform.localScale.z*_textureScale);

    }

    /// <summary>
    /// Saves the x and z scale before FreshFigure multiplies it, so FreshLastScale can undo the
    /// change.
    /// </summary>
    public void SetFigureScale()
    {
        _textureScale = RulerManager.Instance.GetScale();
        _lastScaleX = Figure.transform.Find ("figurePlane").transform.localScale.x;
        _lastScaleZ = Figure.transform.Find ("figurePlane").transform.localScale.z;
        FreshFigure();
    }


    /// <summary>
    /// Wired to the StartDraw button in CreateDrawPointTip. CreateDrawtip must run before the
    /// Destroy because it copies _setDrawTip's position; clearing OnInitDrawPoint ends Update's
    /// drag handling.
    /// </summary>
    public void MakeSureDrawPos()
    {
        CreateDrawtip();
        OnInitDrawPoint =false;
        Destroy(_setDrawTip.gameObject);
        surePonitPos = true;

    }

    /// <summary>
    /// Shows or hides the plane and hides the toggle background while the figure is visible. It
    /// then swaps wall, outer wall and room materials between their copy-mode and normal versions.
    /// </summary>
    public void IsShowFigure(bool tbool)
    {
        if (Figure == null)
        {
            return;
        }
        Figure.transform.Find ("figurePlane").gameObject.SetActive(tbool);

        if (tbool)
        {
            transform.Find("TextureSwitch/Background").GetComponent<Image>().enabled = false;
        }
        else
        {
            transform.Find("TextureSwitch/Background").GetComponent<Image>().enabled = true;
        }

        //设置普通墙壁和外侧墙壁的边框颜色
        foreach (Transform singleWallTrans in EasyObjectPool.instance.transform)
        {
            if (singleWallTrans ==null)
            {
                return;
            }
            if (singleWallTrans.name.Contains("SingleWallBg"))
                _singleWallList.Add(singleWallTrans);
        }
        if (_singleWallList.Count > 0)
        {
            for (var i = _singleWallList.Count - 1; i >= 0; i--)
            {
                if (tbool)
                {
                    _singleWallList[i].GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.WallMashOnCopymode();
                }
                else
                    _singleWallList[i].GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.OutWallMeshMat();
            }
        }
        // Objects tagged "outwall" get the same material pair as the single walls.
        GameObject[] tempOutWall = GameObject.FindGameObjectsWithTag("outwall");
        if (tempOutWall.Length > 0)
        {
            for (var i = tempOutWall.Length - 1; i >= 0; i--)
            {
                if (tbool)
                {
                    tempOutWall[i].GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.WallMashOnCopymode();
                }
                else
                    tempOutWall[i].GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.OutWallMeshMat();
            }
        }

        //设置房间边框的颜色
        List<Transform> tempRoomList = new List<Transform>();

        // Room outlines come from the children of RoomManager.room2D, when that exists.
        if (RoomManager.room2D != null)
        {
            foreach (Transform room2D in RoomManager.room2D)
            {
                if(room2D == null)
                {
                    return;
                }
                tempRoomList.Add(room2D);
            }
        }
        if (tempRoomList.Count > 0)
        {
            var _listCount = tempRoomList.Count;

            for (var i = 0; i < _listCount; i++)
            {
                if (tbool)
                {
                    tempRoomList[i].GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.RoomMashOnCopyMode();
                }
                else
                    tempRoomList[i].GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.DrawRoomMat();
            }

        }
    }



    /// <summary>
    /// Parents the plane under the pool root at height Config3D.CoPyFigureY with unit scale.
    /// </summary>
    public void CreateFigure()
    {
        Figure = Instantiate(Resources.Load<GameObject>("prefab/Com/CopyfigureTexture")).transform;
        Figure.transform.parent = EasyObjectPool.instance.transform;
        Figure.transform.position = new Vector3(0,Config3D.CoPyFigureY, 0);
        Figure.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Re-enters start-point placement with a new set-point tip that stays hidden until the next
    /// mouse release.
    /// </summary>
    public void ResetCopyModeState()
    {
        OnInitDrawPoint = true;
        _onInitViewPos = true;
        CreateDrawPointTip();
        SetDrawPointTipActive(false);
    }
    /// <summary>
    /// Order matters here: the reset comes first, then mirroring, size and rotation each build on
    /// the previous scale.
    /// </summary>
    public void OpenCopyMode(TextureInfo info)
    {
        
        surePonitPos = false;
        IsNoShowStaticPonit = true;
        ResetFigureState();
        FigureTexture = info.texture;
        IsOpenCopyMode = true;
        OnInitDrawPoint = true;
        _onInitViewPos = true;
        // mirroState lands on z when info.isRotate is set and on x otherwise. From the default,
        // rotated gives (0.9, 0.9, mirroState) and unrotated gives (mirroState, 1, 0.9).
        if(info.isRotate)
        {
            Figure.transform.Find("figurePlane").localScale = new Vector3(Figure.transform.Find("figurePlane").localScale.x, Figure.transform.Find("figurePlane").localScale.z, info.mirroState);
        }
        else
        {
            Figure.transform.Find("figurePlane").localScale = new Vector3(info.mirroState, Figure.transform.Find("figurePlane").localScale.y, Figure.transform.Find("figurePlane").localScale.z);
        }
        // Size divides by 1000. For example, with mirroState -1 and size (2000, 1000) unrotated, x
        // = -1*2000/1000 = -2 and z = 0.9*1000/1000 = 0.9; a negative scale mirrors the image.
        Figure.transform.Find ("figurePlane").localScale = new Vector3(Figure.transform.Find ("figurePlane").localScale.x * (info.size.x) / 1000, 1, Figure.transform.Find ("figurePlane").localScale.z * (info.size.y) / 1000);
        // The Y angle is 180 minus info.rotate; for example, rotate 90 gives 90.
        Figure.transform.Find ("figurePlane").rotation = Quaternion.Euler(Figure.transform.Find("figurePlane").rotation.x,-info.rotate+180, Figure.transform.Find("figurePlane").rotation.z);
        Figure.transform.Find ("figurePlane").GetComponent<MeshRenderer>().material.mainTexture = FigureTexture;
        _textureSwitch.gameObject.SetActive(true);
        IsShowFigure(true);
        _textureSwitch.isOn = true;
        CreateDrawPointTip();
        SetDrawPointTipActive(false);
        // Wider images zoom the 2D camera out in proportion; size.x 980 gives tempScale 2 and
        // orthographic size 10.
        if(info.size.x>490)
        {
            var tempScale = info.size.x/490;
            var camera = Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>();
            camera.LerpOrthographicSize(5*tempScale);
        }
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ResetPositionOnCopy();
        // CloseCopyMode removes this subscription.
        EventDispatcher.AddListener<ViewMode>("SwitchViewMode",HideFigureModeNotOnDraw);
        OnShowFigure = Figure.transform.Find ("figurePlane").gameObject.activeSelf;

    }

    /// <summary>
    /// Reads FigureTexture, which GetTextureByPath assigns before calling. It neither sets
    /// OnInitDrawPoint nor creates a set-point tip, so a restored image skips start-point
    /// placement.
    /// </summary>
    public void OpenCopyModeWithData(Texture2D tex)
    {
        surePonitPos = false;
        ResetFigureState();
        IsOpenCopyMode = true;
        Figure.transform.Find ("figurePlane").transform.GetComponent<MeshRenderer>().material.mainTexture = FigureTexture;
        _textureSwitch.gameObject.SetActive(true);
        IsShowFigure(true);
        _textureSwitch.isOn = true;
        SetCopyTipActive (false);
        
        StaicPointOncopy.instance.Show(false);
        EventDispatcher.AddListener<ViewMode>("SwitchViewMode",HideFigureModeNotOnDraw);
        OnShowFigure = Figure.transform.Find("figurePlane").gameObject.activeSelf;
    }

    /// <summary>
    /// Also called from InitObj. Besides the held tips, it removes any "Dynamic/DrawTip(Clone)"
    /// found by path under WorldUIRoot, even if _drawTipUi does not reference it.
    /// </summary>
    public void CloseCopyMode()
    {
        surePonitPos = false;
        IsOpenCopyMode = false;
        _onInitViewPos = false;
        OnInitDrawPoint = false;
        IsShowFigure(false);
        _textureSwitch.gameObject.SetActive(false);
        SetDrawPointTipActive(false);
        SetCopyTipActive(false);
        if (_setDrawTip !=null)
        {
            Destroy(_setDrawTip.gameObject);
        }
        if(_drawTipUi!=null)
        {
            Destroy(_drawTipUi.gameObject);
        }
        if (UIManager.Instance.WorldUIRoot!=null)
        {
            var tempDrawTip = UIManager.Instance.WorldUIRoot.transform.Find("Dynamic/DrawTip(Clone)");
            if(tempDrawTip != null)
            {
                Destroy(tempDrawTip.gameObject);
            }
        }
        ResetFigureState();
        Figure.transform.Find ("figurePlane").gameObject.SetActive (false);
        // Matches the AddListener calls in OpenCopyMode and OpenCopyModeWithData.
        EventDispatcher.RemoveListener<ViewMode>("SwitchViewMode", HideFigureModeNotOnDraw);
        OnShowFigure = Figure.transform.Find("figurePlane").gameObject.activeSelf;
    }


    /// <summary>
    /// Restores the scale saved by SetFigureScale, undoing FreshFigure's multiplication.
    /// </summary>
    public void FreshLastScale()
    {
        Figure.transform.Find ("figurePlane").localScale = new Vector3(_lastScaleX,1,_lastScaleZ);
        _lastScaleX = Figure.transform.Find ("figurePlane").transform.localScale.x;
        _lastScaleZ = Figure.transform.Find ("figurePlane").transform.localScale.z;
    }

    public void SwichRuler(bool tbool)
    {

    }

    public void ResetScale()
    {
        FreshLastScale ();
        SwichRuler (true);
        RulerManager.Instance.IsShowAlignLine (true);
    }

    /// <summary>
    /// tpos is in WorldUIRoot local coordinates, as computed in Update; a hidden tip is shown
    /// first.
    /// </summary>
    public void UpdateSetDrawPointTipPos(Vector2 tpos)
    {
        if(_setDrawTip == null)
        {
            return;
        }
        if(!_setDrawTip.activeSelf)
        {
            _setDrawTip.gameObject.SetActive(true);
        }
        _setDrawTip.GetComponent<RectTransform>().localPosition = tpos;
    }

    public void DestroySetTip()
    {
        if(_setDrawTip!=null)
        {
            Destroy(_setDrawTip);
        }
    }
    public void SetDrawPointTipActive(bool tbool)
    {
        if (_setDrawTip != null)
            _setDrawTip.SetActive(tbool);
    }
    /// <summary>
    /// Only false acts: it destroys the copy tip, and true never brings it back, so a new tip needs
    /// CreateCopyModeTip. _onInitViewPos is cleared either way.
    /// </summary>
    public void SetCopyTipActive(bool tbool)
    {
        if (_copyTip != null)
        {
            if (!tbool)
            {
                Destroy(_copyTip);
            }
        }
        _onInitViewPos = false;
    }

    public void DestroyDrawTip()
    {
        if(_drawTipUi != null)
        {
            _drawTipUi.GetComponent<DrawTipUI>().Destroy();
        }
    }

    /// <summary>
    /// Looks up the tip by path each time so _drawTipUi follows the instance that currently exists.
    /// </summary>
    public void DisappearDrawTip()
    {
        if (UIManager.Instance.WorldUIRoot != null)
        {
            var tempDrawTipNode = UIManager.Instance.WorldUIRoot.transform.Find("Dynamic/DrawTip(Clone)");
            if (tempDrawTipNode != null)
                _drawTipUi = tempDrawTipNode.gameObject;

            if (_drawTipUi != null)
                _drawTipUi.SetActive(false);
        }
    }

    public void AppearDrawTip()
    {
        if (UIManager.Instance.WorldUIRoot != null)
        {
            var tempDrawTipNode = UIManager.Instance.WorldUIRoot.transform.Find("Dynamic/DrawTip(Clone)");
            if (tempDrawTipNode != null)
                _drawTipUi = tempDrawTipNode.gameObject;

            if (_drawTipUi != null)
                _drawTipUi.SetActive(true);
        }

    }

    /// <summary>
    /// The copy tip, if any, follows the point offset by 0.5 on x and 0.7 on z.
    /// </summary>
    public void UpdateDrawPos(Vector3 pos)
    {
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center = pos;

        if (_copyTip == null)
            return;

        pos = new Vector3(pos.x + 0.5f, pos.y, pos.z + 0.7f);
        _copyTip.transform.position = pos;
    }

    /// <summary>
    /// Anchored at (50, -270) under WorldUIRoot's first child; a prefab without a RectTransform
    /// root stays unparented.
    /// </summary>
    public void CreateCopyModeTip()
    {
        _copyTip = Resources.Load<GameObject>("prefab/CopyModeTip");
        _copyTip = Instantiate(_copyTip);
        RectTransform rest = _copyTip.transform as RectTransform;

        if (rest == null)
            return;

        rest.SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
        rest.anchoredPosition = new Vector2(50, -270);
    }

    /// <summary>
    /// Each call instantiates a new tip and overwrites _setDrawTip; its StartDraw button confirms
    /// the point through MakeSureDrawPos.
    /// </summary>
    void CreateDrawPointTip()
    {
        _setDrawTip = Resources.Load<GameObject>("prefab/SetDrawPointTip");
        _setDrawTip = Instantiate(_setDrawTip);
        RectTransform rest = _setDrawTip.transform as RectTransform;

        if (rest == null)
            return;

        rest.transform.Find("StartDraw").GetComponent<Button>().onClick.AddListener(MakeSureDrawPos);
        rest.SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
    }

    /// <summary>
    /// Placed at the set-point tip's local position so the drawing tip appears where the confirm
    /// tip was.
    /// </summary>
    void CreateDrawtip()
    {
        _drawTipUi = Resources.Load<GameObject>("prefab/DrawTip");
        _drawTipUi = Instantiate(_drawTipUi);
        RectTransform rest = _drawTipUi.transform as RectTransform;
        if (rest == null)
            return;

        rest.SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
        rest.localPosition = _setDrawTip.GetComponent<RectTransform>().localPosition;

    }

    /// <summary>
    /// Anchored at (22, 360) under WorldUIRoot's first child; HideFigureModeNotOnDraw shows it only
    /// in Draw view.
    /// </summary>
    public void CreatePeakTip()
    {
        _peakTip = Resources.Load<GameObject>("prefab/PeakTip");
        _peakTip = Instantiate(_peakTip);
        RectTransform rest = _peakTip.transform as RectTransform;

        if (rest == null)
            return;

        rest.SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
        rest.anchoredPosition=new Vector2(22, 360);
    }

    /// <summary>
    /// figureData is JSON. The method stops when there is neither a remote path nor a local cached
    /// file. When the cached file exists it is used instead of the remote path.
    /// </summary>
    public void FreshFigureWithData(houseInfoClass houseData, ViewMode mMode)
    {
        CopyFiureInfo copyFigureData = new CopyFiureInfo();
        copyFigureData = JsonUtility.FromJson<CopyFiureInfo>(houseData.figureData);

        if (copyFigureData == null)
            return;

        string _figurePath = HouseSnapshoot.GetLocalThumnitPath(copyFigureData.localFigurePath);

        if (string.IsNullOrEmpty(copyFigureData.figurePath) && File.Exists(_figurePath) == false)
            return;

        StartCoroutine(GetTextureByPath(copyFigureData, mMode, File.Exists(_figurePath)));
    }

    /// <summary>
    /// Shows the Loading page only for remote loads. On success it restores scale from the "x+z"
    /// text and the Y rotation, then applies view-mode visibility. A remote image is saved to the
    /// local path so the next load reads the file.
    /// </summary>
    public IEnumerator GetTextureByPath(CopyFiureInfo copyFigureData, ViewMode mMode, bool isLocal)
    {
        if (!isLocal)
            UIControl.UIPage.ShowPage<Loading>();

        string _figurePath = HouseSnapshoot.GetLocalThumnitPath(copyFigureData.localFigurePath);
        WWW www = isLocal ? new WWW("file://" + _figurePath) : new WWW(copyFigureData.figurePath);

        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            FigureTexture = www.texture;
            OpenCopyModeWithData(FigureTexture);
            string[] vs;
            // Expects exactly the GettextureScale format; a missing '+' throws
            // IndexOutOfRangeException on vs[1].
            vs = copyFigureData.figureScale.Split('+');
            float xscale = float.Parse(vs[0]);
            float zscale = float.Parse(vs[1]);
            Figure.transform.Find("figurePlane").localScale = new Vector3(xscale, 1, zscale);
            Figure.transform.Find("figurePlane").rotation = Quaternion.Euler(Figure.transform.Find("figurePlane").rotation.x, float.Parse(copyFigureData.figreRotation),
                Figure.transform.Find("figurePlane").rotation.z);

            if (Figure.transform.Find("figurePlane").gameObject.activeSelf == false)
                Figure.transform.Find("figurePlane").gameObject.SetActive(true);

            //不同状态下优化素材模型可见界面
            HideFigureModeNotOnDraw(mMode);

            if (!isLocal)
            {
                UIControl.UIPage.ClosePage<Loading>();
                PutObjectClass.PutLocalObject(FigureTexture.EncodeToPNG(), _figurePath);
            }
        }
        else
        {
            // The Loading page is closed on failure too, so a failed download does not leave it
            // open.
            if (!isLocal)
                UIControl.UIPage.ClosePage<Loading>();
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// Handler for HIDEDRAWBUTTON; it affects the toggle only while copy mode is open in Draw view.
    /// </summary>
    void SetTextureSwitch(bool tbool)
    {
        if (IsOpenCopyMode && Global3D.mode == ViewMode.Draw)
            _textureSwitch.gameObject.SetActive(tbool);
    }

    /// <summary>
    /// The default None counts as not Draw, so a call without arguments hides the toggle, plane and
    /// tips.
    /// </summary>
    public void HideFigureModeNotOnDraw(ViewMode mode = ViewMode.None)
    {
        if (!IsOpenCopyMode)
            return;

        bool isDraw = mode == ViewMode.Draw;
        bool isUsefulFigure = isDraw && _isShowFigure;

        _textureSwitch.gameObject.SetActive(isDraw);
        IsShowFigure(isUsefulFigure);

        // Outside Draw this destroys the copy tip; returning to Draw does not recreate it.
        SetCopyTipActive(isDraw);

        // Skipped while the start point is still being placed, because Update positions and shows
        // that tip itself.
        if (_setDrawTip != null && !OnInitDrawPoint)
        {
            SetDrawPointTipActive(isDraw);
        }

        if (_peakTip != null)
        {
            _peakTip.gameObject.SetActive(isDraw);
        }

        if (Figure != null)
            Figure.transform.Find("figurePlane").gameObject.SetActive(isUsefulFigure);
    }

    /// <summary>
    /// Writes PNG bytes to persistentDataPath/ZhouseData/&lt;houseId&gt;.png; File.WriteAllBytes
    /// throws DirectoryNotFoundException if that folder is missing.
    /// </summary>
    public string SaveLocalTexture(Texture2D tex, string houseId)
    {
        byte[] bytes = tex.EncodeToPNG();
        string path = Application.persistentDataPath + "/ZhouseData/" + houseId + ".png";
        File.WriteAllBytes(path, bytes);
        return path;
    }


    /// <summary>
    /// Removes the set-point tip when copy mode is open.
    /// </summary>
    public void LoadoldData()
    {
        if (!IsOpenCopyMode)
            return;

        if (_setDrawTip!=null)
        {
            Destroy(_setDrawTip.gameObject);
        }

    }
}
