/*
 * Draws a measuring ruler on top of a photo. It has two endpoint handles, a line between them, a
 * centred label that shows the typed length, and a magnifier that shows the screen under the
 * pointer while an endpoint is dragged. Each handle has a companion empty transform made by
 * CreateCotrollerMark that stores the endpoint's world position. When the photo pans or zooms,
 * ChangePhotoTransform projects those companions back onto the canvas, so the ruler stays on the
 * same spot of the image. ChangePointControllerTransform recomputes rotation, label position, line
 * length and drag area from the two handles, and every handle move goes through it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UIControl;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using QuateDor.ZHouse.UI;

public class DimensionMark : MonoBehaviour
{
    public Transform m_LeftController;           //左边的个控件位置
    public Transform m_RightController;          //右边的拖动控件位置
    public Transform m_InputField;               //InputField输入框位置
    public Transform m_MagnifierGlass;           //放大镜位置
    /// <summary>
    /// Empty transforms created by CreateCotrollerMark under the parent it is given. They hold the
    /// endpoints' world positions, so they move with that parent, and ChangePhotoTransform reads
    /// them back.
    /// </summary>
    Transform leftControllerMark;                //左边控件对应拍图的位置
    Transform rightControllerMark;                //右边控件对应拍图的位置
    public GameObject m_Delete_Image;

    string m_ID;                                 //该标尺的ID 
    /// <summary>
    /// True from the first InitDimensionMark until the first mouse release in OnGUI. While it is
    /// set, OnGUI drags the right handle directly instead of the EventTrigger drags.
    /// </summary>
    bool m_IsMoveRightControllerFlag;            //判断标尺放大镜是在移右边的标记点还是编辑标尺 
    Vector3 m_PositionOfBeginMove;               //能移动标尺的开始位置

    Transform editPanle;
    Button deleteBut;
    Button editBut;
    /// <summary>
    /// Last rotation in degrees that ChangePointControllerTransform wrote to the handles and label.
    /// </summary>
    float angRotate;
    RectTransform editRect;
    Vector2 tempPos;
    float dis;
    Transform selectImageL;
    Transform selectImageR;
    LineRenderer alignXTLine;
    LineRenderer alignXBLine;
    LineRenderer alignYTLine;
    LineRenderer alignYBLine;

    Button inputBut;
    RectTransform DragImage;
    RectTransform inputRect;
    RectTransform LineRect;
    /// <summary>
    /// Set between OnMarkBeginDrag and OnMarkEndOfDrag. ClickInput ignores taps while it is set, so
    /// dragging the ruler does not open the keypad.
    /// </summary>
    private bool isDrag;
    /// <summary>
    /// The label, the line and both selection images; Update passes these to the hit test on every
    /// mouse release.
    /// </summary>
    private List<RectTransform> rectsUi = new List<RectTransform>();
    /// <summary>
    /// Last snapshot shown in the magnifier, kept so it can be destroyed when a new one replaces
    /// it.
    /// </summary>
    private Texture2D magnifierTexture;

    void Awake()
    {
        DragImage = transform.Find("DragImage") as RectTransform;
        // Tapping the ruler's drag area goes to ClickInput, which opens the keypad and selects the
        // mark.
        UIEvent.Get<Click>(DragImage.gameObject).action += new GoDelegate(ClickInput);
        selectImageL = transform.Find("Left_Panel/select");
        selectImageR = transform.Find("Right_Panel/select");
        inputRect = m_InputField.GetComponent<RectTransform>();
        LineRect = transform.Find("Line_Image") as RectTransform;
        rectsUi.Add(inputRect);
        rectsUi.Add(LineRect);
        rectsUi.Add(selectImageL.GetComponent<RectTransform>());
        rectsUi.Add(selectImageR.GetComponent<RectTransform>());

        // Removing before adding leaves exactly one subscription for this handler. OnDestroy
        // removes it again, so the dispatcher keeps no handler of a destroyed ruler.
        EventDispatcher.RemoveListener("ChangePhotoTransform", ChangePhotoTransform);
        EventDispatcher.AddListener("ChangePhotoTransform", ChangePhotoTransform);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener("ChangePhotoTransform", ChangePhotoTransform);
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Checked on every left-button release, with the four rects in rectsUi and
            // OnMarkDeSeleted as the callback.
            UIUtility.IsHitUIRect(rectsUi, UIControl.UIRoot.Instance.uiCamera,null,OnMarkDeSeleted);
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            EventDispatcher.Trigger("BluetoothInput","0.964");
        }
    }

    void ClickInput(GameObject go)
    {
        if (isDrag)
            return;
        // Opens the keypad seeded with the current text, then brings the mark to the front with
        // its delete button and selection images shown.
        OnEnableInputFieldClick();
        OnMarkSeleted();
    }

    public void OnDeleteClick()
    {
        UIPage.ShowPage<Delete_Panel>();
        // Finds the page instance by its hierarchy path right after ShowPage and gives it the
        // cancel and confirm handlers. Confirm removes this ruler; cancel does nothing.
        GameObject go = GameObject.Find("UIRoot/NormalRoot/Delete_Panel(Clone)");
        DeleteComponnetDelegate CancelDelegate = new DeleteComponnetDelegate(OnCancelDelete);
        DeleteComponnetDelegate MakeSureDelegate = new DeleteComponnetDelegate(OnMakeSureDelete);
        go.GetComponent<DeleteComponent>().Init(null, CancelDelegate, MakeSureDelegate, null);
    }

    void SetSelecteState(bool bol)
    {
        // The delete button and both selection highlights are always shown or hidden together.
        m_Delete_Image.SetActive(bol);
        selectImageL.gameObject.SetActive(bol);
        selectImageR.gameObject.SetActive(bol);
    }

    public void OnMarkSeleted()
    {
        // Moving to the last sibling draws this ruler above the other children of the same parent.
        transform.SetAsLastSibling();
        SetSelecteState(true);
    }

    public void OnMarkDeSeleted()
    {
        SetSelecteState(false);
    }

    //标尺整个框拖动
    public void OnMarkBeginDrag()
    {
        // Disables the label's Button for the length of the drag so the release does not fire it;
        // OnMarkEndOfDrag turns it back on.
        m_InputField.GetComponent<Button>().enabled = false;
        m_PositionOfBeginMove = m_InputField.localPosition;
        SetSelecteState(false);
        isDrag = true;
        transform.SetAsLastSibling();
    }

    //标尺整个框拖动,移动坐标标记跟随变化
    public void OnMoveDimensinMarkPositionDrag()
    {
        // Only one-finger drags move the ruler. The label is placed under the pointer and both
        // ends follow by the same offset.
        if (Input.touchCount !=1)
            return;
        Vector2 position = CanvasSetting.GetUILocalPoint(Input.mousePosition);
        ReSetDimensionMarkPosition(position);
    }

    public void OnMarkEndOfDrag()
    {
        m_InputField.GetComponent<Button>().enabled = true;
        m_PositionOfBeginMove = m_InputField.localPosition;
        isDrag = false;
    }

    void OnCancelDelete(Hashtable hash)
    {

    }

    void OnMakeSureDelete(Hashtable table)
    {
        // Raises RESETCREATEMARKSTATE, then destroys both companions separately, since they are
        // parented to the transform passed to CreateCotrollerMark, and finally destroys the ruler.
        EventDispatcher.Trigger("RESETCREATEMARKSTATE");
        if (leftControllerMark != null)
            Destroy(leftControllerMark.gameObject);
        if (rightControllerMark != null)
            Destroy(rightControllerMark.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Starts a new ruler. With the flag set, OnGUI moves the right handle with the pointer until
    /// release, and OnBeginDrag shows the magnifier. CreateCotrollerMark must have run before that
    /// release, because OnEndDrag writes to both companions.
    /// </summary>
    public void InitDimensionMark(string id)
    {
        m_ID = id;
        m_IsMoveRightControllerFlag = true;
        OnBeginDrag();
    }

    /// <summary>
    /// Creates two empty objects named id plus left or right, with unit scale, at the handles'
    /// current world positions. Because they are parented to parent, they move with it, which is
    /// what ChangePhotoTransform relies on.
    /// </summary>
    public void CreateCotrollerMark(Transform parent, string id)
    {
        GameObject left = new GameObject(id + "left");
        GameObject right = new GameObject(id + "right");
        left.transform.parent = parent;
        left.transform.localScale = Vector3.one;
        right.transform.parent = parent;
        right.transform.localScale = Vector3.one;
        leftControllerMark = left.transform;
        rightControllerMark = right.transform;

        leftControllerMark.position = m_LeftController.position;
        rightControllerMark.position = m_RightController.position;
    }

    /// <summary>
    /// Restores a ruler from values of the form GetRightControllerLocalPos,
    /// GetLeftControllerLocalPos and GetPos return, plus the length text. The flag is cleared, so
    /// no pointer-driven placement follows.
    /// </summary>
    public void InitDimensionMark(string id, Vector3 rightControllerPos, Vector3 leftControllerPos, Vector3 pos, string length = "")
    {
        m_IsMoveRightControllerFlag = false;
        m_ID = id;
        m_InputField.localPosition = pos;
        m_RightController.localPosition = rightControllerPos;
        m_LeftController.localPosition = leftControllerPos;
        // Passing the left handle its own position leaves that handle where it is. It still
        // recomputes rotation, line and drag area, and it moves the label to the midpoint,
        // replacing pos.
        ChangePointControllerTransform(m_LeftController, m_LeftController.localPosition);

        m_InputField.transform.Find("Text").GetComponent<Text>().text = length;
        AddTriggerComponentToController();
    }

    public void OnBeginDrag()
    {
        // Enables every RawImage under the magnifier so it becomes visible; OnEndDrag disables
        // them again.
        RawImage[] rawImages = m_MagnifierGlass.GetComponentsInChildren<RawImage>();
        for (int i = 0; i < rawImages.Length; i++)
        {
            rawImages[i].enabled = true;
        }
        SetSelecteState(false);
    }

    public void OnEndDrag()
    {
        RawImage[] rawImages = m_MagnifierGlass.GetComponentsInChildren<RawImage>();
        for (int i = 0; i < rawImages.Length; i++)
        {
            rawImages[i].enabled = false;
        }
        // Copies the handles' final world positions into the companions, so later photo moves
        // start from where the ends were dropped, then raises CREATEEND_MARK.
        leftControllerMark.position = m_LeftController.position;
        rightControllerMark.position = m_RightController.position;
        EventDispatcher.Trigger("CREATEEND_MARK");
    }

    /// <summary>
    /// 设置左边标志点的坐标
    /// </summary>
    /// <param name="newPosition"></param>
    public void SetLeftControllerPosition(Vector3 newPosition)
    {
        // newPosition is canvas-local. The right handle stays put, and rotation, label and line
        // are recomputed from the new pair.
        ChangePointControllerTransform(m_LeftController, newPosition);
    }

    /// <summary>
    /// 设置输入框是否可交互
    /// </summary>
    public void OnEnableInputFieldClick()
    {
        // Activates the ruler's child keypad panel and seeds it with this ruler's id, the current
        // label text and 6.
        GameObject numKeyPanel = transform.Find("DimensionNumKeyBoard_Panel").gameObject;
        string content = m_InputField.Find("Text").GetComponent<Text>().text;
        numKeyPanel.SetActive(true);
        numKeyPanel.GetComponent<NumKeyBoard>().InitNumKeyBoard(m_ID, content, 6);
    }

    /// <summary>
    /// 得到标尺的的值
    /// </summary>
    public string GetDimensionLengthValue
    {
        get
        {
            // Returns the label text exactly as displayed, unparsed. It is empty after a restore
            // that used the default length.
            return m_InputField.Find("Text").GetComponent<Text>().text;
        }
    }

    public string GetID
    {
        get
        {
            return m_ID;
        }
    }

    /// <summary>
    /// 获得左侧控件相对于父物体的坐标
    /// </summary>
    public Vector3 GetLeftControllerLocalPos
    {
        get
        {
            return m_LeftController.localPosition;
        }
    }

    /// <summary>
    /// 获得右侧端点控件相对于父物体的坐标
    /// </summary>
    public Vector3 GetRightControllerLocalPos
    {
        get
        {
            return m_RightController.localPosition;
        }
    }

    public Vector3 GetPos
    {
        get
        {
            return m_InputField.localPosition;
        }
    }

    private void OnGUI()
    {
        if (m_IsMoveRightControllerFlag == true)
        {
            // OnGUI can run several times per frame, once per event, so only MouseDrag and MouseUp
            // events act here.
            if (Event.current.type == EventType.MouseDrag)
            {
                Vector2 localPos = CanvasSetting.GetUILocalPoint(Input.mousePosition);   //根据鼠标的位置得到标尺应该在的坐标
                ChangePointControllerTransform(m_RightController, localPos);
                StartCoroutine(DrawTexture(Input.mousePosition));    //得到放大镜当前的纹理
            }
            if (Event.current.type == EventType.MouseUp)
            {
                // Release ends the first placement. It hides the magnifier and saves the end
                // positions; from then on the handles move only through the EventTrigger drags
                // added here.
                OnEndDrag();
                m_IsMoveRightControllerFlag = false;
                AddTriggerComponentToController();
            }
        }
    }

    private void ChangePhotoTransform()
    {
        if (leftControllerMark == null || leftControllerMark == null)
            return;

        // Projects each companion's world position to screen space with the UI camera, converts it
        // to canvas-local and re-places the handle. This keeps the ruler on the photo after a pan
        // or zoom.
        Vector2 localPosLeft = UIRoot.Instance.uiCamera.WorldToScreenPoint(leftControllerMark.position);
        localPosLeft = CanvasSetting.GetUILocalPoint(localPosLeft);   //根据鼠标的位置得到标尺应该在的坐标
        ChangePointControllerTransform(m_LeftController, localPosLeft);
        Vector2 localPosRight = UIRoot.Instance.uiCamera.WorldToScreenPoint(rightControllerMark.position);
        localPosRight = CanvasSetting.GetUILocalPoint(localPosRight);   //根据鼠标的位置得到标尺应该在的坐标
        ChangePointControllerTransform(m_RightController, localPosRight);
    }

    private void OnSetLeftPointControllerTransform_Drag(BaseEventData arg)
    {
        // One-finger only: moves the left handle under the pointer, syncs its companion and
        // refreshes the magnifier.
        if (Input.touchCount != 1)
            return;
        Vector2 localPos = CanvasSetting.GetUILocalPoint(Input.mousePosition);   //根据鼠标的位置得到标尺应该在的坐标
        ChangePointControllerTransform(m_LeftController, localPos);
        leftControllerMark.position = m_LeftController.position;
        StartCoroutine(DrawTexture(Input.mousePosition));    //得到放大镜当前的纹理
    }

    private void OnSetRightPointControllerTransform_Drag(BaseEventData arg)
    {
        // Same as the left-handle drag, for the right handle and its companion.
        if (Input.touchCount != 1)
            return;
        Vector2 localPos = CanvasSetting.GetUILocalPoint(Input.mousePosition);   //根据鼠标的位置得到标尺应该在的坐标
        ChangePointControllerTransform(m_RightController, localPos);
        rightControllerMark.position = m_RightController.position; ;
        StartCoroutine(DrawTexture(Input.mousePosition));    //得到放大镜当前的纹理
    }

    /// <summary>
    /// 重新设置放大镜的坐标
    /// </summary>
    /// <param name="transform">放大镜的transform</param>
    /// <param name="newPos"></param>
    private void ChangePointControllerTransform(Transform transform, Vector3 newPos)
    {
        // The parameter named transform hides the component's own transform, which is why the line
        // image below is looked up through base.transform.
        transform.localPosition = newPos;
        //计算角度(反方向)
        double angle = CalulateXYAnagle(m_RightController.localPosition.x,
           m_RightController.localPosition.y,
           m_LeftController.localPosition.x,
           m_LeftController.localPosition.y);
        // The angle is measured from the right handle to the left one, and 180 minus it is the
        // rotation. With right at (100,0) and left at (-100,0), the angle is 180 and the rotation
        // is 0, so the ruler lies flat. With left straight above right, the angle is -90 and the
        // rotation is 270.
        float axisRotate = (float)(180 - angle);
        m_RightController.localEulerAngles = new Vector3(0, 0, axisRotate);
        m_LeftController.localEulerAngles = new Vector3(0, 0, axisRotate);
        // The label sits at the midpoint of the handles with the same rotation; in the flat
        // example that is (0,0).
        m_InputField.localPosition = (m_LeftController.localPosition + m_RightController.localPosition) / 2;
        m_InputField.localEulerAngles = new Vector3(0, 0, axisRotate);

        // The line is 5 wide and as long as the distance between the handles, 200 in the example.
        // It is turned a further 90 degrees because its length runs along its own y axis.
        float axisLength = Vector3.Distance(m_RightController.localPosition, m_LeftController.localPosition);
        base.transform.Find("Line_Image").GetComponent<RectTransform>().sizeDelta = new Vector2(5, axisLength);
        base.transform.Find("Line_Image").GetComponent<Transform>().localEulerAngles = new Vector3(0, 0, axisRotate + 90);
        base.transform.Find("Line_Image").GetComponent<Transform>().localPosition = m_InputField.localPosition;

        DragImage.anchoredPosition = m_InputField.GetComponent<RectTransform>().anchoredPosition;
        // The drag area is 40 wide and 20 longer than the line (220 in the example), centred on
        // the label.
        DragImage.sizeDelta = new Vector2(40, axisLength + 20);
        DragImage.localEulerAngles = new Vector3(0, 0, axisRotate+90);

        angRotate = axisRotate;
    }

    /// <summary>
    /// 设置标尺的新坐标
    /// </summary>
    /// <param name="newPosition"></param>
    private void ReSetDimensionMarkPosition(Vector3 newPosition)
    {
        // Moves the label to newPosition and shifts both handles and the line by the same delta,
        // so length and rotation are kept. For example, moving the label from (0,0) to (30,10)
        // takes handles at (-100,0) and (100,0) to (-70,10) and (130,10). The companions are then
        // resynced, which needs CreateCotrollerMark to have run.
        Vector3 delta = newPosition - m_InputField.localPosition;
        m_InputField.localPosition = newPosition;
        m_LeftController.localPosition += delta;
        m_RightController.localPosition += delta;
        transform.Find("Line_Image").GetComponent<Transform>().localPosition += delta;
        DragImage.anchoredPosition = m_InputField.GetComponent<RectTransform>().anchoredPosition;
        leftControllerMark.position = m_LeftController.position;
        rightControllerMark.position = m_RightController.position;
    }

    /// <summary>
    /// 绘制纹理的函数
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    private IEnumerator DrawTexture(Vector2 pos, int length = 250)
    {
        // Waits for the end of the frame so ReadPixels reads the finished frame.
        yield return new WaitForEndOfFrame();
        // Only points strictly inside the screen are captured; otherwise the magnifier keeps its
        // last image.
        if (Screen.width - pos.x > 0f && Screen.height - pos.y > 0f && pos.x > 0f && pos.y > 0f)
        {
            // The square's side starts at length (250) and is cut down near the screen edges, each
            // check seeing the value left by the earlier ones. For example, with a width of 1920
            // and x at 1850, 70 is under 125 and x is over 125, so length becomes 70 and the
            // square spans x 1815 to 1885.
            if (Screen.width - pos.x < length / 2 && pos.x > length / 2)
            {
                if (Screen.height - pos.y < length / 2)
                {
                    length = (int)((Screen.height - pos.y) > (Screen.width - pos.x) ? (Screen.width - pos.x) : (Screen.height - pos.y));
                }
                if (pos.y < length / 2)
                {
                    length = (int)(pos.y > (Screen.width - pos.x) ? (Screen.width - pos.x) : pos.y);
                }
                length = (int)(Screen.width - pos.x);
            }
            if (Screen.height - pos.y < length / 2 && pos.y > length / 2)
            {
                if (Screen.width - pos.x < length / 2 || pos.x < length / 2)
                {
                    length = (int)((Screen.width - pos.x) > (Screen.height - pos.y) ? (Screen.height - pos.y) : (Screen.width - pos.x));
                }
                if (pos.x < length / 2)
                {
                    length = (int)(pos.x > (Screen.height - pos.y) ? (Screen.height - pos.y) : pos.x);
                }
                length = (int)(Screen.height - pos.y);
            }
            if (pos.y < length / 2)
            {
                if (pos.x < length / 2)
                {
                    length = (int)(pos.x > pos.y ? pos.y : pos.x);
                }
                if (Screen.width - pos.x < length / 2)
                {
                    length = (int)(Screen.width - pos.x > pos.y ? pos.y : (Screen.width - pos.x));
                }
                length = (int)pos.y;
            }
            if (pos.x < length / 2)
            {
                if (pos.y < length / 2)
                {
                    length = (int)(pos.x < pos.y ? pos.x : pos.y);
                }
                if (Screen.height - pos.y < length / 2)
                {
                    length = (int)((Screen.height - pos.y) < pos.x ? (Screen.height - pos.y) : pos.x);
                }
                length = (int)pos.x;
            }
            int widht = length;
            int height = widht;
            // The square is centred on pos in screen pixels, using the bottom-left origin that
            // Input.mousePosition and ReadPixels share.
            int rectx = (int)pos.x - widht / 2;
            int recty = (int)pos.y - widht / 2;
            // Captures into an RGB24 texture without mipmaps and uploads it with Apply. The result
            // is then JPG-encoded and loaded back into the same texture.
            Texture2D texture = new Texture2D(widht, height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(rectx, recty, widht, height), 0, 0);
            texture.Apply();
            byte[] tex = texture.EncodeToJPG();
            texture.LoadImage(tex);
            // Textures created at runtime are not freed by the garbage collector, so the previous
            // snapshot is destroyed before the new one is kept.
            if (magnifierTexture != null)
                Destroy(magnifierTexture);
            magnifierTexture = texture;
            m_MagnifierGlass.Find("RawImage").GetComponent<RawImage>().texture = texture;
        }
    }

    /// <summary>
    /// 内部函数:计算方向角
    /// </summary>
    /// <param name="startx"></param>
    /// <param name="starty"></param>
    /// <param name="endx"></param>
    /// <param name="endy"></param>
    /// <returns></returns>
    private double CalulateXYAnagle(float startx, float starty, float endx, float endy)
    {
        // Returns degrees: the arctangent of the absolute slope, with its sign and offset chosen
        // by quadrant. Identical points give 0. Equal x makes the float division infinite, which
        // gives a 90-degree base angle. For example, start (0,0) and end (10,10) give 45 and
        // return -45, while end (-10,-10) returns 135.
        if (startx == endx && starty == endy)
            return 0;
        double temp = Mathf.Atan(Mathf.Abs((endy - starty) / (endx - startx))) * 180 / Mathf.PI;
        if (endx > startx && endy >= starty)
            return -temp;
        if (endx > startx && endy < starty)
            return temp;
        if (endx <= startx && endy > starty)
            return (temp - 180);
        return (180 - temp);
    }

    /// <summary>
    /// 内部函数：计算输入款相对于父级的坐标
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="inputFieldLenght"></param>
    /// <returns></returns>
    private Vector3 CalculatInputFieldPosition(Vector3 start, Vector3 end, float inputFieldLenght)
    {
        // Gives the point half of inputFieldLenght along the segment from start toward end, with z
        // set to 0. Start and end must differ because their distance is a divisor. For example,
        // (0,0) to (100,0) with length 40 gives (20,0,0).
        float Dis = inputFieldLenght / 2;
        float x = Dis / Vector3.Distance(start, end) * (end.x - start.x) + start.x;
        float y = Dis / Vector3.Distance(start, end) * (end.y - start.y) + start.y;
        return new Vector3(x, y, 0);
    }

    private void AddTriggerComponentToController()
    {
        //添加控件拖动的事件
        EventTrigger leftTrigger = m_LeftController.gameObject.AddComponent<EventTrigger>();
        // Adds a new EventTrigger to each handle whose Drag entry calls that handle's drag method;
        // this is how handles move after the first placement.
        EventTrigger.Entry entryOfLeft = new EventTrigger.Entry();
        entryOfLeft.eventID = EventTriggerType.Drag;
        UnityEngine.Events.UnityAction<BaseEventData> callBackLeft = new UnityEngine.Events.UnityAction<BaseEventData>(OnSetLeftPointControllerTransform_Drag);
        entryOfLeft.callback.AddListener(callBackLeft);
        leftTrigger.triggers.Add(entryOfLeft);

        EventTrigger rightTrigger = m_RightController.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entryOfRight = new EventTrigger.Entry();
        entryOfRight.eventID = EventTriggerType.Drag;
        UnityEngine.Events.UnityAction<BaseEventData> callBackRight = new UnityEngine.Events.UnityAction<BaseEventData>(OnSetRightPointControllerTransform_Drag);
        entryOfRight.callback.AddListener(callBackRight);
        rightTrigger.triggers.Add(entryOfRight);
    }

}
