/*
 * Orbits a camera around target. In LateUpdate, a left-button drag (right button up) changes yaw,
 * scrolling changes a clamped desired distance, and the camera sits distance units behind target
 * along its own forward. RefreshMeath snaps the rig behind target's yaw through Apply. It stores
 * the resulting Euler angles in xOrgin and y so later drags start from that orientation. EnterEdit
 * and ExitEdit switch lag and speed values; heightSmoothLag feeds the height smoothing in Apply.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;


public class CameraMovement : MonoBehaviour
{
    public Transform mTransform;
    public Transform target;
    public Transform center;

    private float distance = 14.14f;
    public float height = 7.0f;

    public float angularSmoothLag = 0.3f;
    public float angularMaxSpeed = 90.0f;

    public float heightSmoothLag = 0.3f;

    float clampHeadPositionScreenSpace = 0.75f;

    private float desiredDistance;
    private float xOrgin;
    private float y;

    private float heightVelocity = 0.0f;
    Camera mCamera;

    public bool CanControl = true;
    public float minDistance = 5f;
    public float maxDistance = 30f;
    public float mSpeed = 0.05f;
    /// <summary>
    /// Setting both makes the new distance take effect at once instead of easing from the old one.
    /// </summary>
    public float Distance
    {
        get
        {
            return distance;
        }
        set
        {
            distance = value;
            desiredDistance = value;
        }
    }
    void Awake()
    {
        mTransform = this.transform;
        mCamera = this.GetComponentInChildren<Camera>(true); 
        ExitEdit();
    }

    public void LateUpdate()
    {
        if (!(bool)target || MYInput.HitUI) return;
        if (mCamera.enabled)
        {
            if(Input.GetMouseButton(0) && !Input.GetMouseButton(1))
            {
                // A drag across the full screen width turns 180°; for example, 100 px on a 1000 px
                // screen turns 18°. Pitch stays at xOrgin.
                y += MYInput.DeltaPos.x / Screen.width * 180f;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(xOrgin, y, 0), Time.deltaTime * 15);
            }
            if (CanControl)
            { 
                desiredDistance -= MYInput.GetAxisScrollWheel()*mSpeed;
                desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
            }
            distance = Mathf.Lerp(distance, desiredDistance, Time.deltaTime * 15);
            transform.position = target.position - transform.rotation * Vector3.forward * distance;
        }
    }

    //全景摄影架构
    public void RefreshMeath()
    {
        Apply(transform, Vector3.zero);
    }
    /// <summary>
    /// Both angles are wrapped to [0, 360) and the plain difference returned, not the shorter arc:
    /// 350 and 10 give 340.
    /// </summary>
    private float AngleDistance(float a, float b)
    {
        a = Mathf.Repeat(a, 360);
        b = Mathf.Repeat(b, 360);

        return Mathf.Abs(b - a);
    }

    void Apply(Transform dummyTarget, Vector3 dummyCenter)
    {
        if (!target)
            return;

        // Resets target onto its parent's origin before its world position is read.
        target.localPosition = Vector3.zero;

        Vector3 centerPos = target.position;
        Vector3 targetCenter = centerPos;

        float originalTargetAngle = target.eulerAngles.y;
        float currentAngle = mTransform.eulerAngles.y;

        float targetAngle = originalTargetAngle;
        currentAngle = targetAngle;

        float currentHeight = mTransform.position.y;

        // One SmoothDamp step per call, so a single Apply only moves part way toward height;
        // ExitEdit's 0.01 lag makes that step nearly complete.
        currentHeight = Mathf.SmoothDamp(currentHeight, height, ref heightVelocity, heightSmoothLag);

        Quaternion currentRotation = Quaternion.Euler(0, currentAngle, 0);
        mTransform.position = targetCenter;
        mTransform.position += currentRotation * Vector3.back * distance;
        mTransform.position = new Vector3(mTransform.position.x, currentHeight, mTransform.position.z);
        mTransform.LookAt(targetCenter);
        // After LookAt the camera is set back along its new forward, so it ends exactly distance
        // from the target.
        mTransform.position = centerPos - mTransform.rotation * Vector3.forward * distance;
        // The Vector3 converts to Vector2 by dropping z, keeping pitch (x) and yaw (y).
        EulerAngles(mTransform.rotation.eulerAngles);
    }

    private void SetUpRotation(Vector3 centerPos, Vector3 headPos)
    {
        Vector3 cameraPos = mTransform.position;
        Vector3 offsetToCenter = centerPos - cameraPos;

        Quaternion yRotation = Quaternion.LookRotation(new Vector3(offsetToCenter.x, 0, offsetToCenter.z));
        Vector3 relativeOffset = Vector3.forward * distance + Vector3.down * height;
        mTransform.rotation = yRotation * Quaternion.LookRotation(relativeOffset);

        Ray centerRay = mCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));
        Ray topRay = mCamera.ViewportPointToRay(new Vector3(0.5f, clampHeadPositionScreenSpace, 1));

        Vector3 centerRayPos = centerRay.GetPoint(distance);
        Vector3 topRayPos = topRay.GetPoint(distance);

        float centerToTopAngle = Vector3.Angle(centerRay.direction, topRay.direction);

        // Degrees of view per unit of height at this distance. Extra downward pitch is added only
        // when the center lies further below than the angle between the center and top rays
        // covers.
        float heightToAngle = centerToTopAngle / (centerRayPos.y - topRayPos.y);
        float extraLookAngle = heightToAngle * (centerRayPos.y - centerPos.y);
        if (extraLookAngle < centerToTopAngle)
        {
            extraLookAngle = 0;
        }
        else
        {
            extraLookAngle = extraLookAngle - centerToTopAngle;
            mTransform.rotation *= Quaternion.Euler(-extraLookAngle, 0, 0);
        }
    }
    public void EnterEdit()
    {
        angularSmoothLag = 0.3f;
        heightSmoothLag = 0.3f;
        angularMaxSpeed = 80f;
    }
    public void ExitEdit()
    {
        angularSmoothLag = 0.01f;
        heightSmoothLag = 0.01f;
        angularMaxSpeed = 10000f;
    }
    void EulerAngles(Vector2 angle)
    {
        xOrgin = angle.x;
        y = angle.y;
    }
}
