/*
 * Lets the user pick an owner occupation by scrolling a list and confirming. Refresh takes the
 * customer record to fill. Sure turns the scroll position into a row index, stores the matching
 * text in occupation, and reopens CustomerInfo with the record.
 */
using UIControl;
using UnityEngine;
using UnityEngine.UI;

public class OwerOccupation : ZHouseUIPage
{
    private customerInfoClass customerInfo;

    private CustomerSubClass customerSub=new CustomerSubClass();
    public OwerOccupation():base(UIType.Normal,UIMode.NeedBack,UICollider.None)
    {
        uiPath = "prefab/UI/CustomerInfo/OwerOccupation";
    }
    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ClosePage();
        });
        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Sure();
        });
    }
    public override void Refresh()
    {
        if (data!=null)
        {
            customerInfo =data as customerInfoClass;
        }
        else
        {
            // Without page data, a fresh record is created so Sure has an object to write to.
            customerInfo = new customerInfoClass();
        }
    }

    public override void Hide()
    {
        base.Hide();
        GameObject.Destroy(gameObject);
        UIPage.ClosePage<OwerOccupation>();
    }

    void Sure()
    {
        float posy = transform.Find("Bg/OccupationScroll/Content").localPosition.y;
        // Rows are treated as 70 units high after a 350 offset, and the cast truncates toward
        // zero: y = 490 gives (490-350)/70 = 2, and y = 300 gives -0.71, which becomes 0.
        int listNum = (int)((posy-350)/70);
        customerInfo.occupation=customerSub.ReturnBenRoom(listNum, CustomerReturnType.OwerOccupation);
        UIPage.ShowPage<CustomerInfo>(customerInfo);
    }
}
