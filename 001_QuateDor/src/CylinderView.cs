/*
 * Pillar view for a cylinder that also shows the component's SVG icon, built after the base
 * constructor finishes.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 圆柱组件显示
/// </summary>
public class CylinderView : PillarBaseView {
    public CylinderView(BoundComponent boundComponent) : base(boundComponent) {
        isShowIcon = true;
        if (isShowIcon) {
            InitImage();
        }
    }
    
}
