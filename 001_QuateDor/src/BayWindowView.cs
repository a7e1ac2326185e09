/*
 * Draws a bay window as an SVG icon over a quad mesh, and places its 3D model pushed out from the
 * wall it is aligned to. Draw2D, Refresh and Update3D each set the prefab's scale and rotation
 * when it exists. When the aligned wall is found, they also shift its centre by the wall's
 * thickness along the left perpendicular of the axis. The mesh comes from the DoorAndWindowView
 * constructor, which runs before InitImage calls Draw2D here.
 */
using System.Linq;
using QuateDor.ZHouse.Models;
using UnityEngine;
using QuateDor.ZHouse.Helper;

/// <summary>
/// 飘窗
/// </summary>
public class BayWindowView : DoorAndWindowView {
    public BayWindowView(BayWindow boundComponent) : base(boundComponent) {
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
            // The quad sits 0.001 below the bounds and is rebuilt only while an icon exists.
            MeshHelper.SetQuadMesh(ref mesh, boundComponent.bounds.ToList().OffsetToVector3(new Vector3(0, -0.001f, 0)));
        }
        if (prefab != null) {
            prefab.transform.localScale = boundComponent.Size;

            prefab.transform.position = boundComponent.Center; 
            var WallTemp = HouseHelper.House.FindCurrentLevelWall((boundComponent as BayWindow).AlignId);
            if (WallTemp != null) {
                // For axis (1,0,0) the offset is (0,0,1), so a wall 0.24 thick moves the model
                // 0.24 along +Z. If no wall is found on the current level, the model stays at the
                // centre.
                Vector3 offset = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
                prefab.transform.position = boundComponent.Center + offset * WallTemp.Tickness;
            }
            prefab.transform.right = boundComponent.Axis;
        }
    }
    public override void Refresh() {

        Draw2D();
        if (prefab != null) {
            prefab.transform.localScale = boundComponent.Size;

            prefab.transform.position = boundComponent.Center;
            var WallTemp = HouseHelper.House.FindCurrentLevelWall((boundComponent as BayWindow).AlignId);
            if (WallTemp != null) {
                Vector3 offset = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
                prefab.transform.position = boundComponent.Center + offset * WallTemp.Tickness;
            }
            prefab.transform.right = boundComponent.Axis;
            
        }
      
    }

    public override void Update3D(bool active) {
        // The base sets position and rotation from the bounds; both are overwritten below with the
        // wall offset and the model axis.
        base.Update3D(active);
        if (prefab != null) {
            prefab.transform.localScale = boundComponent.Size;

            prefab.transform.position = boundComponent.Center;
            var WallTemp = HouseHelper.House.FindCurrentLevelWall((boundComponent as BayWindow).AlignId);
            if (WallTemp != null) {
                Vector3 offset = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
                prefab.transform.position = boundComponent.Center + offset * WallTemp.Tickness;
            }
            prefab.transform.right = boundComponent.Axis;
        }
    }
}
