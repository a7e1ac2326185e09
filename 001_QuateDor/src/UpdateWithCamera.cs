/*
 * Stores the light's starting rotation, then after each frame's camera movement applies the 3D
 * camera's yaw in front of it, ignoring the camera's pitch and roll.
 */
using UnityEngine;

/// <summary>
/// 平行光随三维相机水平转动，保持迎着观察方向照亮（日照分析时由太阳角度控制）
/// </summary>
public class UpdateWithCamera : MonoBehaviour
{
    private Quaternion offset;

    private void Start()
    {
        offset = transform.rotation;
    }

    private void LateUpdate()
    {
        Camera camera = Singleton<HouseDriver>.Instance.CMgr.Camera3D;
        if (Global3D.mode == ViewMode.SunshineAnalysis || camera == null || !camera.enabled) return;
        transform.rotation = Quaternion.Euler(0, camera.transform.eulerAngles.y, 0) * offset;
    }
}
