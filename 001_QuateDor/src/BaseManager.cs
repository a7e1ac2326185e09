/*
 * Keeps two registries of controllers keyed by their Id, a main one and one for modified walls,
 * and creates, re-keys, replaces and releases the controllers in them. Initialize must run before
 * any other member, because the constructor leaves both dictionaries null. Subclasses build
 * controllers through the Create methods, which reuse the controller already stored for a known Id
 * by handing it the new model instead of making another one.
 */
using System.Collections.Generic;
using QuateDor.ZHouse.Models;

/// <summary>
/// 实现了一些管理方法
/// </summary>
public class BaseManager : IManager
{
    protected Dictionary<string, IController> controllers;

    public Dictionary<string, IController> Controllers
    {
        get { return controllers; }
    }

    protected Dictionary<string, IController> modifyWallsControllers;
    public Dictionary<string, IController> ModifyWallsControllers { get => modifyWallsControllers; }


    public BaseManager()
    {

    }

    public virtual void Initialize()
    {
        controllers = new Dictionary<string, IController>();
        modifyWallsControllers = new Dictionary<string, IController>();
    }

    public virtual void Release()
    {
        if (controllers != null)
        {
            foreach (KeyValuePair<string, IController> keyValue in controllers)
            {
                keyValue.Value.Release();
            }
            controllers.Clear();
        }

        if (modifyWallsControllers != null)
        {
            foreach (KeyValuePair<string, IController> keyValue in modifyWallsControllers)
            {
                keyValue.Value.Release();
            }
            modifyWallsControllers.Clear();
        }
    }


    /// <summary>
    /// Only the main registry is re-keyed: the controller is taken out under oldId, given newId and
    /// stored again. Equal ids or an unknown oldId leave everything unchanged, and an entry already
    /// stored under newId is overwritten.
    /// </summary>
    public void ModifyId(string oldId, string newId)
    {
        if (oldId != newId && controllers.ContainsKey(oldId))
        {
            IController con = controllers[oldId];
            controllers.Remove(oldId);
            con.Id = newId;
            controllers[newId] = con;
        }
    }

    /// <summary>
    /// 创建户型三建模物体
    /// </summary>
    protected virtual IController CreateCtrl(HouseComponent com)
    {
        // A new Id goes through the factory and Add. A known Id keeps its controller and only
        // receives the new model. Either way the result is read back from the registry under
        // com.Id.
        if (!controllers.ContainsKey(com.Id))
        {
            IController con = ControllerFactory.Create(com);
            Add(con);
        }
        else
        {
            controllers[com.Id].Model = com;
        }
        return controllers[com.Id];
    }

    protected virtual IController CreateModifyWallCtrl(HouseComponent com)
    {
        // Same reuse-or-create rule as CreateCtrl, applied to the modified-walls registry.
        if (!modifyWallsControllers.ContainsKey(com.Id))
        {
            IController con = ControllerFactory.Create(com);
            AddModifWall(con);
        }
        else
        {
            modifyWallsControllers[com.Id].Model = com;
        }
        return modifyWallsControllers[com.Id];
    }

    /// <summary>
    /// Unlike CreateCtrl, the controller is not registered, so this manager's Release never reaches
    /// it.
    /// </summary>
    protected virtual IController CreateCtrlWithoutAdd(HouseComponent com) {
        return ControllerFactory.Create(com);
    }

    protected virtual IController CreateDefault(ComponentEnum type)
    {
        HouseComponent com = HouseComponentFactory.Create(type);
        return CreateCtrl(com);
    }


    protected virtual void Remove(string id)
    {
        if (controllers.ContainsKey(id))
        {
            IController con = controllers[id];
            // The controller is released before its entry is removed, so callers of Remove need
            // not release it themselves.
            controllers[id].Release();
            controllers[id] = null;
            controllers.Remove(id);
        }
    }

    protected void Add(IController controller)
    {
        // A duplicate Id is only logged. The new controller then replaces the stored one, and the
        // old one is not released here.
        if (controllers.ContainsKey(controller.Id))
        {
            UnityEngine.Debug.Log("same id");
        }
        controllers[controller.Id] = controller;
    }

    protected void AddModifWall(IController controller)
    {
        if (modifyWallsControllers.ContainsKey(controller.Id))
        {
            UnityEngine.Debug.Log("same id");
        }
        modifyWallsControllers[controller.Id] = controller;
    }
}
