/*
 * Singleton holding the transform that CameraFollow tracks.
 */
using UnityEngine;
 
public class CameraHelper:Singleton<CameraHelper> 
{
    public Transform cameraFollowTransform;
}
