/*
 * The size tips of the doors and windows, one per component, and the switch of the walk-through
 * view that shows or hides them all.
 */
using System.Collections.Generic;
using QuateDor.ZHouse.Data.HouseJson;

public class BoundComponentTipManage : Singleton<BoundComponentTipManage>
{
    public List<BoundComponentTip> BoundComponentTip = new List<BoundComponentTip>();

    public bool IsShow { get; private set; } = true;

    public void SwitchTipShow(bool isShow)
    {
        IsShow = isShow;
        foreach (BoundComponentTip tip in BoundComponentTip)
        {
            tip.gameObject.SetActive(isShow && tip.Wanted);
        }
    }

    /// <summary>
    /// Hides the tips and forgets them; the pool they came from takes them back.
    /// </summary>
    public void ClearComponentTip()
    {
        foreach (BoundComponentTip tip in BoundComponentTip)
        {
            if (tip != null)
            {
                tip.gameObject.SetActive(false);
            }
        }
        BoundComponentTip.Clear();
    }
}
