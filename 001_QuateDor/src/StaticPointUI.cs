/*
 * Shows or hides the on-screen marker from which a new drawing point is dragged; starting a drag
 * hides it, sets newPoint and broadcasts DrawCreatePoint.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.UI;

public class StaticPointUI : MonoBehaviour
{
    private static StaticPointUI instance;

    public bool newPoint = false;

    public static StaticPointUI Instance
    {
        get
        {
            return instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
        //开始拖拽点
        UIEvent.Get<BeginDrag>(gameObject).action += BeginDragPoint;
        Show(false);
    }

    public void Show(bool isShow)
    {
        if (isShow)
        {
            // A show request while CopyFigure's flag is set returns early and leaves the marker as
            // it was.
            if (CopyFigure.Instance.IsNoShowStaticPonit)
            {
                return;
            }
        }
        gameObject.SetActive(isShow);
        if (isShow)
        {
            DrawPointController dc = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            if (dc != null)
            {
                // After activating, the marker is hidden again if the draw point's center differs
                // from Config3D.UnInitVector3 by more than 0.001. It is then shown again if
                // UIManager's Points position still equals that value.
                if (!dc.DrawPoint.Center.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
                {
                    gameObject.SetActive(false);
                }
                if (UIManager.Instance.Points != null)
                {
                    if (UIManager.Instance.Points.position.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
                    {
                        gameObject.SetActive(isShow);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 准备创建点
    /// </summary>
    /// <param name="go"></param>
    void BeginDragPoint(GameObject go)
    {
        Show(false);
        newPoint = true;
        EventDispatcher.Trigger("DrawCreatePoint");
    }
}
