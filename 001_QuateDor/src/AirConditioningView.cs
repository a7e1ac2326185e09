/*
 * Draws the 2D plan symbol of an air-conditioning unit from its bound component: a filled
 * background quad plus six line renderers for an open outline, an inset frame, an inner box with
 * its diagonals and a zig-zag. The base constructor calls InitLines, which sizes each line. Draw2D
 * then rewrites every position from the model's bounds and axis, so it must run again whenever the
 * bounds change. Release returns the lines, background and mesh after the base cleanup.
 */
using System.Collections.Generic; using UnityEngine; using System.Linq;

public class AirConditioningView : BoundComponentView {
    private Mesh mesh;
    private GameObject background;
    public AirConditioningView(QuateDor.ZHouse.Models.AirConditioning boundComponent) : base(boundComponent) {
        // The background and its mesh are set up here, after the base constructor has already
        // called InitLines.
        background = Singleton<ResourcesHelper>.Instance.GetDoorAndWindowBg();
        background.GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.DrawRoomMat();

        background.layer = LayerMask.NameToLayer("2D");
        mesh = new Mesh();
        background.GetComponent<MeshFilter>().mesh = mesh;
    }
    /// <summary>
    /// 重写线条方法，因为和别的组件有区别
    /// </summary>
    public override void InitLines() {
        lines = new LineRenderer[6];
        for (int i = 0; i < lines.Length; i++) {
            lines[i] = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
            lines[i].endWidth = lines[i].startWidth = 0.02f;
            lines[i].gameObject.layer = LayerMask.NameToLayer("2D");
            lines[i].loop = false;
            lines[i].material = linesMat;
            lines[i].enabled = true;
        }
        lines[0].positionCount = 4;
        lines[0].SetPositions(new Vector3[4]);
        lines[1].positionCount = 4;
        lines[1].SetPositions(new Vector3[4]);
        // Only the inner box closes on itself; the outline and the inset frame stay open.
        lines[2].loop = true;
        lines[2].positionCount = 4;
        lines[2].SetPositions(new Vector3[4]);
        lines[3].positionCount = 2;
        lines[3].SetPositions(new Vector3[2]);
        lines[4].positionCount = 2;
        lines[4].SetPositions(new Vector3[2]);

        // The zig-zag line is drawn at half the width of the others, and Draw2D resets its point
        // count to 20.
        lines[5].endWidth = lines[5].startWidth = 0.01f;
        lines[5].positionCount = 2;
        lines[5].SetPositions(new Vector3[2]);
    }
    public override void Draw2D() {
        //背景
        Vector3[] temp = new Vector3[boundComponent.bounds.Length];
        // The background quad is raised by Config3D.HouseComponentBgY above the bounds.
        for (int i = 0; i < temp.Length; i++) {
            temp[i] = boundComponent.bounds[i] + new Vector3(0, Config3D.HouseComponentBgY, 0);
        }
        MeshHelper.SetQuadMesh(ref mesh, temp);
        //轮廓线
        lines[0].SetPosition(0, boundComponent.bounds[3]);
        lines[0].SetPosition(1, boundComponent.bounds[0]);
        lines[0].SetPosition(2, boundComponent.bounds[1]);
        lines[0].SetPosition(3, boundComponent.bounds[2]);
        //基础线
        Vector3 axis = boundComponent.Axis;
        // rightVec is the axis turned 90 degrees in the XZ plane; for example, axis (1,0,0) gives
        // (0,0,-1). The inset corners below step 0.1 along axis and rightVec from each corner.
        Vector3 rightVec = new Vector3(boundComponent.Axis.z, 0, -boundComponent.Axis.x);
        Vector3[] new_bound = new Vector3[4] {
            boundComponent.bounds[0] + 0.1f * (axis + rightVec),
            boundComponent.bounds[1] - 0.1f * (axis - rightVec),
            boundComponent.bounds[2] - 0.1f * (axis),
            boundComponent.bounds[3] + 0.1f * (axis)
        };
        lines[1].SetPosition(0, new_bound[3]);
        lines[1].SetPosition(1, new_bound[0]);
        lines[1].SetPosition(2, new_bound[1]);
        lines[1].SetPosition(3, new_bound[2]);
        //部分
        Vector3[] tempPart = new Vector3[4] {
            boundComponent.bounds[0] + 0.2f * (axis * 1.5f + rightVec),
            boundComponent.bounds[1] - 0.2f * (axis * 1.5f - rightVec),
            boundComponent.bounds[2] - 0.2f * (axis * 1.5f + rightVec * 0.5f),
            boundComponent.bounds[3] + 0.2f * (axis * 1.5f - rightVec * 0.5f)
        };
        lines[2].SetPosition(0, tempPart[3]);
        lines[2].SetPosition(1, tempPart[0]);
        lines[2].SetPosition(2, tempPart[1]);
        lines[2].SetPosition(3, tempPart[2]);

        lines[3].SetPosition(0, tempPart[0]);
        lines[3].SetPosition(1, tempPart[2]);

        lines[4].SetPosition(0, tempPart[1]);
        lines[4].SetPosition(1, tempPart[3]);

        Vector3 tempPartCenter = 0.5f * (tempPart[1] + tempPart[3]);
        int num = 20;
        lines[5].positionCount = num;
        Vector3 half = 0.1f * (tempPart[0] - tempPart[1]);
        Vector3 quter1 = 0.2f * (tempPartCenter - tempPart[1]);
        Vector3 quter2 = 0.2f * (tempPart[0] - tempPartCenter);
        int index = 1, index1 = 0;
        // Slots 0,1, 4,5, ..., 16,17 take points at 0, 0.1, 0.2, ... 0.9 of the way from
        // tempPart[1] toward tempPart[0].
        for (int i = 0; i < num; i += 4) {
            lines[5].SetPosition(i, tempPart[1] + index1 * half);
            lines[5].SetPosition(i + 1, tempPart[1] + (index1 + 1) * half);
            index1 += 2;
        }
        // Slots 2,3 and 6,7 (i below 10) lie at 0.2 to 0.8 of the way from tempPart[1] toward the
        // box centre. Slots 10 to 19 sit at 5 to 10 times quter2 from tempPart[2]. Consecutive
        // slots are joined, giving one continuous zig-zag.
        for (int i = 2; i < num; i += 4) {
            if (i < num * 0.5f) {
                lines[5].SetPosition(i, tempPart[1] + index * quter1);
                lines[5].SetPosition(i + 1, tempPart[1] + (index + 1) * quter1);
            }
            else {
                lines[5].SetPosition(i, tempPart[2] + index * quter2);
                lines[5].SetPosition(i + 1, tempPart[2] + (index + 1) * quter2);
            }
            
            index += 2;
        }

    }
    public override void Release() {
        base.Release();
        // The mesh was created by this view, so it is destroyed rather than pooled, while the
        // background goes back to the pool.
        Object.Destroy(mesh);
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(background);
    }
    public override void TempSetTarget() {
        if (prefab) {
            LineRenderer[] targets = new LineRenderer[1];
            // Passing true to GetComponentInChildren also finds an inactive line renderer; only
            // the rotation of its first child is reset.
            targets[0] = prefab.transform.Find("Property/Margin1").GetComponentInChildren<LineRenderer>(true);
            Transform temp = targets[0].transform.GetChild(0);
            temp.localRotation = Quaternion.identity;
        }
    }
}
