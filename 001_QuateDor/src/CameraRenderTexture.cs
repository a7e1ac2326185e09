/*
 * Post-processes every rendered frame, in the editor as well, by copying the camera image through
 * a drawing material fetched once from ResourcesHelper.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraRenderTexture : MonoBehaviour {
    public Material Mat;
    private void Awake()
    {
        //我们调用专门创建的材质来绘制屏幕
        Mat = Singleton<ResourcesHelper>.Instance.DrawingFrameMat();
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.ClearRandomWriteTargets();
        Graphics.Blit(source, destination, Mat);
    }
}
