/*
 * Each physics step, moves the object 10% of the way toward the CameraHelper follow target's X and
 * Z, held at height 50.
 */
using UnityEngine;
 
public class CameraFollow : MonoBehaviour {
    public CameraFollow() { }
 
    void FixedUpdate()
    {
        if(CameraHelper.Instance==null || CameraHelper.Instance.cameraFollowTransform==null)
        {
            return;
        }
        Vector3 temp = new Vector3(CameraHelper.Instance.cameraFollowTransform.position.x, 50, CameraHelper.Instance.cameraFollowTransform.position.z);
        transform.position = Vector3.Lerp(transform.position, temp, 0.1f);
    }
}
