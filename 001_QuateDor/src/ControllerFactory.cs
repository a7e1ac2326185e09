/*
 * Creates the controller object for a house component and wires it into the house. A static table
 * maps every ComponentEnum value to a controller class name. Create prefers the controller named
 * by a template sample for the component's type id and falls back to this table. It then
 * instantiates the controller by name, sets its model, registers it with the house manager and
 * runs type-specific setup such as icons, labels and wall-bearing flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;
using VelnerexRuntime;


/// <summary>
/// 每一个组件对应一个controller
/// </summary>
public class ControllerFactory
{
    /// <summary>
    /// Keys are ComponentEnum values as int, and values are controller class names passed to
    /// AssemblyUtils.Ctrls.CreateInstance.
    /// </summary>
    private static Dictionary<int, string> enum2Ctrl;
    private const string extension = "Controller";

    static ControllerFactory()
    {
        enum2Ctrl = new Dictionary<int, string>();

        // Every enum value is added, so each numeric value must appear only once in ComponentEnum.
        // Dictionary.Add throws on a repeated key, which would fail the static constructor.
        foreach (int e in Enum.GetValues(typeof(ComponentEnum)))
        {
            // Values above 99 are furniture: the five wall-light values and Custom_cabinet get
            // their own controllers, and every other such value gets FurnitureController.
            if (e > 99)
            {
                if (e == (int)ComponentEnum.theWallLight ||
    e == (int)ComponentEnum.theWallLightV2 ||
    e == (int)ComponentEnum.theWallLightV3 ||
    e == (int)ComponentEnum.theWallLightV4 ||
    e == (int)ComponentEnum.theWallLightV5)
                {
                    enum2Ctrl.Add(e, "TheWallFurnitureController");
                }
                else if (e == (int)ComponentEnum.Custom_cabinet)
                {
                    enum2Ctrl.Add(e, "OverFurnitureController");
                }
                else
                {
                    enum2Ctrl.Add(e, "FurnitureController");
                }
            }
            else if (e == 0)
            {
                enum2Ctrl.Add(e, "RectRoomController");
            }
            else if (e == (int)ComponentEnum.Revetment)
            {
                // Revetment reuses WallBaseController, and any other value maps to its enum name
                // plus "Controller".
                enum2Ctrl.Add(e, Enum.GetName(typeof(ComponentEnum), ComponentEnum.WallBase) + extension);
            }
            else
            {
                enum2Ctrl.Add(e, Enum.GetName(typeof(ComponentEnum), e) + extension);
            }
        }
    }

    public static IController Create(HouseComponent component)
    {
        object controller = null;
        // A template sample for the type id takes priority, and the lookup runs a second time to
        // read its Component_Controller.
        if (Init.TemplateConfig.GetSampleByComponent_ID(((int)component.Type).ToString()) != null)
        {
            controller = AssemblyUtils.Ctrls.CreateInstance(Init.TemplateConfig.GetSampleByComponent_ID(((int)component.Type).ToString()).Component_Controller);
        }
        else
        {
            controller = AssemblyUtils.Ctrls.CreateInstance(enum2Ctrl[(int)component.Type]);
        }

        // A null instance is logged and null is returned. A non-null instance that does not
        // implement IController throws at the cast.
        if (controller != null)
        {
            IController ctrl = (IController)controller;
            ctrl.Model = component;
            if (Singleton<HouseDriver>.Instance.HMgr != null)
            {
                // Only the first controller created for a component is registered; later ones are
                // returned but not stored.
                if (!Singleton<HouseDriver>.Instance.HMgr.ComponentControllers.ContainsKey(component))
                {
                    Singleton<HouseDriver>.Instance.HMgr.ComponentControllers.Add(component, ctrl);
                }
            }

            var drawIcon = controller as IDrawIcon;
            if (drawIcon != null)
            {
                //绘制组件相应ICON
                drawIcon.DrawIcon();
            }

            // Door labels are created only when the controller's Id contains "DOOR".
            if (ctrl is DoorBaseController && ctrl.Id.Contains("DOOR"))
            {
                var lable = ctrl as ILabel;
                lable.CreateLable();
            }

            if(ctrl is PavingController)
            {
                (ctrl as PavingController).AlignAvailable();
            }

            if (controller is WallBaseController)
            {
                var c = controller as WallBaseController;
                // The bearing flag depends only on whether the wall's Type is WallBaseBearing.
                c.SetWallBearing(c.Wall.Type == ComponentEnum.WallBaseBearing);
            }
            if(ctrl is SuspendedCeilingController)
            {
                var suspend = ctrl as SuspendedCeilingController;
                suspend.CreateLable();
                suspend.UpdateLabel();
                suspend.ShowLabel(true);
            }
            return ctrl;
        }
        else
        {
            Debug.Log("undefine component controller");
            return null;
        }
    }

}
