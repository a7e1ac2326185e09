/*
 * Base plan view for doors and windows: it adds a filled background quad and a margin-line reset
 * for the 3D model. The background and its mesh are made after the base constructor. Draw2D
 * rebuilds the quad from the bounds, raised by Config3D.HouseComponentBgY.
 */
using System.Diagnostics; using System.Linq; using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 门窗
/// </summary>
public class DoorAndWindowView : BoundComponentView {
    protected GameObject background;
    protected Mesh mesh;
    public DoorAndWindowView(BoundComponent boundComponent) : base(boundComponent) {
        background = Singleton<ResourcesHelper>.Instance.GetDoorAndWindowBg();
        background.GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.DrawRoomMat();

        background.layer = LayerMask.NameToLayer("2D");
        mesh = new Mesh();
        background.GetComponent<MeshFilter>().mesh = mesh;

    }
    public override void Release() {
        base.Release();
        // The mesh belongs to this view and is destroyed; the background object is returned to the
        // pool.
        Object.Destroy(mesh);
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(background);
    }
    public override void Draw2D() {
        Vector3[] temp = new Vector3[boundComponent.bounds.Length];
        for (int i = 0; i < temp.Length; i++) {
            temp[i] = boundComponent.bounds[i] + new Vector3(0, Config3D.HouseComponentBgY, 0);
        }
        MeshHelper.SetQuadMesh(ref mesh, temp);
    }
    public override void TempSetTarget() {
        if (prefab) {
            LineRenderer[] targets = new LineRenderer[1];
            targets[0] = prefab.transform.Find("Property/Margin1").GetComponentInChildren<LineRenderer>(true);
            
            // With no aligned wall, the margin line is collapsed to two points at the origin;
            // otherwise only the rotation of its first child is reset.
            if(string.IsNullOrEmpty(boundComponent.AlignId)) {
                targets[0].SetPosition(0,Vector3.zero);
                targets[0].SetPosition(1,Vector3.zero);
            }
            else {
                Transform temp = targets[0].transform.GetChild(0);
                temp.localRotation = Quaternion.identity;
            }

        }
    }
}
