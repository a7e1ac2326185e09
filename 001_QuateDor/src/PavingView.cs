/*
 * Builds and manages a flat floor mesh that fills the room a paving component is aligned to,
 * alongside the furniture icon and prefab handled by the base view. TileWork finds the room
 * controller by the component's AlignId and creates the paving GameObject on first use. It then
 * triangulates the room's inner curved-wall polygon with Poly2Tri, writes the result into the mesh
 * and calls MoveToRoomCenter to place the icon and prefab over the room. ShowIcon and Update3D
 * switch the paving object and prefab on or off by the current and next view modes, and Update3D
 * also shifts the paving height. Release destroys the paving object and drops both references.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Helper;
using Poly2Tri;

public class PavingView : FurnitureView  {
    /// <summary>
    /// Created on first use by TileWork and reused by later calls; null before that and again after
    /// Release.
    /// </summary>
    protected GameObject pavingGo;
    /// <summary>
    /// Mesh of the paving object's MeshFilter; TileWork clears and refills it on each successful
    /// pass.
    /// </summary>
    protected Mesh pavingMesh;

    public PavingView(Furniture furniture) : base(furniture)
    {

    }

    public Material GetPavingMat
    {
        // Returns the paving renderer's material, or null while no paving object has been built
        // yet.
        get
        {
            Material mat = null;
            if (pavingGo != null)
            {
                mat = pavingGo.GetComponent<Renderer>().material;
            }
            return mat;
        }
        
    }

    public override void Release()
    {
        
        // The base release runs first; the paving object is destroyed only if it was built, and
        // both fields are cleared so the next TileWork builds a fresh one.
        base.Release();
        if (pavingGo)
        {
            GameObject.Destroy(pavingGo);
            this.pavingGo = null;
            this.pavingMesh = null;
        }
    }
    public void TileWork()
    {
        // A null or empty AlignId ends the method at once. An id with no registered room
        // controller skips all mesh work but still reaches the furnitureIcon reset at the end.
        if (string.IsNullOrEmpty(boundComponent.AlignId))
        {
            return;
        }
        if (HouseDriver.Instance.RMgr.Controllers.ContainsKey(boundComponent.AlignId))
        {
            RoomController rCtrl = (RoomController)HouseDriver.Instance.RMgr.Controllers[boundComponent.AlignId];
            if (pavingGo == null)
            {
                // Named after the component id, placed on the Paving layer and parented under the
                // scene object called ComponentParent. Its position is rebuilt through
                // ToVector2/ToVector3 with the furniture's Distance2Floor as the argument.
                pavingGo = new GameObject(boundComponent.Id);
                pavingGo.layer = LayerMask.NameToLayer("Paving");
                pavingGo.transform.parent = GameObject.Find("ComponentParent").transform;
                pavingGo.transform.position = pavingGo.transform.position.ToVector2().ToVector3((boundComponent as Furniture).Distance2Floor);

                pavingMesh = pavingGo.AddComponent<MeshFilter>().mesh;
                var renderer = pavingGo.AddComponent<MeshRenderer>();
                // The material is picked by the Component_Obj_Name of the template sample whose
                // component id equals the component's type name.
                renderer.material = ResourcesHelper.Instance.GetPavingMat(Init.TemplateConfig.GetSampleByComponent_ID(boundComponent.Type.ToString()).Component_Obj_Name);
            }
            if (rCtrl != null)
            {
                // A Poly2Tri failure is logged and the method returns, which leaves the previous
                // mesh and furnitureIcon as they were.
                Polygon polyGon = new Polygon(rCtrl.Room.InCurveWallPolygon.ToPolygonPoint());

                try
                {
                    P2T.Triangulate(polyGon);
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                    return;
                }
                try
                {
                    Vector2[] points;
                    int[] tri;
                    polyGon.Build(out points, out tri);

                    // Clearing before assigning keeps the new triangle indices from being checked
                    // against the old vertex array when the vertex count shrinks.
                    pavingMesh.Clear(false);
                    pavingMesh.vertices = points.ToVector3();
                    pavingMesh.triangles = tri;
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex);
                    return;
                }

                pavingMesh.RecalculateNormals();
                pavingMesh.RecalculateBounds();
                // With false the CPU copy is kept, so the mesh stays readable for the next Clear
                // and rebuild.
                pavingMesh.UploadMeshData(false);
                // Runs only after both the triangulation and the mesh build succeeded.
                MoveToRoomCenter(rCtrl as RoomController);
            }
        }
        furnitureIcon = null;
    }

    public override void Draw2D()
    {
    }

    public override void ShowIcon(bool isShow)
    {
        // The base handles the icon first. In 3D, player-camera and hand-painted next modes the
        // prefab is hidden and the paving is left as it is; otherwise the paving follows isShow,
        // and Edit mode forces it visible.
        base.ShowIcon(isShow);

        if (Global3D.nextMode == ViewMode.View3D ||
            Global3D.nextMode == ViewMode.PlayerCamera ||
            Global3D.nextMode == ViewMode.HandpaintedMode)
        {
            prefab.SetActive(false);
        }
        else
        {
            if (pavingGo)
            {
                pavingGo.SetActive(isShow);

                if (Global3D.nextMode == ViewMode.HandpaintedMode ||
               Global3D.nextMode == ViewMode.Edit)
                {
                    pavingGo.SetActive(true);
                }
            }
        }


    }

    public void MoveToRoomCenter(RoomController rCtrl)
    {
        // Overwrites the component's bounds with the room's InPolygon. The icon is centred on the
        // room at height 0 and the prefab at the room centre with 0.1 passed to ToVector3; both
        // are kept axis-aligned and scaled to the component size.
        boundComponent.bounds = rCtrl.Room.InPolygon;
        if (componentIcon != null)//克隆铺设平面图的框
        {
            componentIcon.transform.position = new Vector3(rCtrl.Center.x, 0, rCtrl.Center.z);
            componentIcon.transform.right = Vector3.right;
            componentIcon.transform.localScale = boundComponent.Size;
        }
        if (prefab != null)//实际语义铺设平面图的框
        {
            prefab.transform.position=rCtrl.Center.ToVector2().ToVector3(0.1f);
            prefab.transform.right = Vector3.right;
            prefab.transform.localScale = boundComponent.Size;
        }
    }

    public void MoveIconPosition()
    {
        // TileWork sets furnitureIcon to null, so after a tile pass the placement below is skipped
        // until furnitureIcon is assigned again.
        ShowIcon(true);
        if (furnitureIcon != null)
        {
            furnitureIcon.transform.position = boundComponent.Center;
            furnitureIcon.transform.right = boundComponent.Axis;
            furnitureIcon.transform.localScale = boundComponent.Size;
        }
    }

    public override void Refresh()
    {
        // Keeps the prefab unrotated and sized to the component; its position is set only by
        // MoveToRoomCenter.
        if (prefab)
        {
            prefab.transform.right = Vector3.right;
            prefab.transform.localScale = boundComponent.Size;
        }
    }

    public override void Update3D(bool active)
    {

        if (boundComponent == null)
            return;
        // Create3D builds the prefab on first use. The prefab is hidden when the next mode is 3D
        // or hand-painted or the current mode is hand-painted, and otherwise follows active.
        if (!prefab)
        {
            Create3D();
        }

        if (Global3D.nextMode == ViewMode.View3D ||
           Global3D.nextMode == ViewMode.HandpaintedMode ||
           Global3D.mode == ViewMode.HandpaintedMode)
        {
            prefab.SetActive(false);
        }
        else
        {
            prefab.SetActive(active);
        }
        // A hand-painted next mode forces the paving on. Its height argument is 0.002 when active
        // and -0.001 when not.
        if (pavingGo)
        {
            if (Global3D.nextMode == ViewMode.HandpaintedMode)
            {
                pavingGo.SetActive(true);
            }

            if (active)
            {
                pavingGo.transform.position = pavingGo.transform.position.ToVector2().ToVector3(0.002f);
            }
            else
            {
                pavingGo.transform.position = pavingGo.transform.position.ToVector2().ToVector3(-0.001f);
            }
        }
    }
}
