/*
 * Orbit camera placed each frame at the given distance behind the target, along the rotation built
 * from pitch y and yaw x. Drags change the angles and the wheel changes the target distance, while
 * the actual distance eases toward it.
 */
using UnityEngine;

/// <summary>
/// 三维相机：绕目标点旋转（单指拖动）与推拉（双指或滚轮）
/// </summary>
public class Camera3DCtrl : MonoBehaviour
{
    public Transform target;
    public float distance = 20f;
    public float minDistance = 5f;
    public float maxDistance = 60f;
    public float mSpeed = 0.05f;

    /// <summary>
    /// 三维中选中家具时相机不可操作
    /// </summary>
    public bool controllable = true;

    private float x;
    private float y = 45f;
    private float desiredDistance;

    public void SetUp(Transform target)
    {
        this.target = target;
        desiredDistance = distance;
        Apply();
    }

    /// <summary>
    /// 首次进入三维时相机才激活：目标点取平面相机居中的户型中心
    /// </summary>
    private void OnEnable()
    {
        if (target) target.position = Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().Positon;
    }

    private void LateUpdate()
    {
        if (!target) return;
        if (controllable && !MYInput.HitUI && GetComponent<Camera>().enabled)
        {
            Vector2 move = MYInput.GetSingleMove();
            x += move.x / Screen.width * 180f;
            // Dragging across the full screen width turns the view 180 degrees. Pitch stays
            // between 10 and 89, so the view stays above the horizon and short of looking straight
            // down.
            y = Mathf.Clamp(y - move.y / Screen.height * 180f, 10f, 89f);
            desiredDistance = Mathf.Clamp(desiredDistance - MYInput.GetAxisScrollWheel() * mSpeed, minDistance, maxDistance);
        }
        // distance eases toward desiredDistance, which SetUp resets to the current distance.
        distance = Mathf.Lerp(distance, desiredDistance, Time.deltaTime * 15);
        Apply();
    }

    private void Apply()
    {
        transform.rotation = Quaternion.Euler(y, x, 0);
        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }
}
