/*
 * A WallMarkView subclass whose constructor only turns the icon on and creates it with InitImage.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class EntranceGuardView : WallMarkView
{
    public EntranceGuardView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}
