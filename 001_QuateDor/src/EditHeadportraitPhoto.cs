/*
 * Shows an incoming photo scaled to cover a 750-unit view. It then captures the centred square of
 * the rendered screen, shrinks it to 200 pixels wide and subtracts a mask to make the avatar
 * thumbnail. CutoutImage must finish before Thumb is read or SavePhotoDataToLocal writes the PNG
 * into a folder named for the current user.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑头像图片
/// </summary>
public class EditHeadportraitPhoto : TakePhotoComponent
{
    private Texture2D m_Image;//原始图片
    private Texture2D m_thumb;//头像截取图片
    private Texture2D m_mask;

    public Texture2D Thumb { get { return m_thumb; } }

    string LocalPhotoDirectory
    {
        get
        {
            // Each user id gets its own folder, so different accounts on one device keep separate
            // avatar files.
            return Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id;
        }
    }

        /// <summary>
    /// 获取从哪进入的类型
    /// </summary>
    
    public TakePhotoNativeType GetTakePhotoType
    {
        get { return m_TakePhotoNativeType; }
    }
        /// <summary>
        /// 保存本地
        /// </summary>
    public void SavePhotoDataToLocal()
    {
        string loadPath = LocalPhotoDirectory + "/" + "UserHeadportraitPhoto.PNG";
        Directory.CreateDirectory(LocalPhotoDirectory);
        // File.Create overwrites any earlier avatar. m_thumb must already exist, so this is only
        // valid after CutoutImage has finished.
        FileStream file = File.Create(loadPath);
        file.Write(m_thumb.EncodeToPNG(), 0, m_thumb.EncodeToPNG().Length);
        file.Flush();
        file.Close();
    }

    protected override void OpenNewPage(Texture2D texture)
    {
        transform.Find("Scroll View").gameObject.SetActive(true);
        transform.Find("Select&Cancel_Panel").gameObject.SetActive(true);
        transform.Find("LoadDevicePhoto_Panel").gameObject.SetActive(false);
        // The mask texture sets the thumbnail's size and is subtracted from it pixel by pixel.
        m_mask = (transform.Find("Mask_Image").GetComponent<Image>().mainTexture as Texture2D);
        StartProcessingImage(texture);
    }

    /// <summary>
    /// 开始处理图片
    /// </summary>
    /// <param name="texture"></param>
    private void StartProcessingImage(Texture2D texture)
    {
        m_Image = texture;
        Vector2 rectSize = Vector2.zero;
        Image currentImage = transform.Find("Scroll View/Viewport/Content").GetComponent<Image>();
        float ratio = (float)m_Image.height / m_Image.width;
        float scale = 0;//缩放比例
        // Scales the shorter side to 750 so the image covers the view. For example, 1500x1000
        // gives ratio 0.67, scale 0.75 and a size of 1125x750. A square image takes the else
        // branch.
        if (ratio>1)
        {
            //竖屏
            scale = 750f/ m_Image.width;
        }
        else
        {
            //横屏
            scale = 750f / m_Image.height;
        }
        rectSize =new Vector2(m_Image.width* scale, m_Image.height* scale) ;
        currentImage.gameObject.GetComponent<RectTransform>().sizeDelta = rectSize;
        currentImage.sprite = Sprite.Create(m_Image, new Rect(0, 0, m_Image.width, m_Image.height), Vector2.zero);
    }
    /// <summary>
    /// 图片剪切
    /// </summary>
    public IEnumerator CutoutImage()
    {
        // Waits until rendering has finished so that ReadPixels copies the completed frame with
        // the photo where the user placed it.
        yield return new WaitForEndOfFrame();
        Texture2D image = new Texture2D(Screen.width, Screen.width);

        m_thumb = new Texture2D(m_mask.width, m_mask.height);
        // This offset centres a screen-width square vertically. On a 1080x1920 screen it is
        // 960-540 = 420, so rows 420 to 1499 are read.
        int cutOutSize = Screen.height / 2 - Screen.width / 2;
        image.ReadPixels(new Rect(0, cutOutSize, Screen.width, Screen.width), 0, 0);
        image.Apply();
        //使用像素比例进行图片压缩
        if (image.width > 200)
        {
            // For example, a width of 1080 gives a ratio of 5.4 and a 200x200 result.
            float scaleRatio = image.width / 200f;//缩放比例
            Texture2D scaledImage = ScaleTexture(image, scaleRatio);
            Destroy(image);
            image = scaledImage;
        }
        for (int w = 0; w <= m_mask.width - 1; w++)
        {
            for (int h = 0; h <= m_mask.height - 1; h++)
            {
                Color pixel = default(Color);
                // Only the mask-sized region from the bottom-left corner is used. Each channel of
                // the mask pixel is subtracted from the captured pixel.
                pixel = image.GetPixel(w, h) - m_mask.GetPixel(w, h);
                m_thumb.SetPixel(w, h, pixel);

            }
        }
        m_thumb.Apply();
        Destroy(image);
    }
    /// <summary>
    /// 图片变形-图片压小
    /// </summary>
    /// <param name="source"></param>
    /// <param name="scaleRatio"></param>
    /// <returns></returns>
    private Texture2D ScaleTexture(Texture2D source, float scaleRatio)
    {
        Texture2D result = new Texture2D((int)(source.width / scaleRatio), (int)(source.height / scaleRatio), source.format, false);
        for (int i = 0; i < result.height; i++)
        {
            for (int j = 0; j < result.width; j++)
            {
                // Samples the source at normalized coordinates, so result pixel (j, i) gets a
                // bilinear blend around the matching spot in the source.
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();

        return result;
    }
}
