/*
 * Rotates this UI element each frame to follow the player camera's horizontal heading, turning its
 * forward vector into a 0–360 degree angle and applying the negative of it around Z.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Data;

/// <summary>
/// 控制游戏图标自动旋转
/// </summary>
public class ViewIconControl : MonoBehaviour
{
    private RectTransform _rectTransform;
    private Quaternion _qua = new Quaternion();

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (Singleton<HouseDriver>.Instance.CMgr == null)
        {
            return;
        }
       
        if (Singleton<HouseDriver>.Instance.CMgr.CameraPlayerModel == null)
        {
            return;
        }
        _qua.eulerAngles = new Vector3(0, 0, -MoveDirection());
        _rectTransform.rotation = _qua;
    }

    //第一人称视角的照相机的运动方向
    private float MoveDirection()
    {
        Vector3 dir = Singleton<HouseDriver>.Instance.CMgr.CameraPlayer.gameObject.transform.forward;
        Vector3 vect = new Vector3(dir.x, 0, dir.z);
        // Vector3.Angle gives 0–180, so headings with x ≤ 0 are mirrored; for example, forward (1,
        // 0, 0) gives 90, (-1, 0, 0) gives 270, and (0, 0, 1) gives 360.
        if (vect.x > 0)
        {
            return Vector3.Angle(Vector3.forward, vect.normalized);
        }
        return 360 - Vector3.Angle(Vector3.forward, vect.normalized);
    }

}
