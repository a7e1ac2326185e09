/*
 * Orthographic plan camera that eases each frame toward a target ground position and a target
 * orthographic size. Single-finger drags shift the target and the scroll wheel changes the size,
 * unless input is locked or over UI. MoveTo and LerpOrthographicSize only set targets, while Move
 * and SetOrthographicSize also jump at once.
 */
using UnityEngine;

/// <summary>
/// 平面相机：单指平移、双指或滚轮缩放，平滑移到目标位置与大小
/// </summary>
public class Camera2DCtrl : MonoBehaviour
{
    /// <summary>
    /// 绘制墙、选中构件时相机不随手指移动
    /// </summary>
    public static bool unControllable;
    public static int maxSize = 16;
    public static float size = 5f;

    public float targetHeight = 7f;
    public float minSize = 1.5f;

    private Camera myCamera;
    private Vector3 positon;

    /// <summary>
    /// 相机正下方地面上的点
    /// </summary>
    public Vector3 Positon
    {
        get { return new Vector3(positon.x, 0, positon.z); }
    }

    private void Awake()
    {
        myCamera = GetComponent<Camera>();
        positon = transform.position;
        targetHeight = positon.y;
    }

    private void LateUpdate()
    {
        if (!myCamera.enabled) return;
        if (!unControllable && !MYInput.HitUI)
        {
            Vector2 move = MYInput.GetSingleMove();
            if (move != Vector2.zero)
            {
                // Turns screen pixels into world units, since the visible height is twice the
                // orthographic size. For example, size 5 on a 1000-pixel screen moves 0.01 per
                // pixel, and subtracting makes the view follow the finger.
                positon -= (transform.right * move.x + transform.up * move.y) * (2f * myCamera.orthographicSize / Screen.height);
                positon.y = targetHeight;
            }
            size -= MYInput.GetAxisScrollWheel() * 0.01f;
        }
        // The clamp runs even while input is locked, so a size set from outside is also kept
        // between minSize and maxSize.
        size = Mathf.Clamp(size, minSize, maxSize);
        transform.position = Vector3.Lerp(transform.position, positon, Time.deltaTime * 15);
        myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, size, Time.deltaTime * 15);
    }

    public void MoveTo(Vector3 location)
    {
        positon = new Vector3(location.x, targetHeight, location.z);
    }

    public void Move(Vector3 location)
    {
        MoveTo(location);
        transform.position = positon;
    }

    public void SetCenter(Vector3 center)
    {
        Move(center);
    }

    public void LerpOrthographicSize(float cameraSize)
    {
        size = cameraSize;
    }

    public void SetOrthographicSize(int cameraSize)
    {
        size = cameraSize;
        myCamera.orthographicSize = cameraSize;
    }

    /// <summary>
    /// 从三维回到平面前，把相机抬到三维相机与目标的距离，使过渡动画平顺
    /// </summary>
    public void RefreshPosition(float distance)
    {
        targetHeight = distance;
        positon.y = distance;
        transform.position = positon;
    }
}
