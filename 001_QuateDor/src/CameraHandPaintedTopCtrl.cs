/*
 * Pans and zooms an orthographic top-down camera. Drags move a target position held at
 * targetHeight, and scrolling changes a target size clamped to [minSize, maxSize]. Each frame the
 * transform and orthographicSize ease toward those targets. MoveTo and LerpOrthographicSize only
 * set targets, while SetCameraSize applies the size at once.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using DG.Tweening;

public class CameraHandPaintedTopCtrl : MonoBehaviour
{
    public float size;

    public float targetHeight = 7f;
    public float minSize = 1.5f;
    public static int maxSize = int.MaxValue;

    Camera myCamera;

    /// <summary>
    /// Starts at the origin, so until MoveTo or a drag sets it the camera eases toward the origin.
    /// </summary>
    private Vector3 positon;


    private void Awake()
    {
        myCamera = GetComponentInChildren<Camera>(true);
    }

    private void LateUpdate()
    {
        if (!myCamera.enabled || MYInput.HitUI || !HandPaintedPanel.Instance.PerspectiveHandPaintedUI.IsTopCamera || HandPaintedPanel.Instance.PerspectiveHandPaintedUI.PerspectiveExportView.gameObject.activeInHierarchy)
            return;
        Vector2 v2 = MYInput.GetSingleMove();
        if (v2 != Vector2.zero)
        {
            // The camera moves against the drag, 0.01 units per input unit. Easing with deltaTime
            // × 15 closes 25% of the gap per frame at 60 fps.
            positon -= (transform.right * v2.x + transform.up * v2.y) * 0.01f;
            positon.y = targetHeight;
        }
        transform.position = Vector3.Lerp(transform.position, positon, Time.deltaTime * 15);
        size -= MYInput.GetAxisScrollWheel() * 0.01f;
        size = Mathf.Clamp(size, minSize, maxSize);
        myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, size, Time.deltaTime * 15);
        HandPaintedPanel.Instance.PerspectiveHandPaintedUI.FollowCameraPosition(size);
    }
    public void LerpOrthographicSize(float cameraSize)
    {
        size = Mathf.Clamp(cameraSize, minSize, maxSize);
    }
    public void SetCameraSize(float cameraSize)
    {
        size = cameraSize;
        if (myCamera == null)
        {
            myCamera = GetComponentInChildren<Camera>(true);
        }
        myCamera.orthographicSize = cameraSize;
    }
    public void MoveTo(Vector3 location)
    {
        positon = new Vector3(location.x, targetHeight, location.z);
    }
}
