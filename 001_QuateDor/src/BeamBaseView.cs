/*
 * Draws a beam on the plan as two lines: the edge from bounds[0] to bounds[3] and the edge from
 * bounds[1] to bounds[2].
 */
using UnityEngine;
/// <summary>
/// 梁的显示(只需要线就好了)
/// </summary>
public class BeamBaseView : BoundComponentView {
    public BeamBaseView(QuateDor.ZHouse.Models.BeamBase beamBase ) : base(beamBase){
    }

    public override void InitLines() {
        lines = new LineRenderer[2];
        for (int i = 0; i < lines.Length; i++) {
            lines[i] = Singleton<ResourcesHelper>.Instance.GetCloseLineRenderer();
            lines[i].startWidth = lines[i].endWidth = 0.02f;
            lines[i].gameObject.layer = LayerMask.NameToLayer("2D");
            lines[i].loop = false;
            // Reading .material gives each renderer its own material instance, so setting the
            // colour changes only this line.
            lines[i].material.color = Config3D.ComponentColor;
            lines[i].positionCount = 2;
            lines[i].SetPositions(new Vector3[2]);
            lines[i].enabled = true;
        }

    }
    public override void Draw2D() {
        lines[0].SetPosition(0, boundComponent.bounds[0]);
        lines[0].SetPosition(1, boundComponent.bounds[3]);
        lines[1].SetPosition(0, boundComponent.bounds[1]);
        lines[1].SetPosition(1, boundComponent.bounds[2]);
    }
    public override void TempSetTarget() {
            LineRenderer[] targets = new LineRenderer[1];
            // prefab must already exist when this is called, for example after Create3D.
            targets[0] = prefab.transform.Find("Property/Margin2").GetComponentInChildren<LineRenderer>(true);
            Transform temp = targets[0].transform.GetChild(0);
            temp.localRotation = Quaternion.identity;
    }
}
