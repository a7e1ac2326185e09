/*
 * Shows a bare pipe as its SVG icon and keeps that icon and any 3D prefab aligned to the model's
 * centre, axis and size.
 */
using QuateDor.ZHouse.Models;
using UnityEngine;
using QuateDor.ZHouse.Helper;


public class BarePipeView : BoundComponentView {
   
    public BarePipeView(BoundComponent boundComponent) : base(boundComponent) {
        // The base constructor ran while isShowIcon was still false, so the icon is enabled and
        // built here.
        isShowIcon = true;
        if (isShowIcon) {
            InitImage();
        }
    }
    public override void Draw2D() {
        //componetIcon更新
        if (componentIcon != null) {
            Vector3 center = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            componentIcon.transform.position = center;
            componentIcon.transform.right = boundComponent.Axis;
            componentIcon.transform.localScale = boundComponent.Size;
        }
        if (prefab != null) {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }
}
