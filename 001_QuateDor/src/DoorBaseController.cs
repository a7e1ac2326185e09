/*
 * Door controller built on the door-and-window base. It supplies the four editable values and
 * keeps a 2D text label next to the door, plus an entry-door logo for ids containing "DOOR". It
 * fires events that show or hide the door editor UI on select, deselect, edit entry and drag end,
 * for the plain, double-open and MotherGateDoor types only. The label is refreshed after every
 * Move and AlignMove. Open acts only when HMgr marks this id as the entry door, and
 * UpdateEnterDoorLogo does nothing until CreateLable has made the logo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 门的控制器
/// </summary>
public class DoorBaseController : DoorAndWindowController, IOpen, ILabel
{
    public DoorBaseController()
    {
    }

    public override string[] EditParams
    {
        get { return Config3D.DOOR_BASE_PARAMS; }
    }

    public override int[] EditParamsValue
    {
        get
        {
            // The order is length, first margin, thickness, height, each from Round2Int, with
            // signs dropped from length and thickness.
            return new int[]
            { boundComponent.Size.x.Abs().Round2Int(), 
                MarginCtrl.margins[0].distance.Round2Int(),
                boundComponent.Size.z.Abs().Round2Int(),
                boundComponent.Size.y.Round2Int()
            };
        }
        set
        {
            // An array whose length differs from EditParams is logged and ignored, without
            // applying anything.
            if (value.Length != EditParams.Length)
            {
                Debug.Log("参数不匹配");
                return;
            }
            ApplyEdit(value);
        }
    }

    public override void EnterEdit()
    {
        base.EnterEdit();
        // Entering edit hides the door editor UI for the three door types.
        if (boundComponent.Type == ComponentEnum.DoorBase || boundComponent.Type == ComponentEnum.DoubleOpenDoor 
            || boundComponent.Type == ComponentEnum.MotherGateDoor)
        {
            EventDispatcher.Trigger("HIDEDOOREDITORUI", null as DoorBaseController);
        }
    }

    public override void AlignMove(Vector3 worldPosition)
    {
        // The label is repositioned after every snap move.
        base.AlignMove(worldPosition);
        UpdateLabel();
    }

    public override void Move(Vector3 worldPosition)
    {
        base.Move(worldPosition);
        UpdateLabel();
    }

    public override Vector3[] SelectArea
    {
        get
        {
            // Selection uses the icon component's bounds, or an empty array without a component;
            // assigned values are discarded.
            if(boundComponent != null)
                return boundComponentView.GetIconComponent.bounds;
            else
               return new Vector3[]{} ;
        }
        set
        {
            
        }
    }

    public override void InitView()
    {
        // The view is created only once.
        if (boundComponentView == null)
        {
            boundComponentView = new DoorBaseView(boundComponent);
        }
    }

    #region implement interface
    public void Open(bool open)
    {
        // Only for the entry door with a built prefab: the rotating leaf is hidden while open and
        // shown while closed.
        if (Singleton<HouseDriver>.Instance.HMgr.IsEnterDoor(Id) && boundComponentView.prefab)
        {
            var doorroot = boundComponentView.prefab.transform.Find("DoorRoot/RotateRoot");
            if (doorroot != null)
            {
                doorroot.gameObject.SetActive(open ? false : true);
            }
        }
    }

    /// <summary>
    /// 显示进门Logo冒
    /// </summary>
    /// <param name="isShow"></param>
    public void UpdateEnterDoorLogo(bool isShow)
    {
        // The logo exists only after CreateLable ran for an id containing "DOOR".
        if (enterDoorLogo == null)
        {
            return;
        }
        enterDoorLogo.SetActive(isShow);
        
        // The logo sits on the floor beside the centre, on the axis turned a quarter turn in the
        // floor plane, at |thickness| + 0.2, and faces away from the centre; e.g. Axis (1,0,0) and
        // thickness 0.24 give the centre + (0,0,0.44).
        enterDoorLogo.transform.position = new Vector3(boundComponent.Center.x, 0f, boundComponent.Center.z) +
            new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x) * (boundComponent.Size.z.Abs() + 0.2f);

        enterDoorLogo.transform.forward = (enterDoorLogo.transform.position - new Vector3(boundComponent.Center.x, 0f, boundComponent.Center.z)).normalized;
    }

    /// <summary>
    /// 进门Logo
    /// </summary>
    public GameObject enterDoorLogo;

    public void CreateLable()
    {
        // The label is created with the entry-door text on the "2D" layer.
        Text label = LabelHelper.Create(Id, "入户门", false);
        label.gameObject.layer = LayerMask.NameToLayer("2D");
        label.fontSize = 27;
        label.color = Config3D.RoomLabelColor;
        // 创建入户门的Logo(小人)
        if (Id.Contains("DOOR"))
        {
            // The logo is instantiated only once; later calls reuse it, reset its scale and hide
            // it until UpdateEnterDoorLogo shows it.
            if (enterDoorLogo == null)
            {
                enterDoorLogo = GameObject.Instantiate(Singleton<ResourcesHelper>.Instance.GetEnterDoorLogo());
            }
            enterDoorLogo.transform.localScale = new Vector3(0.62f, 0.71f, 0.62f);
            enterDoorLogo.SetActive(false);
        }
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        // The label sits on the opposite side from the logo at |thickness| + 0.2, flipped when
        // Size.z is negative, and is rotated to the bounds[0]→bounds[1] angle; e.g. Axis (1,0,0)
        // and Size.z 0.24 give the centre − (0,0,0.44).
        float tempScale = boundComponent.Size.z > 0 ? 1 : -1;
        LabelHelper.Update(Id, boundComponent.Center -
            new Vector3(-boundComponent.Axis.z, 0f, boundComponent.Axis.x) * (boundComponent.Size.z.Abs() + 0.2f) * tempScale,
            MathHelper.GetAngle(boundComponent.bounds[0], boundComponent.bounds[1]));
    }

    public void DestroyLabel()
    {
        LabelHelper.Destroy(Id);
        //清除进门Logo
        if (enterDoorLogo != null)
        {
            // The logo goes back to the pool, but the field still references it.
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(enterDoorLogo);
        }
    }

    public void ShowLabel(bool isShow)
    {
        LabelHelper.Show(Id, isShow);
    }

    public override void Select()
    {
        base.Select();
        DoorPointUI.Instance.Show(false);
        if (boundComponent.Type == ComponentEnum.DoorBase || boundComponent.Type == ComponentEnum.DoubleOpenDoor
            || boundComponent.Type == ComponentEnum.MotherGateDoor)
        {
            EventDispatcher.Trigger("SHOWDOOREDITORUI", this, 0f);
        }
    }

    public virtual void SelectFunc(bool isShow)
    {
        if (!Singleton<HouseDriver>.Instance.HMgr.IsEnterDoor(Id))
        {
            // For a door other than the entry door, a clone with a square footprint of length ×
            // length is shifted off the wall by (length − thickness)/2. The set-door prompt is
            // placed 0.4 beyond corner bounds[1], away from bounds[3]; e.g. length 0.9 and
            // thickness 0.24 give a shift of 0.33.
            BoundComponent cp = boundComponent.Clone() as BoundComponent;
            cp.Size = new Vector3(cp.Size.x, 0f, cp.Size.x);
            cp.Center = cp.Center + new Vector3(-cp.Axis.z, 0f, cp.Axis.x) * (cp.Size.x - boundComponent.Size.z) * 0.5f;
            cp.CalculateBounds();
            Singleton<HouseDriver>.Instance.HMgr.ShowSetDoorLabel(true, Id, cp.bounds[1] + (cp.bounds[1] - cp.bounds[3]).normalized * 0.4f);
        }
        if (!isShow)
        {
            // The prompt is hidden whenever isShow is false, even if it was just shown above.
            Singleton<HouseDriver>.Instance.HMgr.ShowSetDoorLabel(false, Id, Vector3.zero);
        }
    }

    public override void DeSelect()
    {
        base.DeSelect();
        //取消门选中,信息界面关闭
        if (boundComponent.Type == ComponentEnum.DoorBase || boundComponent.Type == ComponentEnum.DoubleOpenDoor ||
            boundComponent.Type == ComponentEnum.MotherGateDoor)
        {
            EventDispatcher.Trigger("HIDEDOOREDITORUI",null as DoorBaseController);
        }
    }

    public override bool CanDrag()
    {
        // Dragging is blocked while the door is in edit mode.
        return !IsEditing;
    }

    public override void EndDrag2D()
    {
        base.EndDrag2D();
        // After a drag the editor UI is shown again, but only if the door is still selected.
        if (IsSelected && (boundComponent.Type == ComponentEnum.DoorBase ||
            boundComponent.Type == ComponentEnum.DoubleOpenDoor || boundComponent.Type == ComponentEnum.MotherGateDoor))
        {
            EventDispatcher.Trigger("SHOWDOOREDITORUI", this, 0f);
        }
    }

    #endregion

    protected override BoundComponent SelectShowBound()
    {
        // The highlight uses the icon component rather than the wall opening.
        return boundComponentView.GetIconComponent;
    }
}
