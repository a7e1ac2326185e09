/*
 * Controls a floor paving tied to a room. Entering edit mode shows the numeric keypad and the 3D
 * paving, while selection draws the room's inner outline with a pooled LineRenderer. Resizing
 * records an undo command, then adjusts center and size and rescales the texture to match. The
 * view is always cast to PavingView, and RoomCtrl must be set before outlines are drawn or editing
 * ends.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using System.Collections.Generic;
using System.Linq;
using QuateDor.ZHouse.Models.Interface;

public class PavingController : FurnitureController, IPavingLength, IPavingWidth
{
    public PavingController() : base()
    {
       
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new PavingView(BoundComponent as Furniture);
        }
    }
     
    public override void ShowBound(bool show)
    {
         
    }

    public void ShowPavingIcon(bool isShow)
    {
        FurnitureView.ShowIcon(isShow);
    }

    public override void Update3D(bool active)
    {
        (boundComponentView as PavingView).Update3D(active);
        // The prefab is hidden whenever the current or the upcoming mode is hand-painted, even
        // right after the view has been shown.
        if (Global3D.mode == ViewMode.HandpaintedMode || Global3D.nextMode == ViewMode.HandpaintedMode)
        {
            Prefab().gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs in order: keypad, 3D view, hide outline, switch to Edit mode, then tell layout
    /// listeners to hide their editor UI.
    /// </summary>
    public override void EnterEdit()
    {
        IsEditing = true;
        NumkeyUI.Instance.Display(this, 0);
        (boundComponentView as PavingView).Update3D(true);
        ShowLine(false);
        Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Edit);
        EventDispatcher.Trigger<FurnitureController>("LAYOUT_HIDEEDITORUI", this);
    }

    public override void ExitEdit()
    {
        if (IsEditing)
        {
            NumkeyUI.Instance.Close();
            (boundComponentView as PavingView).Update3D(false);
            // Leaving edit resets the bounds to the room's inner polygon and returns to the mode
            // that was active before.
            boundComponent.bounds = RoomCtrl.Room.InPolygon;
            IsEditing = false;
            Singleton<HouseDriver>.Instance.SwitchToMode(Global3D.preMode);
        }
    }

    public override string[] EditParams
    {
        get
        {
            return Config3D.PAVING_PARAMS;
        }
    }

    public override int[] EditParamsValue
    {
        get
        {
            // Length and width are reported as rounded magnitudes, because the stored sizes may be
            // negative.
            return new int[] { BoundComponent.Size.x.Abs().Round2Int(), BoundComponent.Size.z.Abs().Round2Int() };
        }
        set
        {
            // An array whose length differs from EditParams is logged and ignored.
            if (value.Length != EditParams.Length)
            {
                Debug.Log("参数不匹配");
                return;
            }
            ApplyEdit(value);
        }
    }

    public override bool ApplyEdit(int[] value)
    {
        return true;
    }

    public override Vector3[] SelectArea
    {
        get
        {
            // With a room attached, the whole room interior is the selectable area; otherwise the
            // paving's own bounds are used.
            if (RoomCtrl != null)
            {
                return RoomCtrl.Room.InPolygon;
            }
            return boundComponent.bounds;
        }
    }

    public override void Select()
    {
        base.Select();
        ShowLine(true);
    }

    public override void DeSelect()
    {
        base.DeSelect();
        ShowLine(false); 
    }

    public LineRenderer line;
    /// <summary>
    /// Showing takes a renderer from the pool and draws a closed 0.05-wide loop on the "2D" layer
    /// around the room's inner polygon. Hiding clears the points, returns the object to the pool
    /// and nulls the field, so hiding again does nothing.
    /// </summary>
    protected void ShowLine(bool isShow)
    {
        if (isShow)
        {
            line = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
            line.gameObject.layer = LayerMask.NameToLayer("2D");
            line.loop = true;
            line.startWidth = line.endWidth = 0.05f;
            line.material = Singleton<ResourcesHelper>.Instance.SelectMat();
            line.positionCount = RoomCtrl.Room.InPolygon.Length;
            line.SetPositions(RoomCtrl.Room.InPolygon);
            line.enabled = true;
        }
        else
        {
            if (line != null)
            {
                line.SetPositions(new Vector3[] { });
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(line.gameObject);
                line = null;
            }
        }
    }

    public override bool CanDrag()
    {
        return false;
    }

    public override void Release()
    {
        base.Release();
        ShowLine(false);
    }
     
    public override void AlignAvailable()
    {
        // An aligned paving removes its own entry from the manager's dictionary, then deletes
        // every other paving controller with the same AlignId, leaving one paving per aligned
        // target.
        if (!string.IsNullOrEmpty(boundComponent.AlignId))
        {
            var dict = Singleton<HouseDriver>.Instance.HMgr.Controllers;
            dict.Remove(boundComponent.Id);
            // The loop walks a snapshot list, so Delete can change the dictionary without
            // disturbing the iteration.
            var list = dict.Values.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is PavingController)
                {
                    var controller = list[i] as PavingController;
                    if (!string.IsNullOrEmpty(controller.AlignId))
                    {
                        if (controller.AlignId.Equals(boundComponent.AlignId))
                        {
                            Singleton<HouseDriver>.Instance.HMgr.Delete(controller.Id);
                        }
                    }
                }
            }
        }
        // After the cleanup, the icon, the 3D model and the margins are hidden, then the tiles are
        // rebuilt and the texture scale is updated.
        ShowPavingIcon(false);
        FurnitureView.Destroy3D();
        ShowMargin(false);
        (boundComponentView as PavingView).TileWork();
        SetUVSize();
    }


    public override void Move(Vector3 worldPosition)
    {
        base.Move(worldPosition);
        (boundComponentView as PavingView).MoveIconPosition();
    }

    public override void RefreshData()
    {
        boundComponentView.Refresh();
        SetUVSize();
    }

    public void PavingLength(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0f, 0f));
    }

    public void PavingWidth(float offset)
    {
        SetScaleOffset(new Vector3(0f, 0f, offset));
    }

    public override void SetScaleOffset(Vector3 scaleOffset)
    {
        PavingModifyCommand pavingModifyCommand = new PavingModifyCommand(BoundComponent);
        // The size before the change is handed to the command and registered with layout undo
        // before anything is modified.
        pavingModifyCommand.PassSacle(BoundComponent.Size);
        Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(pavingModifyCommand);

        // Each offset component is given the sign of the matching size component, so a positive
        // offset always grows the magnitude. Example: Size.x = -300 with offset 10 becomes -10,
        // giving Size.x = -310.
        var xx = boundComponent.Size.x > 0 ? 1 : -1;
        var yy = boundComponent.Size.y > 0 ? 1 : -1;
        var zz = boundComponent.Size.z > 0 ? 1 : -1;
        scaleOffset = new Vector3(scaleOffset.x * xx, scaleOffset.y * yy, scaleOffset.z * zz);
        if (marginCtrl.margins[0] != null && marginCtrl.margins[1] != null)
        {
            // The center moves by half of the offset magnitudes against margins[0]'s direction
            // (for z) and margins[1]'s direction (for x); this runs only when both margins exist.
            var tempOffset = -(marginCtrl.margins[0].direction * scaleOffset.z.Abs() + marginCtrl.margins[1].direction * scaleOffset.x.Abs());
            boundComponent.Center += tempOffset * 0.5f;
        }
        boundComponent.Size += scaleOffset;
        boundComponentView.Refresh();
        SetUVSize();
    }

    public void SetUVSize()
    {
        // Nothing is scaled until the view has a paving material.
        if ((boundComponentView as PavingView).GetPavingMat == null)
        {
            return;
        }
        // Tile types T1 and T2 scale the texture by the inverse of the size, e.g. |Size.x| = 400
        // gives 0.0025; other types use 0.5 and 0.1 over the sizes.
        if (boundComponent.Type == ComponentEnum.PavingT1 || boundComponent.Type == ComponentEnum.PavingT2)
        {
            (boundComponentView as PavingView).GetPavingMat.SetTextureScale("_MainTex", new Vector2(1f / boundComponent.Size.x.Abs(), 1f / boundComponent.Size.z.Abs()));
        }
        else
        {
            (boundComponentView as PavingView).GetPavingMat.SetTextureScale("_MainTex", new Vector2(0.5f / boundComponent.Size.x.Abs(), 0.1f / boundComponent.Size.z.Abs()));
        }
    }

    public override void ShowFurniture3D(bool isShow)
    {
        base.ShowFurniture3D(isShow);
        // This is true unless both the current and the next mode are Edit, so outside a stable
        // Edit mode the prefab stays hidden.
        if (Global3D.mode != ViewMode.Edit || Global3D.nextMode != ViewMode.Edit)
        {
            boundComponentView.prefab.SetActive(false);
        }
    }
}
