/*
 * Socket marker drawn entirely through WallMarkView, which places its icon against the aligned
 * wall; the constructor enables the icon and calls InitImage.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Core;
using UnityEngine.UI;
using QuateDor.ZHouse.Utils;
using DG.Tweening;
using SVGImporter;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse;

public class SocketView :WallMarkView
{
    public SocketView (BoundComponent boundComponent ):base(boundComponent)
    {
        isShowIcon=true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}
