/*
 * Keeps room controllers, each built over a Room model of the current level, and forwards label,
 * size and gizmo commands to them. Initialize creates the Room2D root and subscribes UpdateV to
 * the "UpdateV" event, so every room receives the changed vertex id. Creating a room by id checks
 * its vertex ids, registers the controller and adds the room to the current level, without saving
 * or undo. SimpleDelete reverses this.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 房间管理
/// </summary>
public class RoomManager : BaseManager
{
    /// <summary>
    /// Static root for room objects. Initialize replaces it and Release destroys its children.
    /// </summary>
    public static Transform room2D;
    private VertexManager vertexMgr { get { return Singleton<HouseDriver>.Instance.VMgr; } }
    private WallManager wallMgr { get { return Singleton<HouseDriver>.Instance.WMgr; } }
    private HouseComponentManager comMgr { get { return Singleton<HouseDriver>.Instance.HMgr; } }

    public RoomManager()
    {

    }

    /// <summary>
    /// Scratch fields reused by the loops below. Each loop resets its own field first.
    /// </summary>
    ILabel label = null;
    ISize2D size = null;
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        EventDispatcher.AddListener<string>("UpdateV", UpdateV);
        room2D = new GameObject("Room2D").transform;
    }

    public override void Release()
    {
        base.Release();
        // Children are destroyed from the last index down. They are destroyed rather than returned
        // to a pool.
        for (int i = room2D.childCount - 1; i >= 0; i--)
        {
            UnityEngine.GameObject.Destroy(room2D.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 更新标签
    /// </summary>
    public void UpdateLabel()
    {
        label = null;
        foreach (var ctrl in controllers)
        {
            label = ctrl.Value as ILabel;
            if (label != null)
            {
                label.UpdateLabel();
            }
        }
    }

    /// <summary>
    /// 显示隐藏标签
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowLabel(bool isShow)
    {
        label = null;
        foreach (var ctrl in controllers)
        {
            label = ctrl.Value as ILabel;
            if (label != null)
            {
                label.ShowLabel(isShow);
            }
        }
    }
    /// <summary>
    /// 显示尺寸
    /// </summary>
    /// <param name="isShow"></param>
    public void Show2DSize(bool isShow)
    {
        size = null;
        foreach (var ctrl in controllers)
        {
            size = ctrl.Value as ISize2D;
            if (size != null)
            {
                size.Show2DSize(isShow);
            }
        }
    }
    protected RoomController Create()
    {
        // Registers a controller for a default room model. Callers set its vertices and add it to
        // the level.
        HouseComponent houseComponent = HouseComponentFactory.Create(ComponentEnum.Room);
        IController controller = ControllerFactory.Create(houseComponent);
        Add(controller);
        return (RoomController)controller;
    }

    /// <summary>
    /// 创建房间并显示
    /// </summary>
    /// <param name="room"></param>
    /// <returns></returns>
    public RoomController Create(Room room)
    {
        // Label creation, the label update and the BUILDROOM event happen only when the controller
        // is a RoomController.
        RoomController controller = CreateCtrl(room) as RoomController;
        if (controller != null)
        {
            controller.CreateLable();
            controller.UpdateLabel();
            EventDispatcher.Trigger<RoomController>("BUILDROOM", controller);
        }
        return controller;
    }
    public void ShowHideLabel(bool isShow)
    {
        foreach (var item in controllers)
        {
            LabelHelper.Show(item.Value.Id, isShow);
        }
    }

    /// <summary>
    /// 根据ID创建房间，并修改房间Id,不自动保存和Undo操作
    /// </summary>
    /// <param name="id">用于还原记录</param>
    /// <param name="ids">需要构成房间的墙体Ids</param>
    /// <param name="name">房间名</param>
    /// <returns></returns>
    public RoomController Create(string id, string[] ids, string name)
    {
        bool error = false;
        Vertex v = null;
        // Every entry of ids must resolve to a vertex on the current level. The first miss stops
        // the loop, logs a message and returns null before anything is created.
        for (int j = 0; j < ids.Length; j++)
        {
            v = HouseHelper.House.FindCurrentLevelVertex(ids[j]);
            if (v == null)
            {
                error = true;
                break;
            }
        }
        if (error)
        {
            Debug.Log("error vertex");
            return null;
        }

        // Re-keys the controller under the given id so recorded data can restore it. It then
        // creates the label, sets the room's vertices and name, and adds the room to the current
        // level.
        RoomController ctrl = Create();
        //修改房间
        ModifyId(ctrl.Id, id);
        ctrl.CreateLable();
        ctrl.SetRoom(ids);
        ctrl.SetRoomName(name);

        HouseHelper.House.AddRoomToCurrentLevel(ctrl.Room);
        return ctrl;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id"></param>
    public void Delete(string id)
    {

    }
    public void SimpleDelete(string id)
    {
        // The id must be registered, since the dictionary indexer throws otherwise. The room
        // leaves the current level before its controller is removed.
        var roomCtrl = controllers[id] as RoomController;
        if (roomCtrl != null)
        {
            HouseHelper.House.RemoveRoomToCurrentLevel(roomCtrl.Room);
            base.Remove(id);
        }
    }
    public void UpdateV(string id)
    {
        // Relies on every registered controller being a RoomController.
        foreach (var ctrl in controllers)
        {
            RoomController room = ctrl.Value as RoomController;
            room.UpdateV(id);
        }
    }
    public void OnDrawGizmos()
    {
        int i = 0;
        foreach (var ctrl in controllers)
        {
            RoomController room = ctrl.Value as RoomController;
            if (room != null)
            {
                Gizmos.color = Color.red;
                room.OnDrawGizmos();
                i++;
            }
        }
    }
}
