/*
 * Door-opening variant of the door controller: it creates its own view, selects and highlights
 * through the component's own bounds instead of an icon's, and leaves SelectFunc empty so no
 * set-door prompt appears.
 */
using UnityEngine;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Models;

/// <summary>
/// 门洞控制器
/// </summary>
public class DoorholeController : DoorBaseController
{
    public DoorholeController()
    {
    }

    public override string[] EditParams
    {
        get { return Config3D.DOOR_BASE_PARAMS; }
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new DoorholeView(boundComponent);
        }
    }

    protected override BoundComponent SelectShowBound()
    {
        return boundComponent;
    }

    public override void SelectFunc(bool isShow)
    {
        
    }

    public override Vector3[] SelectArea
    {
        get
        {
               return boundComponent.bounds;
        }
        set
        {

        }
    }
}
