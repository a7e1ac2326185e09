/*
 * Walks a CharacterController by touch. After a press has been held for 0.3 seconds, holding in
 * the upper half of the area below the title bar moves along the camera's flattened forward
 * direction, and holding in the lower half moves backwards. Speed ramps up to walkSpeedMax, which
 * SetPlayerSpeed picks from the total room area. MouseLook on the FirstPersonCharacter child is
 * switched off while walking and back on when the touch ends. Update drives the hold timer and
 * then TouchControl.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 手机行走
/// </summary>
public class UIWalkControl : MonoBehaviour
{
    Button button;
    Image image;
    public bool Smoothing = true;//是否平滑运动
    float smoothingSpeed = 3f;//平滑速度
    public float smoothingSpeedAdd = .01f;//平滑速度增加值
    /// <summary>
    /// Static, so every instance shares the value set by SetPlayerSpeed.
    /// </summary>
    public static float walkSpeedMax = 0.05f;//cc 行走速度
    public float walkSpeedMin = 0.01f;//cc 行走速度
    /// <summary>
    /// Current ramped speed, reset to zero when a touch ends.
    /// </summary>
    float walkSpeedAdd;
    public float smoothTime = 3f;
    Vector3 walkVector = Vector3.zero;
    CharacterController HXController;
    GameObject Player;
    public Camera _camera;
    GameObject settings;
    float screenscale;
    /// <summary>
    /// True while a press waits out the 0.3-second hold.
    /// </summary>
    private bool mousestate;
    /// <summary>
    /// True once the hold has lasted long enough, and only then does touch input walk.
    /// </summary>
    private bool waitingactive;
    private float delaytime = 0.0f;
    /// <summary>
    /// 设置行进速度
    /// </summary>
    public static void SetPlayerSpeed()
    {
        // Sums CalculateArea over the current rooms, looking up each controller by room Id. Below
        // 25 the speed is 0.05, below 50 it is 0.1, and otherwise 0.15. For example, rooms of 20
        // and 18 total 38, which gives 0.1.
        RoomManager rm = Singleton<HouseDriver>.Instance.RMgr;
        float totalArea = 0;
        foreach (var item in QuateDor.ZHouse.Helper.HouseHelper.House.GetCurrentRooms())
        {
            var room = rm.Controllers[item.Id] as RoomController;
            totalArea += room.CalculateArea();
        }
        //行走速度
        if (totalArea < 25)
        {
            walkSpeedMax = 0.05f;
        }
        else if (totalArea < 50)
        {
            walkSpeedMax = 0.1f;
        }
        else
        {
            walkSpeedMax = 0.15f;
        }
    }
    void Start()
    {
        Player = gameObject;
        if (Player != null)
        {
            HXController = Player.GetComponent<CharacterController>();
        }
    }
    void Update()
    {
        // The timer advances in Update whatever the touch phase is, so a press switches to walking
        // once 0.3 seconds have passed.
        if (mousestate == true)
        {
            delaytime += Time.deltaTime;
            if (delaytime >= 0.3f)
            {
                mousestate = false;
                waitingactive = true;
            }
        }
        // Touch input is read only while this camera is enabled.
        if (_camera.enabled)
            TouchControl();
    }
    /// <summary>
    /// 触摸控制
    /// </summary>
    void TouchControl()
    {
        // Presses over UI are ignored, and only the first touch is read.
        if (MYInput.HitUI) return;
        if (Input.touchCount > 0)
        {
            //鼠标左键按下
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                // A new press restarts the hold timer and stops any walking.
                delaytime = 0f;
                mousestate = true;
                waitingactive = false;
            }
            //鼠标按下
            else if (Input.touches[0].phase == TouchPhase.Stationary)
            {
                //触摸移动
                if (waitingactive)
                {
                    TouchControlMove();
                    // MouseLook on the FirstPersonCharacter child is switched off while walking on
                    // a held touch.
                    if (transform.Find("FirstPersonCharacter").GetComponent<MouseLook>())
                    {
                        transform.Find("FirstPersonCharacter").GetComponent<MouseLook>().enabled = false;
                    }
                }
            }
            //鼠标左键按下后滑动
            else if (Input.touches[0].phase == TouchPhase.Moved)
            {
                //触摸移动
                if (waitingactive)
                {
                    TouchControlMove();
                }
            }
            //鼠标左键弹起
            else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                mousestate = false;
                waitingactive = false;
                delaytime = 0f;
                // Resetting the speed makes the next walk ramp up from zero.
                walkSpeedAdd = 0f;
                if (transform.Find("FirstPersonCharacter").GetComponent<MouseLook>())
                {
                    transform.Find("FirstPersonCharacter").GetComponent<MouseLook>().enabled = true;
                }
            }
        }
    }
    /// <summary>
    /// 触摸控制移动
    /// </summary>
    void TouchControlMove()
    {
        // Looks the title bar up each call and takes screenscale as its height divided by the
        // height of the RectTransform three parents above it.
        settings = GameObject.Find("ViewModeUI/ViewModeTitle");
        screenscale = settings.GetComponent<RectTransform>().sizeDelta.y / settings.transform.parent.parent.parent.GetComponent<RectTransform>().sizeDelta.y;
        // Let usable = Screen.height*(1-screenscale). With a 1000-pixel screen and screenscale
        // 0.1, usable is 900: y between 450 and 900 moves forward, y below 450 moves back, and y
        // from 900 up or exactly 450 does nothing.
        if (MYInput.PosVector2.y > (Screen.height - Screen.height * screenscale) * 0.5f && MYInput.PosVector2.y < Screen.height - Screen.height * screenscale)
        {
            //使用角色控制器向前移动
            MoveForward(true);
        }
        else if (MYInput.PosVector2.y < (Screen.height - Screen.height * screenscale) * 0.5f)
        {

            //使用角色控制器向后移动
            MoveForward(false);

        }
    }
    /// <summary>
    /// 行走方向
    /// </summary>
    /// <returns></returns>
    Vector3 MoveDirection()
    {
        Vector3 dir = Singleton<HouseDriver>.Instance.CMgr.CameraPlayer.gameObject.transform.forward;
        // The camera's forward direction with y dropped and renormalised, so looking up or down
        // does not change the walking speed.
        return new Vector3(dir.x, 0, dir.z).normalized;
    }
    /// <summary>
    /// 使用CC移动
    /// </summary>
    void MoveForward(bool forward = true)
    {
        // Sign of the step: 1 forward, -1 back.
        int i = (forward) ? i = 1 : i = -1;
        // The step uses the speed from before this frame's increase, so the first frame after a
        // reset moves zero. With smoothingSpeed 3 and walkSpeedAdd 0.03 the step length is 0.015.
        walkVector = i * MoveDirection() / 6 * smoothingSpeed * walkSpeedAdd;
        if (!Smoothing)
        {
            //只用当前速度                                     
            walkSpeedAdd = walkSpeedMax;
        }
        if (Smoothing)
        {
            //如果移动速度还未变到布局中需要达到的速度，就进行递增                                   
            if (walkSpeedAdd < walkSpeedMax)
            {
                // With the defaults the increments are 0.01, 0.011, 0.012 and so on, so max 0.05
                // is passed on the fifth frame at 0.06, and the ramp stops there.
                walkSpeedAdd += smoothingSpeedAdd;
                smoothingSpeedAdd += 0.001f;
            }
        }
        if (HXController != null)
        {
            HXController.Move(walkVector);
        }

    }
    /// <summary>
    /// 变更方向
    /// </summary>
    void StopWalk()
    {
        // Slows down with the same step formula but with no backwards sign. The speed shrinks by a
        // shrinking increment until it is at or below walkSpeedMin, and then it is set to zero.
        Debug.Log(Smoothing);
        if (Smoothing)
        {
            //如果移动速度还在进行，就进行递减
            walkVector = MoveDirection() / 6 * smoothingSpeed * walkSpeedAdd;
            if (walkSpeedAdd > walkSpeedMin)
            {
                walkSpeedAdd -= smoothingSpeedAdd;
                smoothingSpeedAdd -= 0.001f;
            }
            else
            {
                walkSpeedAdd = 0;
            }
            if (HXController != null)
            {
                HXController.Move(walkVector);
            }
        }

    }
    /// <summary>
    /// 鼠标控制
    /// </summary>
    void MouseControl()
    {
        // Mouse version of TouchControl with the same 0.3-second hold and the same screen bands.
        // Releasing the button does not reset walkSpeedAdd here.
        if (MYInput.HitUI) return;
        if (Input.GetMouseButtonDown(0))
        {
            delaytime = 0f;
            mousestate = true;
            waitingactive = false;
        }
        else if (Input.GetMouseButton(0))
        {
            if (waitingactive)
            {
                if (transform.Find("FirstPersonCharacter").GetComponent<MouseLook>())
                {
                    transform.Find("FirstPersonCharacter").GetComponent<MouseLook>().enabled = false;
                }

                settings = GameObject.Find("ViewModeUI/ViewModeTitle");
                screenscale = settings.GetComponent<RectTransform>().sizeDelta.y / settings.transform.parent.parent.parent.GetComponent<RectTransform>().sizeDelta.y;
                if (Input.mousePosition.y > (Screen.height - Screen.height * screenscale) * 0.5f && Input.mousePosition.y < Screen.height - Screen.height * screenscale)
                {
                    //使用角色控制器向前移动
                    MoveForward(true);
                }
                else if (Input.mousePosition.y < (Screen.height - Screen.height * screenscale) * 0.5f)
                {

                    //使用角色控制器向后移动
                    MoveForward(false);

                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (transform.Find("FirstPersonCharacter").GetComponent<MouseLook>())
            {
                transform.Find("FirstPersonCharacter").GetComponent<MouseLook>().enabled = true;
            }
            mousestate = false;
            waitingactive = false;
            delaytime = 0f;
        }
    }

}
