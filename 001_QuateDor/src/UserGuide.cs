/*
 * Drives a step-by-step tutorial overlay in which each child of BgObj named "0", "1", … is one
 * step, shown one at a time as StepIndex advances. NextStep hides the current child, shows the
 * next one and calls OnCurrStep, which places the highlight holes (Mask1, Mask2), sizes the dotted
 * outlines and plays that step's animations. For steps listed in DrawPointPos, DrawAllow,
 * GetEndPos and GetEndPosOnEndDraw hold the user's drawing to a stored ground segment, and
 * GetWallMask projects that segment into overlay space. Start must run before any step is shown,
 * because GetWallMask needs the canvas and cameras that Start fetches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

public class UserGuide : MonoBehaviour {
    public static UserGuide Instance;
    public Transform BgObj;

    /// <summary>
    /// Index of the step child currently shown; NextStep advances it, and Open and Skip reset it to
    /// 0.
    /// </summary>
    public int StepIndex { get;  set; }
    public bool GuidFinish { get;  set; }
    /// <summary>
    /// Keyed by step index; each value holds a segment's start and end as x,z ground coordinates
    /// and is parsed with the invariant culture. Every entry added in Awake is either vertical
    /// (same x) or horizontal (same y), which GetEndPos and GetWallMask rely on.
    /// </summary>
    public Dictionary<int, string> DrawPointPos=new Dictionary<int, string>();
    

    public UserGuide()
    {
        StepIndex = 0; 
        GuidFinish = false;
    
    }
    /// <summary>
    /// The child is looked up by name on first access and cached in _iPhoneXBg1.
    /// </summary>
    public RectTransform PhoneXBg1
    {
        get
        {
            if (_iPhoneXBg1 == null)
            {
                var obj = transform.Find("iPhoneXBg1");
                _iPhoneXBg1 = obj.transform as RectTransform;
            }
            return _iPhoneXBg1;
        }
    }

    public RectTransform PhoneXBg2
    {
        get
        {
            if (_iPhoneXBg2 == null)
            {
                var obj = transform.Find("iPhoneXBg2");
                _iPhoneXBg2 = obj.transform as RectTransform;
            }
            return _iPhoneXBg2;
        }
    }

    public RectTransform Xuxian { get; set; }

    MaskGuid _maskImage;

    RectTransform _target1;

    RectTransform _target2;

    /// <summary>
    /// Number of step children under BgObj; reaching this count ends the guide.
    /// </summary>
    private int _totleStep;

    public Canvas WorldCanv { get; set; }

    Canvas screeCanv;

    Camera camera2D;
    /// <summary>
    /// Set from CMgr.Camera2D in Start and used to project world points in SetDrawPointPos3D.
    /// </summary>
    Camera camera3D;


    /// <summary>
    /// Scratch values for GetWallMask (center x, center y, width, height); they keep their last
    /// values between calls.
    /// </summary>
    float _maskx;

    float _masky;

    float _maskz;

    float _maskw;

    public void Awake()
    {
        Instance = this;
        // Counted here because AddAllEvent, RemoveAllEvent and NextStep all address step children
        // by index up to this count.
        _totleStep = BgObj.childCount;
        _maskImage = BgObj.GetComponent<MaskGuid>();
        
        // Steps 2, 4, 5 and 6 trace four walls from (0,-3.5) around to (0.1,-3.5). Steps 14–17
        // trace a second chain that starts at (0,0.4) and ends at (2.3,0.4).
        DrawPointPos.Add(2, "0,-3.5,0,0.4");
        DrawPointPos.Add(4, "0,0.4,2.2,0.4");
        DrawPointPos.Add(5, "2.2,0.4,2.2,-3.5");
        DrawPointPos.Add(6, "2.2,-3.5,0.1,-3.5");

        DrawPointPos.Add(14, "0,0.4,-2.1,0.4");
        DrawPointPos.Add(15, "-2.1,0.4,-2.1,2.13");
        DrawPointPos.Add(16, "-2.1,2.13,2.3,2.13");
        DrawPointPos.Add(17, "2.3,2.13,2.3,0.4");
    }

    public void Start()
    {
        // Other code can advance the guide by dispatching "UserGuideNextStep".
        EventDispatcher.AddListener("UserGuideNextStep", NextStep);
        WorldCanv = UIManager.Instance.WorldUIRoot.GetComponent<Canvas>();
        screeCanv = UIManager.Instance.ScreenUIRoot.GetComponent<Canvas>();
        camera2D = UIManager.Instance.UICamera;
       // Both cameras must be set before GetWallMask or Set3DMaskPos runs.
       camera3D = HouseDriver.Instance.CMgr.Camera2D;
        if (IsActive())
        {
            // If the overlay is already active at start, its sibling MessageBox is hidden.
            transform.parent.Find("MessageBox").gameObject.SetActive(false);
        }
    }

    public bool DrawAllow()
    {
        // Outside the guide, drawing is unrestricted.
        if (!IsActive())
        {
            return true;
        }
        var vec = HouseDriver.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        // The pointer's world x,z become the x,y of a plane vector (z 0), matching how the segment
        // points are built below.
        vec = new Vector2(vec.x, vec.z);
        if (DrawPointPos.ContainsKey(StepIndex))
        {
            var str = DrawPointPos[StepIndex];
            var list = str.Split(',');
            Vector3 oripos = new Vector3(float.Parse(list[0], CultureInfo.InvariantCulture), float.Parse(list[1], CultureInfo.InvariantCulture));
            Vector3 drawpos = new Vector3(float.Parse(list[2], CultureInfo.InvariantCulture), float.Parse(list[3], CultureInfo.InvariantCulture));
            var dirsee = (vec - oripos).normalized;
            var dirpost = (drawpos - oripos).normalized;
            // Drawing is allowed when the direction from the segment start to the pointer is
            // within 15° of the segment direction. Step 4 runs (0,0.4)→(2.2,0.4): a pointer at
            // (1,0.6) gives about 11° and passes, while (1,0.8) gives about 22° and fails.
            float angle = Vector3.Angle(dirpost, dirsee);
            if (angle < 15)
            {
                return true;
            }
        }

        // Steps 10 and 13 allow drawing anywhere. Other steps without a segment, and segment steps
        // that failed the angle test, return false.
        return (StepIndex == 10) || (StepIndex == 13);
    }

    private void AdjustUi(int index)
    {
        switch (index)
        {
            case 6:
                // Step 6's finger image is moved 40 units down.
                var rect = BgObj.Find(index + "/Imagefinger").GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 40);
                break;
        }
    }

    public Vector3 GetEndPos(Vector3 drawpos)
    {
        var endpos = drawpos;
        // Non-drawing steps leave the point unchanged.
        if (!DrawPointPos.ContainsKey(StepIndex))
        {
            return endpos;
        }
        var str = DrawPointPos[StepIndex];
        var list = str.Split(',');
        Vector2 oripos = new Vector2(float.Parse(list[0], CultureInfo.InvariantCulture), float.Parse(list[1], CultureInfo.InvariantCulture));
        Vector2 drawpos1 = new Vector2(float.Parse(list[2], CultureInfo.InvariantCulture), float.Parse(list[3], CultureInfo.InvariantCulture));
        Vector2 retpos3d;
        retpos3d = new Vector2();
        // For a vertical segment, x is kept as drawn and z is clamped between the two ends; for a
        // horizontal one, z is kept and x is clamped. On step 2, (0,-3.5)→(0,0.4), the point
        // (0.05,0,1.2) becomes (0.05,0,0.4); the result's y is always 0.
        if (Mathf.Abs(oripos.x - drawpos1.x) < 0.00001f)
        {
            retpos3d = drawpos1.y > oripos.y ? new Vector2(endpos.x, Mathf.Clamp(endpos.z, oripos.y, drawpos1.y)) : new Vector2(endpos.x, Mathf.Clamp(endpos.z, drawpos1.y, oripos.y));

        }
        else if (Mathf.Abs(oripos.y - drawpos1.y) < 0.00001f)
        {
            retpos3d = drawpos1.x > oripos.x ? new Vector2(Mathf.Clamp(endpos.x, oripos.x, drawpos1.x), endpos.z) : new Vector2(Mathf.Clamp(endpos.x, drawpos1.x, oripos.x), endpos.z);
        }
        return new Vector3(retpos3d.x, 0, retpos3d.y);
    }

    public Vector3 GetEndPosOnEndDraw(Vector3 endpos)
    {
        var endpos1 = endpos;

        if (!DrawPointPos.ContainsKey(StepIndex))
        {
            return endpos1;
        }

        var str = DrawPointPos[StepIndex];
        var list = str.Split(',');
        // On a segment step, the end point snaps exactly to the segment's end, wherever the user
        // let go.
        Vector2 drawpos = new Vector2(float.Parse(list[2], CultureInfo.InvariantCulture), float.Parse(list[3], CultureInfo.InvariantCulture));

        return new Vector3(drawpos.x, 0, drawpos.y);
    }
    private void AddAllEvent()
    {
        // Wires each step's buttons, found by path; any button a step lacks is skipped.
        for (int i = 0; i < _totleStep; i++)
        {
            ///隐藏
            var hidebut = BgObj.transform.Find(i + "/NoShow");
            if (hidebut != null)
            {
                hidebut.GetComponent<Button>().onClick.AddListener(Close);
            }
            ///继续
            var goonbut = BgObj.transform.Find(i + "/GoonBut");
            if (goonbut != null)
            {
                goonbut.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // StepIndex is read at click time, so settings are hidden only when continue
                    // is pressed on step 19.
                    if (StepIndex == 19)
                    {
                        ViewModeUI.Instance.ShowSettings(false);
                    }
                    
                    NextStep();
                });
            }
            ///跳过
            var skipbutton = BgObj.transform.Find(i + "/SkipBut");
            if (skipbutton != null)
            {
                skipbutton.GetComponent<Button>().onClick.AddListener(Skip);
            }

            ////首次引导弹框
            var first = BgObj.transform.Find(i + "/NoShowFirst");
            if (first != null)
            {
                // Shows FirstStepPage and hides BgObj, which also makes IsActive false while that
                // page is up.
                first.GetComponent<Button>().onClick.AddListener(() =>
                {
                    transform.Find("FirstStepPage").gameObject.SetActive(true);
                    BgObj.gameObject.SetActive(false);
                });
            }

        }
        var firstok = transform.Find("FirstStepPage/PageBg/OK");
        if (firstok != null)
        {
            // OK on the first-step page closes the guide, recording status 0, and then hides the
            // page.
            firstok.GetComponent<Button>().onClick.AddListener(() =>
            {
                Close();
                transform.Find("FirstStepPage").gameObject.SetActive(false);
            });
        }
        

    }
    /// <summary>
    /// Mirrors AddAllEvent on the same buttons. Close and Skip call it so that the listeners added
    /// by Open do not stack up on the next Open.
    /// </summary>
    private void RemoveAllEvent()
    {
        for (int i = 0; i < _totleStep; i++)
        {
            var hidebut = BgObj.transform.Find(i + "/NoShow");
            if (hidebut != null)
            {
                hidebut.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            var goonbut = BgObj.transform.Find(i + "/GoonBut");
            if (goonbut != null)
            {
                goonbut.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            var skipbutton = BgObj.transform.Find(i + "/SkipBut");
            if (skipbutton != null)
            {
                skipbutton.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            var first = BgObj.transform.Find(i + "/NoShowFirst");
            if (first != null)
            {
                first.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
        var firstok = transform.Find("FirstStepPage/PageBg/OK");
        if (firstok != null)
        {
            firstok.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
    public void NextStep()
    {
        // Ignored once the guide is finished or while the overlay is hidden.
        if (GuidFinish || !IsActive())
            return;


        // Started with the step being left, before the increment, so the coroutine applies that
        // step's wall length at end of frame.
        StartCoroutine(SetWallStep(StepIndex));


        StepIndex++;
        // Hides the old step, then shows the new one if a child with that name exists.
        BgObj.transform.Find(StepIndex - 1 + "").gameObject.SetActive(false);
        var nextStep = BgObj.transform.Find(StepIndex + "");
        if (nextStep != null)
        {
            nextStep.gameObject.SetActive(true);
        }
        // Past the last child, the guide completes and closes before OnCurrStep, which needs the
        // Mask1 and Mask2 children of an existing step.
        if (StepIndex >= _totleStep)
        {
            GuidFinish = true;
            Close();
            return;
        }
        OnCurrStep(StepIndex);
    }

    private void OnCurrStep(int tIndex)
    {

        // Every step that is shown must have Mask1 and Mask2 children.
        _target1 = BgObj.transform.Find(tIndex + "/Mask1").GetComponent<RectTransform>();
        _target2 = BgObj.transform.Find(tIndex + "/Mask2").GetComponent<RectTransform>();
        // Order matters: the mask rects are positioned first, Setdottedline then sizes outlines
        // from them, and GetUiMask then overrides step 7's Mask1.
        Set3DMaskPos(tIndex, _target1, _target2);
        SetWallMask(tIndex, _target1);
        Setdottedline(tIndex, _target1, _target2);
        GetUiMask(tIndex);
        AdjustUi(tIndex);
        SpecailDeal(tIndex);
        SetAnimOnDraw(tIndex);
        var tFrom = transform.root.Find("ScreenUIRoot").GetComponent<RectTransform>();
        var tTarget = BgObj.GetComponent<RectTransform>();
        // With Init.IsRunInIpad the overlay uses a fixed 1536×2048 size. Otherwise it takes
        // ScreenUIRoot's size, 88 shorter when HouseDrawingModel.IsiPhoneX is set, and only
        // drawing steps have their step child resized to the full root size.
        if (Init.IsRunInIpad)
        {
            var b = BgObj.transform.Find(tIndex + "").GetComponent<RectTransform>();
            b.sizeDelta = tFrom.sizeDelta;
            _maskImage.SetScreenSize(new Vector2(1536,2048));
            tTarget.sizeDelta = new Vector2(1536,2048);

        }
        else
        {
            var size = tFrom.sizeDelta;
            if (DrawPointPos.ContainsKey(tIndex))
            {
                var b = BgObj.transform.Find(tIndex + "").GetComponent<RectTransform>();
                b.sizeDelta = tFrom.sizeDelta;
            }
         
            if (HouseDrawingModel.IsiPhoneX)
            {
                size = new Vector2(tFrom.sizeDelta.x, tFrom.sizeDelta.y - 88);
            }
            _maskImage.SetScreenSize(size);
            tTarget.sizeDelta = size;

        }
        // The mask is applied last so it uses the final target rects; the overlay colour is a
        // translucent black.
        _maskImage.SetMask(_target1, _target2);
        _maskImage.material.color = new Color(0, 0, 0, .772549f);

    }

    void SetAnimOnDraw(int step)
    {
        // Drawing steps start their finger animation first, and then every Animation under the
        // step child is played.
        if (DrawPointPos.ContainsKey(step))
        {
            var anim = BgObj.transform.Find(step+"/Imagefinger").GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }
        }
        var animOnStep = BgObj.transform.Find(step + "").GetComponentsInChildren<Animation>();
        if (animOnStep!=null)
        {
            foreach (var anim in animOnStep)
            {
                if (anim!=null)
                {
                    anim.Play();
                }
            }
        }
    }

    private void SpecailDeal(int step)
    {
        // Entering step 9 dispatches "DragEndToEdit" with true.
        if (step == 9)
        {
            EventDispatcher.Trigger("DragEndToEdit", true);
        }
    }

    private void Set3DMaskPos(int index, RectTransform target1, RectTransform target2)
    {
        var bottomCanv = BgObj.GetComponent<RectTransform>();
        // Steps 10 and 12 place a 150-square Mask2 on ground point (1,0,0.5) projected into the
        // overlay, raised 40 units. With Init.IsRunInIpad, a fixed 200-square hole at (207,150) is
        // used instead.
        if (index == 10 || index == 12)
        {
            var drawPos = new Vector2(1f, .5f);
            Vector2 posOner = SetDrawPointPos3D(drawPos, camera3D, camera2D, bottomCanv);
            var aa = RectTransformUtility.PixelAdjustPoint(posOner, bottomCanv, screeCanv);
            if (Init.IsRunInIpad)
            {
                target2.sizeDelta = new Vector2(200, 200);
                target2.anchoredPosition = new Vector2(207, 150);
            }
            else
            {
                target2.sizeDelta = new Vector2(150, 150);
                target2.anchoredPosition = new Vector2(aa.x, aa.y + 40);
            }

        }
        // Step 13 puts a 100-square Mask2 over ground point (0,0,0.5).
        if (index == 13)
        {
            var drawPos = new Vector2(0f, .5f);
            target2.sizeDelta = new Vector2(100, 100);
            Vector2 posOner = SetDrawPointPos3D(drawPos, camera3D, camera2D, bottomCanv);
            target2.anchoredPosition = RectTransformUtility.PixelAdjustPoint(posOner, bottomCanv, screeCanv);
        }
        // Step 3 uses a fixed 150-square Mask1 whose position depends on Init.IsRunInIpad.
        if (index == 3)
        {
            if (Init.IsRunInIpad)
            {
                target1.sizeDelta = new Vector2(150, 150);
                target1.anchoredPosition = new Vector2(200, -330);
            }
            else
            {
                target1.sizeDelta = new Vector2(150, 150);
                target1.anchoredPosition = new Vector2(133, -205);
            }

        }
    }

    private void SetWallMask(int tIndex, RectTransform target)
    {
        if (DrawPointPos.ContainsKey(tIndex))
        {

            // GetWallMask returns center x, center y, width and height, in that order.
            target.sizeDelta = new Vector2(GetWallMask(tIndex)[2], GetWallMask(tIndex)[3]);
            target.localPosition = new Vector2(GetWallMask(tIndex)[0], GetWallMask(tIndex)[1]);
        }
    }

    private IEnumerator SetWallStep(int tStep)
    {
        // Waits until end of frame before updating the wall length display.
        yield return new WaitForEndOfFrame();
        // Sets a fixed length string for each listed step that was just completed; any other step
        // changes nothing.
        switch (tStep)
        {
            case 2:
            case 5:
                UIManager.Instance.DrawUI.SetWallLenth((3800).ToString(),false);
                break;
            case 4:
            case 6:
                UIManager.Instance.DrawUI.SetWallLenth((2100).ToString(),false);
                break;
            case 14:
                UIManager.Instance.DrawUI.SetWallLenth((2000).ToString(), false);
                break;
            case 15:
            case 17:
                UIManager.Instance.DrawUI.SetWallLenth((1530).ToString(), false);
                break;
            case 16:
                UIManager.Instance.DrawUI.SetWallLenth((4300).ToString(), false);
                break;
        }
        if (tStep == 2)
        {
            // After step 2, the draw point controller's left icon is opened.
            HouseDriver.Instance.HMgr.GetDrawPointController().OpenLeftIcon();
        }
    }

    public void Setdottedline(int tIndex, RectTransform target1, RectTransform target2)
    {
        if (DrawPointPos.ContainsKey(tIndex))
        {
            // The dotted outline is centered on the wall mask and is 20 units larger on both axes.
            Xuxian = BgObj.transform.Find(tIndex + "/Imagex").GetComponent<RectTransform>();
            Xuxian.localPosition = new Vector2(GetWallMask(tIndex)[0], GetWallMask(tIndex)[1]);
            Xuxian.sizeDelta = new Vector2(GetWallMask(tIndex)[2] + 20, GetWallMask(tIndex)[3] + 20);
        }
        if (tIndex == 7)
        {
            // Step 7's outline takes its x and width from segment 4 and its y and height from
            // segment 2, shrunk by 80 and 70.
            Xuxian = BgObj.transform.Find(tIndex + "/Imagex").GetComponent<RectTransform>();
            Xuxian.localPosition = new Vector2(GetWallMask(4)[0], GetWallMask(2)[1]);
            Xuxian.sizeDelta = new Vector2(GetWallMask(4)[2] - 80, GetWallMask(2)[3] - 70);
        }
        else
        {

            // Every step except 7, drawing steps included, sizes each target's Image child 20
            // units larger than the target.
            var img1 = target1.transform.Find("Image");
            if (img1 != null)
            {


                img1.GetComponent<RectTransform>().sizeDelta = (target1.sizeDelta + new Vector2(20, 20));
            }
            var img2 = target2.transform.Find("Image");
            if (img2 != null)
            {
                img2.GetComponent<RectTransform>().sizeDelta = (target2.sizeDelta + new Vector2(20, 20));
            }
        }

    }

    private void GetUiMask(int index)
    {

        switch (index)
        {
            case 7:
                var target1 = BgObj.transform.Find(index + "/Mask1").GetComponent<RectTransform>();
                // Uses the same combined rect as step 7's outline but 40 units smaller on each
                // axis (−120/−110 against −80/−70), so the outline frames the hole.
                target1.localPosition = new Vector2(GetWallMask(4)[0], GetWallMask(2)[1]);
                target1.sizeDelta = new Vector2(GetWallMask(4)[2] - 120, GetWallMask(2)[3] - 110);
                break;
        }
    }

    private RectTransform _iPhoneXBg1;
    private RectTransform _iPhoneXBg2;

    public void Open()
    {
        Camera2DCtrl cameracashe = HouseDriver.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>();
        // The zoom is set before OnCurrStep(0), which projects world points through this same
        // camera.
        cameracashe.SetOrthographicSize(5);
        StepIndex = 0;
        GuidFinish = false;
        BgObj.gameObject.SetActive(true);
        // Records status 1 through ZHousePlayfabsDataClass; Close records 0.
        ZHousePlayfabsDataClass.SetUserGuidStaus(1);
        // Hides every step, then shows only "0".
        foreach (Transform child in BgObj)
        {
            child.gameObject.SetActive(false);
        }
        BgObj.transform.Find("0").gameObject.SetActive(true);
        OnCurrStep(0);
        AddAllEvent();
        // The extra background pieces are shown when IsiPhoneX is set. Otherwise they are hidden,
        // unless Init.IsRunInIpad is set, in which case they are left as they are.
        if (HouseDrawingModel.IsiPhoneX)
        {
            PhoneXBg1.gameObject.SetActive(true);
            PhoneXBg2.gameObject.SetActive(true);
        }
        else
        {
            if (!Init.IsRunInIpad)
            {
                PhoneXBg1.gameObject.SetActive(false);
                PhoneXBg2.gameObject.SetActive(false);
            }

        }
    }

    public void Close()
    {
        // StepIndex is left as it is; only the overlay, the status and the listeners change.
        BgObj.gameObject.SetActive(false);
        ZHousePlayfabsDataClass.SetUserGuidStaus(0);
        RemoveAllEvent();

        if (HouseDrawingModel.IsiPhoneX)
        {
            PhoneXBg1.gameObject.SetActive(false);
            PhoneXBg2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 跳过
    /// </summary>
    public void Skip()
    {
        // Unlike Close, Skip resets StepIndex and writes no status.
        StepIndex = 0;
        
        BgObj.gameObject.SetActive(false);
        RemoveAllEvent();

        if (HouseDrawingModel.IsiPhoneX)
        {
            PhoneXBg1.gameObject.SetActive(false);
            PhoneXBg2.gameObject.SetActive(false);
        }
    }

    public int GetCurrStep()
    {
        return StepIndex;
    }

    public bool IsActive()
    {
        // BgObj's activeSelf is the gate checked by NextStep, DrawAllow, GuideSecondRoom and
        // BoundAlignAvailable.
        return BgObj.gameObject.activeSelf;
    }
    public void IsOpen()
    {
        // Opens the guide when GetUserGuidOver returns false, and closes it otherwise.
        var status = ZHousePlayfabsDataClass.GetUserGuidOver();
        if (!status)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    public Vector2 SetDrawPointPos3D(Vector3 target,Camera camera3D,Camera camera2D,RectTransform screenUiRoot)
    {
        // Swaps y and z, so a plane point (a,b) passed as a Vector2 becomes ground point (a,0,b).
        Vector3 targtPos = new Vector3(target.x, target.z, target.y);

        Vector2 pos = RectTransformUtility.WorldToScreenPoint(camera3D, targtPos);
        Vector2 vec;
        // Falls back to the raw screen point when it cannot be mapped into the rect.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(screenUiRoot, pos, camera2D, out vec))
            return pos;

        return vec;
    }


    public float[] GetWallMask(int index)
    {
        // A step not in DrawPointPos throws KeyNotFoundException here.
        var str = DrawPointPos[index];
        var list = str.Split(',');
        Vector2 oripos = new Vector2(float.Parse(list[0], CultureInfo.InvariantCulture), float.Parse(list[1], CultureInfo.InvariantCulture));
        Vector2 drawpos = new Vector2(float.Parse(list[2], CultureInfo.InvariantCulture), float.Parse(list[3], CultureInfo.InvariantCulture));
        // Segment ends are projected into the local space of Menu/UserGuid/Bg.
        var canvs = screeCanv.transform.Find("Menu/UserGuid/Bg").GetComponent<RectTransform>();
        var postarget = SetDrawPointPos3D(oripos, camera3D, camera2D, canvs);
        var endpostarget = SetDrawPointPos3D(drawpos, camera3D, camera2D, canvs);

        // For a vertical segment, width is a fixed thickness (85, or 120 with Init.IsRunInIpad)
        // and height is the projected length plus 80 (or 120). E.g. ends projected at y −300 and
        // 100 give center y −100 and height 480.
        if (Mathf.Abs(oripos.x - drawpos.x) < 0.00001f)
        {
            _maskx = postarget.x;
            _masky = (postarget.y + endpostarget.y) / 2;
            _maskz = Init.IsRunInIpad ? 120 : 85;
            if (drawpos.y > oripos.y)
            {
                _maskw = endpostarget.y - postarget.y + (Init.IsRunInIpad ? 120 : 80);
            }
            else
            {
                _maskw = postarget.y - endpostarget.y + (Init.IsRunInIpad ? 120 : 80);
            }

        }
        // For a horizontal segment the same rule applies with the axes swapped.
        if (Mathf.Abs(oripos.y - drawpos.y) < 0.00001f)
        {
            _maskx = (postarget.x + endpostarget.x) / 2;
            _masky = postarget.y;
            _maskw = Init.IsRunInIpad ? 120 : 85;
            if (drawpos.x > oripos.x)
            {
                _maskz = endpostarget.x - postarget.x + (Init.IsRunInIpad ? 120 : 80);
            }
            else
            {
                _maskz = postarget.x - endpostarget.x + (Init.IsRunInIpad ? 120 : 80);
            }

        }
        var res = RectTransformUtility.PixelAdjustPoint(new Vector2(_maskx, _masky), canvs, screeCanv);

        return new float[] { res.x, res.y, _maskz, _maskw };
    }

    public void GuideSecondRoom(DrawPointController ctrl)
    {
        if (!IsActive())
        {
            return;
        }
        var vec = new Vector3(0, 0, 0.4f);
        // The moved draw point counts only within 0.3 of (0,0,0.4). E.g. (0.1,0,0.5) is 0.14 away,
        // so it snaps and the step advances; anything farther is reset.
        if (Vector3.Distance(ctrl.DrawPoint.Center, vec) > 0.3f)
        {
            ctrl.ResetPosition();
            return;
        }
        ctrl.DrawPoint.Center = vec;
        Instance.NextStep();
    }

    public void BoundAlignAvailable(QuateDor.ZHouse.Models.BoundComponent bound)
    {
        if (!IsActive())
        {
            return;
        }
        var vec = new Vector3(1, 0, 0.6f);
        // The bound must lie within 0.1 of (1,0,0.6) as measured via IgnoreYVector3 and
        // DistanceToPoint. It is then placed at (1,0,0.4), the step advances and the component UI
        // is hidden.
        if (MathHelper.IgnoreYVector3(bound.Center).DistanceToPoint(vec) > .1f)
        {
            return;
        }
        bound.Center = new Vector3(1,0,0.4f);
        Instance.NextStep();
        UIManager.Instance.DrawUI.ShowComponentUI(false);
    }
}
