/*
 * Orbits the camera around a target transform. A left-button drag turns yaw and pitch, and the
 * scroll wheel eases the distance between clamped limits. Each LateUpdate places the camera behind
 * the target along its own forward axis, then turns the target's yaw to match. SetUp must run
 * before Move, since it records the pan centre and radius. CorrectPosition re-centres on an object
 * and derives the distance limits and scroll speed from its size.
 */
using UnityEngine;

public class MouseAroundTarge : MonoBehaviour
{
    public float mSpeed = 0.1f;

    public float yMinLimit;

    public float yMaxLimit = 90;

    public float distance = 20.0f;

    public float minDistance = 20.0f;

    public float maxDistance = 50.0f;

    public bool CanControl = true;

    public Transform target;
    public float x;
    public float y;

    private Camera myCamera;

    private float radius;

    private Vector3 centerPt;

    public float desiredDistance;
    public bool needDamping;
    private bool damping;

    public float showf;
    void Start()
    {
        myCamera = GetComponent<Camera>();
        if (HouseDrawingModel.IsiPhoneX)
        {
            myCamera.fieldOfView = 70;
        }
        else
        {
            myCamera.fieldOfView = 60;
        }
    }

    public void EulerAngles(Vector2 angle)
    {
        x = angle.x;
        y = angle.y;
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        // Runs a full LateUpdate pass right away, so the new angles are applied in this call
        // through the damped or direct path, and mouse input is read here as well.
        LateUpdate();
    }

    public void EulerAnglesNonDamping(Vector2 angle)
    {
        x = angle.x;
        y = angle.y;
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 targetOffset = new Vector3(0.0f, 0.0f, -distance);
        Vector3 position = rotation * targetOffset + target.position;
        transform.rotation = rotation;
        transform.position = position;
    }

    public void SetUp(Transform target)
    {
        if (target == null)
            return;

        this.target = target;
        desiredDistance = distance;
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        myCamera = GetComponent<Camera>();


        centerPt = target.position;
        // Radius is the world distance, at the target's screen depth, from the target to the
        // screen's bottom-right corner; Move keeps the target within this distance of centerPt.
        radius = Vector3.Distance(centerPt, myCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, myCamera.WorldToScreenPoint(centerPt).z)));
    }


    void LateUpdate()
    {
        if (!target || MYInput.HitUI)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            this.damping = false;
            // The target is moved to the point straight ahead of the camera at the current
            // distance, so the orbit pivots about what is in view and the camera does not jump.
            target.position = this.transform.position + this.transform.rotation * Vector3.forward * distance;
        }
        if (Input.GetMouseButtonDown(1))
        {
            this.damping = needDamping;
            target.position = this.transform.position + this.transform.rotation * Vector3.forward * distance;
        }

        if (Input.GetMouseButton(0) && !Input.GetMouseButton(1))
        {
            // A drag across the full screen width turns 180 degrees; on a 1080-pixel-wide screen,
            // a 540-pixel drag adds 90 to x.
            x += MYInput.DeltaPos.x / Screen.width * 180;
            y -= MYInput.DeltaPos.y / Screen.height * 180;

            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }

        if (needDamping)
        {
            // With damping, each frame covers deltaTime*15 of the remaining turn, about a quarter
            // of it at 60 fps.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * 15);
        }
        else
        {
            transform.rotation = Quaternion.Euler(y, x, 0);
        }

        desiredDistance -= MYInput.GetAxisScrollWheel() * mSpeed;
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        distance = Mathf.Lerp(distance, desiredDistance, Time.deltaTime * 15);
        // Position easing is on only after a right-button press with needDamping set; a left press
        // turns it off.
        if (damping)
        {
            transform.position = Vector3.Lerp(transform.position, target.position - transform.rotation * Vector3.forward * distance, Time.deltaTime * 15);
        }
        else
        {
            transform.position = target.position - transform.rotation * Vector3.forward * distance;
        }
         target.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by 360 only once, then clamps, so the limits decide the final range.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    public void Move(Vector2 offset)
    {
        Vector3 possition = target.position - (target.right * offset.x + target.forward * offset.y);
        // The target moves opposite to offset along its own axes and is held within radius of
        // centerPt.
        target.position = centerPt + Vector3.ClampMagnitude(possition - centerPt, radius);
        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }

    public void CorrectPosition(Vector3 location, Vector3 size)
    {
        target.position = location;
        centerPt = target.position;
        // Half the size diagonal plus 10%: size (4, 3) gives 2.5, then 2.75, so the limits become
        // 2.75, 5.5 and 11, and mSpeed 0.0165.
        float settingdistance = Mathf.Sqrt(size.x * size.x / 4 + size.y * size.y / 4);
        settingdistance = settingdistance + settingdistance / 10;
        minDistance = settingdistance;
        distance = settingdistance * 2;
        maxDistance = settingdistance * 4;
        desiredDistance = distance;
        mSpeed = (maxDistance - minDistance) / 500;

        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }
}
