/*
 * Caps the first-person camera's local height at 0.9 every frame, and moves it once to a room's
 * centre.
 */
using UnityEngine;

/// <summary>
/// 第一,第三视角切换时引起第一视角视线跳动的问题，通过每帧对相机高度进行调整解决
/// </summary>
public class CameraRepair : MonoBehaviour

{

    public static CameraRepair instance = null;
    private const float OrginY = 0.9f;

    public Vector3 OrginPos = Vector3.zero;

    void Awake()
    {
        instance = this;
        OrginPos = transform.position;
    }

    public void SetPlayerPostion(Vector3 roomCenter)
    {
        // Acts only while the position still equals the one stored in Awake, so later calls do
        // nothing.
        if (transform.position == OrginPos)
            transform.position = new Vector3(roomCenter.x, OrginY, roomCenter.z);
    }

    void Update()
    {
        if (transform.localPosition.y > OrginY)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, OrginY, transform.localPosition.z);
        }
    }
}
