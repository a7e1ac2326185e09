/*
 * Controllers for two wall-mounted items, a socket and a strong electric box, both built on
 * WallMarkController. Each creates its own view lazily in InitView and exposes the bound component
 * cast to its model type. Each handles a floor-height change by updating the model, recentering
 * it, refreshing the view and redrawing margins from the refreshed prefab. Both report the same
 * five rounded edit values in the same order.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using DG.Tweening;

public class SocketController : WallMarkController
{
    public SocketController() { }

    public override void InitView()
    {
        // Creates the view only on the first call; later calls keep the existing view.
        if (boundComponentView == null)
        {
            boundComponentView = new SocketView(boundComponent as Socket);
        }
    }

    public Socket Socket
    {
        get
        {
            return boundComponent as Socket;
        }
    }

    /// <summary>
    /// Order matters: the model is moved and recentered before the view refreshes, and margins are
    /// redrawn from the refreshed prefab so they measure the new position. If the bound component
    /// is not a Socket, the cast property yields null and this throws.
    /// </summary>
    public override void OffsetDistance2Floor(float Offset)
    {
        Socket.Distance2Floor += Offset;
        Socket.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    /// <summary>
    /// Fixed order: size x, first margin distance, size z, size y, then height above floor, each
    /// rounded to an int.
    /// </summary>
    public override int[] EditParamsValue
    {
        get
        {
            return
        new int[] {
                    boundComponent.Size.x.Round2Int(),
                    marginCtrl.margins[0].distance.Round2Int(),
                    boundComponent.Size.z.Round2Int(),
                    boundComponent.Size.y.Round2Int(),
                    Socket.Distance2Floor.Round2Int()
                   };
        }
        set
        {
        }
    }
}


/// <summary>
/// 强电箱
/// </summary>
public class StrongElectricBoxController : WallMarkController
{
    public StrongElectricBoxController() { }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new StrongElectricBoxView(boundComponent as StrongElectricBox);
        }
    }

    public StrongElectricBox StrongElectricBox
    {
        get
        {
            return boundComponent as StrongElectricBox;
        }
    }

    /// <summary>
    /// Same sequence as the socket version; the bound component must be a StrongElectricBox.
    /// </summary>
    public override void OffsetDistance2Floor(float Offset)
    {
        StrongElectricBox.Distance2Floor += Offset;
        StrongElectricBox.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    public override int[] EditParamsValue
    {
        get
        {
            return
        new int[] {
                    boundComponent.Size.x.Round2Int(),
                    marginCtrl.margins[0].distance.Round2Int(),
                    boundComponent.Size.z.Round2Int(),
                    boundComponent.Size.y.Round2Int(),
                    StrongElectricBox.Distance2Floor.Round2Int()
                   };
        }
        set
        {
        }
    }
}
