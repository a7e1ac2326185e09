/*
 * Straight ladder view drawn through PillarBaseView.Draw2D; the constructor turns the icon on and
 * calls InitImage.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Core;
using QuateDor.ZHouse.Utils;
using DG.Tweening;
using QuateDor.ZHouse;
using UnityEngine.UI;

public class StraightLadderView : PillarBaseView
{
    public StraightLadderView(BoundComponent boundComponent) : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }


}
