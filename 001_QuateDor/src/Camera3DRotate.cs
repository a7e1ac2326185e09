/*
 * During a view-switch animation, keeps the camera at a fixed distance in front of a point or a
 * moving target while other code turns it.
 */
using UnityEngine;

/// <summary>
/// 平面与三维切换动画中，让动画相机边转向边围绕目标点保持距离
/// </summary>
public class Camera3DRotate : MonoBehaviour
{
    public bool RotateChange;

    private float distance;
    private Transform target;
    private Vector3 targetPosition;

    public void GoToTargetPostion(float distance, Transform target)
    {
        // With no target (an object without edit markers) the camera keeps to the point it faces.
        GoToTargetPostion(distance, target ? target.position : transform.position + transform.rotation * Vector3.forward * distance);
        // Assigned after the call, because the Vector3 overload clears target. This lets
        // LateUpdate follow the transform as it moves.
        this.target = target;
    }

    public void GoToTargetPostion(float distance, Vector3 position)
    {
        this.distance = distance;
        target = null;
        targetPosition = position;
        RotateChange = true;
    }

    private void LateUpdate()
    {
        if (!RotateChange || !GetComponent<Camera>().enabled) return;
        if (target != null) targetPosition = target.position;
        transform.position = targetPosition - transform.rotation * Vector3.forward * distance;
    }
}
