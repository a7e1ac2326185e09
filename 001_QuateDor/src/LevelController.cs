/*
 * Holds the current Level model and rebuilds the scene from it. Setting Model stores the level and
 * runs FillData, which passes the level's vertices, walls, rooms and other components to the
 * shared managers in that order, then redraws every room. The remaining members forward straight
 * to the Level.
 */
using System;
using QuateDor.ZHouse.Models;
using System.Collections.Generic;
using UnityEngine;
using VelnerexRuntime;

public class LevelController : IController {
	public Level level;

	public LevelController(){}

	#region IController

	/// <summary>
	/// Returns an empty string when no level is set, and setting Id does nothing in that case.
	/// </summary>
	public String Id {
		get {
			if (level != null) {
				return level.Id;
			}
			return String.Empty;
		}
		set {
			if (level != null) {
				level.Id = value;
			}
		}
	}

	public HouseComponent Model {
		get { return level; }
		set { 
			Level incomingLevel = value as Level;
			if (incomingLevel != null) {
				level = incomingLevel;
				RefreshData();
			}
		}
	}

	public void RefreshData() {
		FillData();
	}

	public void Release() {
	}
	#endregion
	/// <summary>
	/// Builds an empty level with only an id and a name; unlike the Model setter, it does not run
	/// FillData.
	/// </summary>
	public void Create(string id, string name) {
		level = new Level ();
		level.Id = id;
		level.Name = name;
	}

	public void Delete(string id) {

	}

	public void FillData() {

		VertexManager vertexManager = Singleton<HouseDriver>.Instance.VMgr;
		foreach(Vertex vertex in level.Vertices) {
			vertexManager.Create (vertex);
		}

		WallManager wallManager = Singleton<HouseDriver>.Instance.WMgr;
		foreach(WallBase wall in level.Walls) {
			wallManager.Create (wall);
		}

		RoomManager roomManager = Singleton<HouseDriver>.Instance.RMgr;
		foreach(Room room in level.Rooms){
			roomManager.Create (room);
		}

		HouseComponentManager componentManager = Singleton<HouseDriver>.Instance.HMgr;
		foreach(HouseComponent component in level.HouseComponents){
			// Each component gets its controller from the component manager; bound components and
			// curved walls work out their alignment straight away, and suspended ceilings start
			// with their label hidden.
			IController controller = componentManager.Create (component);
			BoundComponentController boundController = controller as BoundComponentController;
			if (boundController != null) {
				boundController.CalcuateAlign ();
			}else{
				CurveWallController curveCon = controller as CurveWallController;
				if (curveCon != null) {
					curveCon.CalcuateAlign ();
				}
			}
			SuspendedCeilingController suspendedController = controller as SuspendedCeilingController;
			if (suspendedController != null) {
				suspendedController.ShowLabel (false);
			}
		}

		// Rooms are redrawn last, after all components are placed; each room controller is cast to
		// RoomController before its renderer is refreshed.
		foreach (KeyValuePair<string, IController> pair in roomManager.Controllers) {
			(pair.Value as RoomController).RefreshRenderer ();
		}
	}

	#region Undo Redo
	public void RefreshGraphWithDoorEdge() {
		level.RefreshGraphWithDoorEdge();
	}

	public void RefreshGraphWithoutRoom()
	{
		level.RefreshGraphWithoutRoom();
	}
	#endregion

	#region PlanLayout Margin
	public Dictionary<string, Vector3[]> SearchSingleWalls() {
		return level.SearchSingleWalls ();
	}

	public List<WallBase> GetSingleWalls() {
		return level.GetSingleWalls ();
	}
	#endregion
}
