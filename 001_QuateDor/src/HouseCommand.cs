/*
 * Keeps an undo history of whole-house snapshots in a static list shared by every HouseCommand.
 * Construction clones the current house, or takes the one given, and drops any snapshots after the
 * current position. It also trims the list to at most 20 and appends the snapshot as current.
 * Execute restarts the house from a clone of this command's snapshot. Undo restarts from the
 * previous snapshot but carries over live components of type Map or higher, then restores
 * draw-point state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class HouseCommand : ICommand
{
    public static List<House> cacheHouses;
    /// <summary>
    /// Index in cacheHouses of the snapshot now shown, shared by all commands; Clear sets it to -1.
    /// </summary>
    private static int currentIndex;
    private int _index;

    static HouseCommand()
    {
        HouseCommand.cacheHouses = new List<House>();
    }

    public HouseCommand() : this(HouseHelper.House.Clone())
    {
    }
    public HouseCommand(House house)
    {
        // A new snapshot after an undo discards the redo tail. With 5 snapshots and currentIndex
        // 2, indices 4 and 3 are removed and the new one goes in at 3.
        if (HouseCommand.currentIndex != HouseCommand.cacheHouses.Count - 1)
        {
            for (int i = HouseCommand.cacheHouses.Count - 1; i > HouseCommand.currentIndex; i--)
            {
                HouseCommand.cacheHouses.RemoveAt(i);
            }
        }
        house.Time = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
        // Once 20 snapshots are held the oldest is dropped, so the new one lands at index 19.
        if(HouseCommand.cacheHouses.Count > 19)
        {
            HouseCommand.cacheHouses.Remove(cacheHouses[0]);
        }
        _index = HouseCommand.cacheHouses.Count;
        HouseCommand.currentIndex = _index;
        HouseCommand.cacheHouses.Add(house);
    }
    public static void Clear()
    {
        cacheHouses.Clear();
        currentIndex = -1;
    }
    public void Execute()
    {
        Singleton<HouseDriver>.Instance.StartUp(HouseCommand.cacheHouses[_index].Clone());
        HouseCommand.currentIndex = _index;
        DoorPointUI.Instance.CalculateDoorPoint();
        Singleton<DrawModeSize>.Instance.Refresh();
    }
    public void Undo()
    {
        int currentIndex = HouseCommand.currentIndex - 1;
        // At index 0 there is no older snapshot, so Undo returns without change.
        if (currentIndex < 0)
        {
            return;
        }

        // Components of type Map and above are taken from the live house before the restart. They
        // then replace the same types in the list GetCurrentComponents returns for the restored
        // snapshot.
        List<HouseComponent> hcs = HouseHelper.House.GetCurrentComponents().FindAll(c => c.Type >= ComponentType.Map);

        House temp = HouseCommand.cacheHouses[currentIndex].Clone();
        List<HouseComponent> coms = temp.GetCurrentComponents();
        for (int i = coms.Count - 1; i >= 0; i--)
        {
            if (coms[i].Type >= ComponentType.Map)
            {
                coms.RemoveAt(i);
            }
        }
        coms.AddRange(hcs);
        Singleton<HouseDriver>.Instance.StartUp(temp);

        HouseCommand.currentIndex = currentIndex;
        DoorPointUI.Instance.CalculateDoorPoint();
        Singleton<DrawModeSize>.Instance.Refresh();

        DrawPointController dpCtrl = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
        dpCtrl.ShowEye(true);
        // Start position and eye are restored only for a draw point whose centre differs from
        // Config3D.UnInitVector3.
        if (dpCtrl != null && !(dpCtrl.DrawPoint.Center.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f)))
        {
            Singleton<HouseDrawingModel>.Instance.StartPos = dpCtrl.GetPosition();

            WallBase wall = dpCtrl.GetDrawPointWall();
            if (wall != null)
            {
                Dest.Math.Segment3 segment = new Dest.Math.Segment3(wall.V1.P, wall.V2.P);
                Vector3 pVector = segment.Project(wall.eye);
                //直线垂直向量
                Vector3 crossV = new Vector3(-wall.GetDirection().z, 0, wall.GetDirection().x);
                Vector3 dVector = (wall.eye - pVector).normalized;
                // The dot-product sign tells which side of the wall the eye is on. With direction
                // (1,0,0), crossV is (0,0,1), so an eye at larger z gives a positive dot and
                // IsDrawWallRight false.
                if (Vector3.Dot(dVector, crossV) > 0)
                {
                    HouseDrawingModel.IsDrawWallRight = false;
                }
                else
                {
                    HouseDrawingModel.IsDrawWallRight = true;
                }
            }
            dpCtrl.UpdateEyePosition();
            //刷新距离缓存
            dpCtrl.UpdateCanSeeWallLine();
        }
        Singleton<HouseDriver>.Instance.HMgr.ShowFurnitureIcon(false);
    }
}
