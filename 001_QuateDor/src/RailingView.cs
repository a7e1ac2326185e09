/*
 * Draws a railing in the plan as a filled quad background plus three line segments. The
 * constructor takes a background object from ResourcesHelper, gives it the room material, puts it
 * on the 2D layer and attaches a mesh that this view owns. Release destroys that mesh and returns
 * the background to the pool.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Core;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

class RailingView:BoundComponentView
{
    protected GameObject background;
    protected Mesh mesh;
    public RailingView(Railing railing):base(railing)
    {
        background=ResourcesHelper.Instance.GetDoorAndWindowBg();
        background.GetComponent<MeshRenderer>().material=ResourcesHelper.Instance.DrawRoomMat();
        background.layer =LayerMask.NameToLayer("2D");
        background.GetComponent<MeshFilter>().mesh=mesh=new Mesh();
    }
    public override void Release()
    {
        base.Release();
        GameObject.Destroy(mesh);
        mesh=null;
        ResourcesHelper.Instance.ReturnObjectToPool(background);
    }

    public override void InitLines()
    {
        // Two edges and one centre line for Draw2D, each 0.02 wide with two zeroed points.
        lines=new LineRenderer[3];
        for(int i=0;i<lines.Length;i++)
        {
            lines[i]=ResourcesHelper.Instance.GetLineRenderer();
            lines[i].startWidth=lines[i].endWidth=0.02f;
            lines[i].gameObject.layer=LayerMask.NameToLayer("2D");
            lines[i].loop=false;
            lines[i].material=linesMat;
            lines[i].positionCount=2;
            lines[i].SetPositions(new Vector3[2]);
            lines[i].enabled=true;
        }
    }
    public override void Draw2D()
    {
        // bounds must hold at least four corners, because the line code below reads indices 0 to
        // 3; the quad copy is raised by HouseComponentBgY.
        Vector3[] pos=new Vector3[boundComponent.bounds.Length];
        for(int i=0;i<pos.Length;i++)
        {
            pos[i]=boundComponent.bounds[i]+new Vector3(0,Config3D.HouseComponentBgY,0);
        }

        if (mesh)
        {
            MeshHelper.SetQuadMesh(ref mesh, pos);
        }

        lines[0].SetPosition(0, boundComponent.bounds[0]);
        lines[0].SetPosition(1, boundComponent.bounds[1]);

        lines[1].SetPosition(0, boundComponent.bounds[2]);
        lines[1].SetPosition(1, boundComponent.bounds[3]);

        // Runs from the midpoint of corners 1 and 2 to the midpoint of corners 0 and 3. With
        // corners (0,0),(0,1),(2,1),(2,0) in x,z, the edges lie on x=0 and x=2 and the centre line
        // runs from (1,1) to (1,0).
        lines[2].SetPosition(0, (boundComponent.bounds[1] + boundComponent.bounds[2]) * 0.5f);
        lines[2].SetPosition(1, (boundComponent.bounds[0] + boundComponent.bounds[3]) * 0.5f);


        

    }

    public override void TempSetTarget()
    {
        // Resets the local rotation of the first child under each of the LineRenderers found below
        // Property/Margin1 and Property/Margin2; without a prefab nothing happens.
        if (prefab)
        {
            LineRenderer[] currentMargins = new LineRenderer[2];
            currentMargins[0] = prefab.transform.Find("Property/Margin1").GetComponentInChildren<LineRenderer>(true);
            Transform sizeTxt = currentMargins[0].transform.GetChild(0);
            sizeTxt.localRotation = Quaternion.identity;
            currentMargins[1] = prefab.transform.Find("Property/Margin2").GetComponentInChildren<LineRenderer>(true);
            sizeTxt = currentMargins[1].transform.GetChild(0);
            sizeTxt.localRotation = Quaternion.identity;
        }
    }
}
