/*
 * Three-column house-type picker with the same layout as RenovationType, but it fills a
 * houseInfoClass instead. Refresh keeps the houseInfoClass passed in, or creates one when none is
 * given. Sure converts the three scroll positions into indexes, stores the combined result in
 * houseType, logs it and opens HouseInfo with the updated object.
 */
using System;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RenovationTypeCreatHouse : ZHouseUIPage
{
    private houseInfoClass HouseRenvotion;
    private CustomerSubClass customerSub = new CustomerSubClass();

    public RenovationTypeCreatHouse() : base(UIControl.UIType.Normal, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        // Shares its prefab path with RenovationType, so the Bg/BedScroll, LiveScroll and
        // tolletScroll paths used in Sure come from that same prefab.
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
            HouseRenvotion = data as houseInfoClass;
        }
        else
        {
            HouseRenvotion = new houseInfoClass();
        }
    }

    public override void Hide()
    {
        base.Hide();

        UnityEngine.Object.Destroy(gameObject);
        // Besides destroying the object, this page type is closed through UIControl.
        UIControl.UIPage.ClosePage<RenovationTypeCreatHouse>();
    }

    private void Sure()
    {
        // Index = (content y - 350) / 70, truncated toward zero: y 420 gives 1 and y 560 gives 3.
        int bedIndex = (int)((transform.Find("Bg/BedScroll/Content").localPosition.y - 350) / 70);
        int liveIndex = (int)((transform.Find("Bg/LiveScroll/Content").localPosition.y - 350) / 70);
        int tolletIndex = (int)((transform.Find("Bg/tolletScroll/Content").localPosition.y - 350) / 70);

        // ReturnBenRoom is called once per column with that column's CustomerReturnType, and the
        // three results are combined with + into houseType.
        HouseRenvotion.houseType = customerSub.ReturnBenRoom(bedIndex,CustomerReturnType.BedRoom) + customerSub.ReturnBenRoom(liveIndex,CustomerReturnType.liveRoom) + customerSub.ReturnBenRoom(tolletIndex,CustomerReturnType.Tollet);
        Debug.Log(HouseRenvotion.houseType);
        UIControl.UIPage.ShowPage<HouseInfo>(HouseRenvotion);
    }
}
