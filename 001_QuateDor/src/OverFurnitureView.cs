/*
 * Extends furniture Update3D with a completion callback. After an active update, UpdateEnd fires
 * when a 0.01-second dummy tween completes.
 */
using DG.Tweening;
using UnityEngine;
using QuateDor.ZHouse.Models;

public class OverFurnitureView : FurnitureView
{
    public System.Action UpdateEnd;
    public OverFurnitureView(QuateDor.ZHouse.Models.Furniture Furniture)
        : base(Furniture)
    {

    }

    public override void Update3D(bool active)
    {
        base.Update3D(active);
        if (active)
        {
            float temp = 0;
            // The tween only animates a local, which defers UpdateEnd until after the current
            // update. An unset UpdateEnd is skipped.
            DOTween.To(() => temp, x => temp = x, 1, 0.01f).OnComplete(() =>
             {
                 if (UpdateEnd != null)
                 {
                     UpdateEnd();
                 }
             });
        }

    }


}
