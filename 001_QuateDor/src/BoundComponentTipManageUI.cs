/*
 * Toggle button for the bound-component tips. Each click flips open, passes it to the
 * BoundComponentTipManage singleton and swaps between the active and normal sprites. OpenSwichTip
 * forces the open state. On iPhone X, Awake also lowers the button by iPhoneXOffset.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;

public class BoundComponentTipManageUI : MonoBehaviour
{
    public Sprite butNormal;
    public Sprite butActive;
    private Button thisbutton;
    private Image thisimage;
    /// <summary>
    /// Starts true, so the first click turns the tips off.
    /// </summary>
    private bool open = true;
    private void Awake()
    {
        thisbutton = this.GetComponent<Button>();
        thisimage = this.GetComponent<Image>();
        thisbutton.onClick.AddListener(SwichTipShow);
        if (HouseDrawingModel.IsiPhoneX == true)
            {
                this.transform.localPosition -= new Vector3(0, HouseDrawingModel.iPhoneXOffset, 0);
            }
    }
    private void ChangeSprite(Sprite sprite)
    {
        thisimage.sprite = sprite;
    }
    public void OpenSwichTip()
    {
        open = true;
        Singleton<BoundComponentTipManage>.Instance.SwitchTipShow(open);
        ChangeSprite(butActive);
    }
    private void SwichTipShow()
    {
        open = !open;
        Singleton<BoundComponentTipManage>.Instance.SwitchTipShow(open);
        if (open)
        {
            ChangeSprite(butActive);
        }
        else
        {
            ChangeSprite(butNormal);
        }
    }
}
