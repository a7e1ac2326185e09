/*
 * Holds one drag handle that starts hidden unless the copy view asks for an initial drawing point;
 * a drag start hides it, sets newPoint and clears the copy view's no-show flag.
 */
using UnityEngine;
using QuateDor.ZHouse.UI;

public class StaicPointOncopy : MonoBehaviour
{
    public static StaicPointOncopy instance;
    /// <summary>
    /// 按下产生一个新的点
    /// </summary>
    public bool newPoint;
		
    void Awake()
    {
        // The last instance to wake wins; a second copy overwrites this reference.
        instance = this;
        UIEvent.Get<BeginDrag>(gameObject).action += DragBegin;
    }

    void Start()
    {
        if (!CopyFigure.Instance.OnInitDrawPoint)
            Show(false);
    }

    void Update()
    {
		
    }
    /// <summary>
    /// 显示节点
    /// </summary>
    public void Show(bool bol)
    {
        gameObject.SetActive(bol);
    }


    public void DragBegin(GameObject go)
    {
        Show(false);
        newPoint = true;
        CopyFigure.Instance.IsNoShowStaticPonit = false;
    }

}
