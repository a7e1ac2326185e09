/*
 * Keeps the magnifier from sitting under the pointer by jumping it to the mirrored horizontal
 * position when the pointer comes near.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnifierGlassMove : MonoBehaviour
{
    RawImage rawImage;
    // Use this for initialization
    void Start()
    {
        rawImage = GetComponent<RawImage>();
    }

    void FixedUpdate()
    {
        if (rawImage.enabled == true)
        {
            Vector2 pos = CanvasSetting.GetUILocalPoint(Input.mousePosition);
            Vector2 rectPos = (transform as RectTransform).anchoredPosition;
            pos = new Vector2(CanvasSetting.GetScreenSize.x / 2 + pos.x, pos.y - CanvasSetting.GetScreenSize.y / 2);
            // Within a 100-unit box around the glass, its x is mirrored across the screen width.
            // For example, on a 1080-wide screen, x 150 becomes 930.
            if (rectPos.x - 100 < pos.x && rectPos.y + 100 > pos.y && rectPos.x + 100 > pos.x && rectPos.y - 100 < pos.y)
            {
                (transform as RectTransform).anchoredPosition = new Vector3(CanvasSetting.GetScreenSize.x - rectPos.x, rectPos.y);
            }
        }
    }
}
