/*
 * UI page that loads the PhotoManager prefab in HideOther mode. Awake wires nothing, and hiding
 * the page runs the base hide and then destroys its game object.
 */
using System;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;
using UnityEngine.UI;

public class PhotoManager : ZHouseUIPage
{
    public PhotoManager() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/PhotoManager";

    }

    public override void Awake(GameObject go)
    {
    }
   
    public override void Hide()
    {
        base.Hide();

        UnityEngine.Object.Destroy(gameObject);
    }
    

}
