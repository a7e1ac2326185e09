/*
 * Controller that links an OutInWall model to the shared wall and room views. BuildWall clears
 * everything, rebuilds the model, copies its four point sets into the HouseDrawingModel singleton
 * and then raises a NewWall process event. Show toggles the views through the HouseDrawView
 * singleton. Release clears the model and views and then disposes the views.
 */
using QuateDor.ZHouse.Models;

/// <summary>
/// 墙
/// </summary>
public class OutInWallController
{
    public OutInWall model;//数据模型
    OutInWallView view;//视图
    public OutInWallController()
    {
        model = new OutInWall();
    }
    /// <summary>
    /// The stored view is set here, but Show, Clear and Release reach the views through the
    /// HouseDrawView singleton.
    /// </summary>
    public OutInWallController(OutInWallView view)
        : this()
    {
        this.view = view;
    }
    /// <summary>
    /// 生成墙
    /// </summary>
    public void BuildWall()
    {
        // Clearing first keeps points and view content from the previous build out of the new one.
        Clear();
        model.BuildWall();
        // These copies happen after model.BuildWall, and the NewWall event is raised only after
        // all four, so listeners read the new points.
        Singleton<HouseDrawingModel>.Instance.OutSingleWallPoints = model.outSingleWallPoints;
        Singleton<HouseDrawingModel>.Instance.InSingleWallPoints = model.inSingleWallPoints;
        Singleton<HouseDrawingModel>.Instance.RoomOutWallPoints = model.roomOutWallPoints;
        Singleton<HouseDrawingModel>.Instance.RoomInWallPoints = model.roomInWallPoints;

        //通知修改房间包络
        Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.NewWall, null);
    }
    /// <summary>
    /// 视图显示控制
    /// </summary>
    /// <param name="isShow"></param>
    public void Show(bool isShow)
    {
        Singleton<HouseDrawView>.Instance.NewWallView.Show(isShow);
        Singleton<HouseDrawView>.Instance.BuildRoomView.Show(isShow);
    }
    /// <summary>
    /// 已经生成墙至此视图消失
    /// </summary>
    public void Release()
    {
        // Clears before Dispose so the model and views are emptied before the views are torn down.
        Clear();
        Singleton<HouseDrawView>.Instance.NewWallView.Dispose();
        Singleton<HouseDrawView>.Instance.BuildRoomView.Dispose();
    }
    void Clear()
    {
        model.Clear();
        Singleton<HouseDrawView>.Instance.NewWallView.Clear();
        Singleton<HouseDrawView>.Instance.BuildRoomView.Clear();

    }
}
