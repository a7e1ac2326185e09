/*
 * Turns the camera from mouse drag, joystick or the phone's rotation sensor. Update runs only
 * while _camera is enabled, and GyroscopeControl's switch picks Gyro or MouseControl. Drags add to
 * target yaw x and pitch y. Camerarotate then eases the applied x1 and y1 toward those targets and
 * turns the parent to the same yaw, so the body follows the view. The joystick overload of
 * TouchControl rotates directly, and the pitch-axis instance reads a 3x3 rotation matrix from the
 * Android activity.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2,
    }

    public RotationAxes axes;

    public float sensitivityX = 2F;
    public float sensitivityY = 1.5f;

    public float sensitivityXForJoystick = 20F;
    public float sensitivityYForJoystick = 10f;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    public float rotationSpeed = 3;
    private float rotationX;
    private float rotationY;

    private Vector2 first = Vector2.zero;
    private Vector2 second = Vector2.zero;

    private GameObject JZController;
    private GameObject JZCamera;

    private Vector3 position;
    private Quaternion rotation;
    private float moveSpeed;
    private float cameraMoveSpeed = 500f;
    private float ZoomSpeed = 500f;
    private float maxZoomDistance = 2000f;
    private float yMinLimit = -70f;
    private float yMaxLimit = 60f;

    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    public Camera _camera;

    AndroidJavaObject sensorJo;
    Gyroscope gyro;
    float[] datatest;
    #region 摄像机旋转

    /// <summary>
    /// x and y are the target yaw and pitch, x1 and y1 are the eased values actually applied, t is
    /// the growing lerp factor and speed is its rate.
    /// </summary>
    private float x;
    private float y;
    private float x1;
    private float y1;
    float t;
    float speed;
    bool once;
    #endregion
    void Update()
    {
        if (_camera.enabled)
        {
            if (GyroscopeControl.Instance.GyroscopeControlSwitch)
                Gyro();
            else
                MouseControl();
        }

    }

    void TouchControl()
    {
        if (!MYInput.HitUI)
        {
            if (Input.touchCount > 0 && MYInput.DeltaPos != Vector2.zero)
            {
                if (axes == RotationAxes.MouseX)
                {
                    transform.Rotate(0, MYInput.DeltaPos.x / 20 * -sensitivityX, 0);
                }
                else if (axes == RotationAxes.MouseY)
                {
                    rotationY += MYInput.DeltaPos.y / 20 * -sensitivityY;
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                    transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
                }
            }

            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                speed = 0.03f;
            }

            if (once)
            {
                // Easing stops once either axis comes within 0.01 of its target, after one last
                // Camerarotate.
                if (Mathf.Abs(x1 - x) < 0.01f || Mathf.Abs(y1 - y) < 0.01f)
                {
                    once = false;
                }
                Camerarotate();
            }
        }
    }

    public void Camerarotate()
    {
        // During a drag, t is reset every frame, so at 60 fps with speed 3 each frame covers about
        // 5% of the remaining gap. After release, speed 0.03 makes t grow a hundred times slower.
        t += Time.deltaTime * speed;
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        x1 = Mathf.Lerp(x1, x, t);
        y1 = Mathf.Lerp(y1, y, t);
        y1 = ClampAngle(y1, yMinLimit, yMaxLimit);
        rotation = Quaternion.Euler(y1, x1, 0);
        position = rotation * new Vector3(0f, 0f, 0f) + transform.position;
        transform.rotation = rotation;
        transform.position = position;
        // Copies the camera's yaw to the parent and keeps the parent's own pitch and roll.
        transform.parent.eulerAngles = new Vector3(transform.parent.eulerAngles.x, transform.eulerAngles.y,
            transform.parent.eulerAngles.z);
    }
    /// <summary>
    /// Pins the angle to -90..90: 120 gives 90, -100 gives -90, and 45 is unchanged.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle >= 90)
            return 90;
        if (angle <= -90)
            return -90;
        return angle;
    }
    void MouseControl()
    {
        if (!MYInput.HitUI)
        {
            if (Input.GetMouseButtonDown(0))
            {
                first = Input.mousePosition;
                
            }


            if (Input.GetMouseButton(0))
            {
                speed = 3;
                t = 0;
                // This check guards only the disable below; once the pointer has moved since the
                // press, the parent's UIWalkControl is switched off during the drag.
                if (first != (Vector2)Input.mousePosition)
                    if (transform.parent.GetComponent<UIWalkControl>())
                    {
                        transform.parent.GetComponent<UIWalkControl>().enabled = false;
                    }
                // Scaling by screen size means a drag across the full width turns 100 degrees; the
                // minus makes a rightward drag lower x.
                x -= MYInput.DeltaPos.x / Screen.width * 100;
                y += MYInput.DeltaPos.y / Screen.height * 100;
                once = true;
                
            }

            if (Input.GetMouseButtonUp(0) )
            {
                // Releasing restores UIWalkControl and lowers the rate, so the view glides on to
                // its target.
                if (transform.parent.GetComponent<UIWalkControl>())
                {
                    transform.parent.GetComponent<UIWalkControl>().enabled = true;
                }
                speed = 0.03f;
            }

            if (once)
            {
                if (Mathf.Abs(x1 - x) < 0.01f && Mathf.Abs(y1 - y) < 0.01f)
                {
                    once = false;
                }
                Camerarotate();
            }
        }
    }
    public void TouchControl(Vector3 _rotateV3)
    {
        if (_rotateV3 != Vector3.zero)
        {
            if (axes == RotationAxes.MouseX)
            {
                // With the default sensitivity of 20 this turns yaw by exactly minus the joystick
                // x, in degrees.
                transform.Rotate(0, _rotateV3.x / 20 * -sensitivityXForJoystick, 0);
            }
            else if (axes == RotationAxes.MouseY)
            {
                // Pitch accumulates in rotationY, is clamped to minimumY..maximumY (±60 by
                // default), and is applied negated as the local x angle.
                rotationY += _rotateV3.z / 20 * -sensitivityYForJoystick;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            }
        }
    }
    // Use this for initialization
    protected void Start()
    {
        // With every angle still zero, this zeroes the camera's pitch and yaw and the parent's yaw
        // before any input arrives.
        Camerarotate();
        gyro = Input.gyro;
        gyro.enabled = true;
        if (axes == RotationAxes.MouseY)
        {
            // Only the pitch-axis instance sets up the native sensor; Gyro likewise acts only for
            // that axis.
            AndroidJavaClass jc = new AndroidJavaClass("com.vellabex.zhouse3d.MyUnityPlayer");
            sensorJo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            
            sensorJo.Call("initSensor");

            datatest = sensorJo.Get<float[]>("rotR");
        }
    }

    protected void Gyro()
    {
        
        if (axes == RotationAxes.MouseY)
        {
            gyroRotateAndroid();    
        }
    }


    private void gyroRotateIphone()
    {
        Vector3 vector3 = gyro.attitude.eulerAngles;
        vector3 = new Vector3(-vector3.x, -vector3.y, vector3.z);
        transform.eulerAngles = vector3;
        transform.Rotate(Vector3.right * 90, Space.Self);
    }
    private void gyroRotateAndroid()
    { 
        datatest = sensorJo.Get<float[]>("rotR");
        // The nine values fill the matrix three at a time, and each group becomes one column.
        Matrix4x4 matrix4X4 = new Matrix4x4(new Vector4(datatest[0], datatest[1], datatest[2], 0),
                                        new Vector4(datatest[3], datatest[4], datatest[5], 0),
                                        new Vector4(datatest[6], datatest[7], datatest[8], 0),
                                        new Vector4(0, 0, 0, 1));
        // After the handedness change, a fixed 90-degree pitch about the local x axis is added.
        transform.rotation = ConvertRoatation(matrix4X4.rotation);
        transform.Rotate(Vector3.right * 90, Space.Self);
    }
    //转换成 左手坐标系，Unity中使用的坐标系
    private Quaternion ConvertRoatation(Quaternion q)
    {
        return new Quaternion(q.x, q.y, -q.z, q.w);
    }






}
