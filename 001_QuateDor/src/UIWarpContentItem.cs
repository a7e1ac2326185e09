/*
 * One recycled list row: setting Index moves it to that index's position, names it by index (7
 * becomes 07, 12 stays 12) and asks the owner to fill it, while fresh refills it without moving.
 * WarpContent must be set first, since both dereference it, and negative indexes are never filled.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class UIWarpContentItem : MonoBehaviour
{
    private int index = 0;

    private UIWarpContent warpContent;

    private void OnDestroy()
    {
        warpContent = null;
    }

    public UIWarpContent WarpContent
    {
        set
        {
            warpContent = value;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
            transform.localPosition = warpContent.getLocalPositionByIndex(index);
            gameObject.name = (index < 10 ? "0" + index : string.Empty + index);
            if (warpContent.onInitializeItem != null && index >= 0)
            {
                warpContent.onInitializeItem(gameObject, index);
            }
        }
    }

    public void fresh()
    {
        if (warpContent.onInitializeItem != null && index >= 0)
        {
            warpContent.onInitializeItem(gameObject, index);
        }
    }
}
