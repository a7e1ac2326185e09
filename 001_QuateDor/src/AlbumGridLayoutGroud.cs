/*
 * Sizes the cells of the attached grid so that a fixed number of square columns exactly fills the
 * canvas reference width.
 */
using UnityEngine;
using UnityEngine.UI;



public class AlbumGridLayoutGroud : MonoBehaviour
{
    /// <summary>
    /// 设置框体的大小
    /// </summary>
    public void SetGroudHeight()
    {
    }


    public void SetGridLayoutGroudSize()
    {
        GridLayoutGroup comRect = this.GetComponent<GridLayoutGroup>();
        if (comRect != null)
        {
            // Example: width 750, padding 20 and 20, 3 columns and spacing 10 give (750-40-20)/3 =
            // 230. The width stays zero until CanvasSetting.Start has run.
            float size = ((CanvasSetting.GetScreenSize.x  -comRect.padding.left-comRect.padding.right) - (comRect.constraintCount - 1) * comRect.spacing.x) / comRect.constraintCount;
            comRect.cellSize = new Vector2(size, size);
        }
    }
}
