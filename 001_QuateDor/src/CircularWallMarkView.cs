/*
 * Wall mark shown with its SVG icon, which is enabled and built once the WallMarkView constructor
 * has run.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 墙Mark，用来显示哪些墙属于这个房间
/// </summary>
public class CircularWallMarkView : WallMarkView {

    public CircularWallMarkView(BoundComponent boundComponent) : base(boundComponent) {

        isShowIcon = true;
        if (isShowIcon) {
            InitImage();
        }

    }

}
