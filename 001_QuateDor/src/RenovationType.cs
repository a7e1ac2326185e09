/*
 * Picker dialog that sets a customer's house type from three scrolled columns for bedrooms, living
 * rooms and toilets. Refresh keeps the customerInfoClass passed in, or creates a new one when none
 * is given. Sure turns each column's scroll position into an index, combines the three
 * CustomerSubClass results into houseType and opens CustomerInfo with the updated object.
 */
using System;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RenovationType : ZHouseUIPage
{
    private customerInfoClass customerInfo;
    private CustomerSubClass customerSub = new CustomerSubClass();

    public RenovationType() : base(UIControl.UIType.Normal, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/CustomerInfo/RenovationType";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Bg/OffBtn").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ClosePage();
        });

        gameObject.transform.Find("Bg/SureBtn").GetComponent<Button>().onClick.AddListener(delegate {
            Sure();
        });
    }

    public override void Refresh()
    {
        if (data != null)
        {
            customerInfo = data as customerInfoClass;
        }
        else
        {
            customerInfo = new customerInfoClass();
        }
    }

    public override void Hide()
    {
        base.Hide();

        UnityEngine.Object.Destroy(gameObject);
        // After the object is destroyed, this page type is also closed through UIControl.
        UIControl.UIPage.ClosePage<RenovationType>();
    }

    private void Sure()
    {
        // Rows are 70 units apart, with 350 as the offset of the first row. A y of 490 gives
        // (490-350)/70 = 2, y 385 gives 0.5 truncated to 0, and positions just below 350 also
        // truncate to 0.
        int bedIndex = (int)((transform.Find("Bg/BedScroll/Content").localPosition.y - 350) / 70);
        int liveIndex = (int)((transform.Find("Bg/LiveScroll/Content").localPosition.y - 350) / 70);
        int tolletIndex = (int)((transform.Find("Bg/tolletScroll/Content").localPosition.y - 350) / 70);

        customerInfo.houseType = customerSub.ReturnBenRoom(bedIndex,CustomerReturnType.BedRoom) + customerSub.ReturnBenRoom(liveIndex,CustomerReturnType.liveRoom) + customerSub.ReturnBenRoom(tolletIndex,CustomerReturnType.Tollet);

        UIControl.UIPage.ShowPage<CustomerInfo>(customerInfo);
    }
}
