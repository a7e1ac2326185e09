/*
 * The floating size tip of a door or window in the walk-through view: its width and height in
 * millimetres at the component's centre and, when its controller is given, the distances to the
 * wall ends beside it. It shows only while it is wanted and the tip switch is on.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

namespace QuateDor.ZHouse.Data.HouseJson
{
    public class BoundComponentTip : MonoBehaviour
    {
        public string BoundComponentId = string.Empty;
        public Text SizeText;

        public bool Wanted { get; private set; }

        public void SetTipSizeAndData(BoundComponent com)
        {
            BoundComponentId = com.Id;
            SizeText.text = com.Wdith.Round2Int() + "×" + com.High.Round2Int();
            transform.position = com.Center;
            transform.right = com.Axis;
        }

        public void ShowTip(bool isShow, BoundComponent com, DoorAndWindowController controller = null)
        {
            Wanted = isShow;
            SetTipSizeAndData(com);
            Margin[] margins = controller == null || controller.MarginCtrl == null ? null : controller.MarginCtrl.margins;
            if (margins != null && margins[0] != null && margins[1] != null)
            {
                SizeText.text += "\n" + margins[0].distance.Round2Int() + " | " + margins[1].distance.Round2Int();
            }
            gameObject.SetActive(isShow && Singleton<BoundComponentTipManage>.Instance.IsShow);
        }
    }
}
