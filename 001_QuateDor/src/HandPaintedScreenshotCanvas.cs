/*
 * The frame of the hand-painted drawings: a canvas on the Screenshot layer that the screenshot
 * camera renders. A view's camera image fills Photo. For an export, Thum can show, in the corner,
 * the last image taken from another camera: the top view beside the perspective or the bird's eye
 * view, and the bird's eye view beside the top view.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandPaintedScreenshotCanvas : MonoBehaviour
{
    public RawImage Photo;
    public RawImage Thum;
    private Camera lastCamera;
    private Texture2D lastTexture;
    private Texture2D otherTexture;

    public Canvas Canvas
    {
        get { return GetComponent<Canvas>(); }
    }

    /// <summary>
    /// Returns the framed image without the thumbnail; cameraTexture is the camera's own image.
    /// </summary>
    public Texture2D GetScreenshotCameraTexture(Camera camera, out Texture2D cameraTexture)
    {
        return Capture(camera, false, out cameraTexture);
    }

    public Texture2D GetExportToPhotoAlbumTexture(Camera camera, bool showThum, bool wallTransparent)
    {
        Singleton<HouseDriver>.Instance.CMgr.SetWallApha(wallTransparent ? 120 : 255);
        Texture2D cameraTexture;
        return Capture(camera, showThum, out cameraTexture);
    }

    private Texture2D Capture(Camera camera, bool showThum, out Texture2D cameraTexture)
    {
        CameraManager cameras = Singleton<HouseDriver>.Instance.CMgr;
        cameraTexture = cameras.CaptureCamera(camera);
        if (camera != lastCamera)
        {
            otherTexture = lastTexture;
            lastCamera = camera;
        }
        lastTexture = cameraTexture;
        Photo.texture = cameraTexture;
        Thum.texture = otherTexture;
        Thum.gameObject.SetActive(showThum && otherTexture != null);
        return cameras.CaptureCamera(Canvas.worldCamera);
    }
}
