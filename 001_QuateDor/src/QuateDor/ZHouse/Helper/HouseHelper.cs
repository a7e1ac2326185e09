/*
 * Keeps one current House model in a static field and connects it to the managers, cameras and UI
 * reached through Singleton<HouseDriver>. CreateHouse or LoadHouse must run first. Nearly every
 * method dereferences house without a null check, and ClearHouse sets it back to null after
 * releasing the managers. Around that state sit geometry queries: bounds, which room holds a point
 * or component, and which walls meet at a vertex. There are also 2D camera framing, per-room area
 * totals, and export to JSON, DXF and, through a coroutine, OBJ. The segment-crossing checks share
 * one private test, SegmentIntersection, which also records the distance to its last accepted hit
 * in maxminDistance.
 */
using Dest.Math;
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using Room = QuateDor.ZHouse.Models.Room;

namespace QuateDor.ZHouse.Helper
{
    /// <summary>
    /// 户型管理，相机移动
    /// </summary>
    public static class HouseHelper
    {
        /// <summary>
        /// True once the undo stack holds more than one entry or forceUpgrade is set; an undo count
        /// of exactly 1 still reads as unmodified.
        /// </summary>
        public static bool HouseModify
        {
            get
            {
                return Singleton<HouseDriver>.Instance.UndoRedo.UndoCount > 1 || forceUpgrade;
            }
        }
        /// <summary>
        /// Written only by SegmentIntersection when it accepts a hit: the distance from the tested
        /// segment's first point to the intersection point. It keeps its previous value when
        /// nothing is hit.
        /// </summary>
        private static float maxminDistance = 0;
        public static float MaxminDistance { get { return maxminDistance; } }
        //强制刷新
        public static bool forceUpgrade = false;
        /// <summary>
        /// 是否修改指南针
        /// </summary>
        public static bool CompassModify = false;

        /// <summary>
        /// Cached instance of the switch-eye tip prefab, so SwitchEyeTip builds it at most once
        /// while it exists.
        /// </summary>
        private static GameObject switchEyeTipObj;

        /// <summary>
        /// The current house; null before CreateHouse or LoadHouse and again after ClearHouse.
        /// </summary>
        private static House house;

        /// <summary>
        /// 创建户型
        /// </summary>
        public static void CreateHouse()
        {
            // house must be assigned before CreateController, which builds one level controller
            // for each entry in house.Levels.
            house = new House();
            house.Version = 2.1f;
            var level = new Level();
            house.AddLevel(level);
            CreateController();
            // The first vertex sits at HouseDrawingModel.InitDrawPoint. It is added to the model
            // before VMgr makes its controller, and a DrawPoint at the same position then gets its
            // controller from HMgr.
            Vertex vertex = new Vertex(IDUtils.NewId(), HouseDrawingModel.InitDrawPoint);
            House.AddVertexToCurrentLevel(vertex);
            Singleton<HouseDriver>.Instance.VMgr.Create(vertex);
            var drawPoint = new DrawPoint(vertex.P);
            House.AddComponentToCurrentLevel(drawPoint);
            Singleton<HouseDriver>.Instance.HMgr.Create(drawPoint);
            // Each call instantiates another tip object.
            CreateDrawTip();
        }

        /// <summary>
        /// 读档
        /// </summary>
        /// <param name="json"></param>
        public static void LoadHouse(string json, string houseId)
        {
            // Both converters are added to readerSettings before it is passed to JsonReader, so
            // they take part in deserializing the House.
            JsonReaderSettings readerSettings = new JsonReaderSettings();
            var converter = new Vector3Converter();
            readerSettings.AddTypeConverter(converter);
            var componentConveter = new HouseComponentConverter();
            readerSettings.AddTypeConverter(componentConveter);
            var reader = new JsonReader(json, readerSettings);
            var loadHouse = (House)reader.Deserialize(typeof(House));
            // The backup lookup runs on houseId even when parsing failed, since it comes before
            // the null check.
            FindHouseBackupData(houseId);
            Debug.Log("读档ID：" + houseId);
            if (loadHouse != null)
            {
                // Equal rooms are merged before FillData, so the rest of the load sees each kept
                // room once.
                CleanSameRoomData(ref loadHouse);
            }

            // Global3D.getLoadMyCompassData latches after the first successful load, so only that
            // load copies its compass rotation into Global3D; later loads leave
            // Global3D.RotationCompass as it was.
            if (loadHouse != null && !Global3D.getLoadMyCompassData)
            {
                Global3D.getLoadMyCompassData = true;
                Global3D.RotationCompass = loadHouse.RotationCompass;
            }
            if (loadHouse != null)
            {
                // The stored id is replaced by the caller's houseId. The house's compass rotation
                // is then overwritten with CommonStatic.RotationCompass rather than kept from the
                // JSON.
                loadHouse.Id = houseId;
                loadHouse.FillData();
                house = loadHouse;
                house.RotationCompass = CommonStatic.RotationCompass;

                // A DrawPoint at Config3D.UnInitVector3 is added only when no current component
                // carries the literal Id checked here.
                if (house.GetCurrentComponents().Find(c => c.Id == "----") == null)
                {
                    var drawPoint = new DrawPoint(Config3D.UnInitVector3);
                    house.AddComponentToCurrentLevel(drawPoint);
                }
                house.ResetVerticesEnum();
            }
            else
            {
                // On a parse failure house keeps whatever it held before; nothing is cleared or
                // replaced.
                Debug.Log("json parse error");
            }
        }

        /// <summary>
        /// 查找此户型是否存在本地备份
        /// </summary>
        /// <param name="houseid"></param>
        private static void FindHouseBackupData(string houseid)
        {
            // A null or empty id skips the lookup; otherwise CreateLocalDataFile is told which
            // house id its local data belongs to.
            if (!string.IsNullOrEmpty(houseid))
            {
                Debug.Log("查找户型" + houseid + "的备份");
                Singleton<CreateLocalDataFile>.Instance.SetCurrentLocalDataID(houseid);
            }
        }

        /// <summary>
        /// 清除相似的房屋信息
        /// </summary>
        /// <param name="jsonHouse"></param>
        private static void CleanSameRoomData(ref House jsonHouse)
        {
            // At the end of each outer pass, remove holds the room that stands for rooms[i]. That
            // is rooms[i] itself unless a later equal room wins the comparison below.
            Room remove = null;

            var rooms = jsonHouse.GetCurrentRooms();
            List<Room> newRooms = new List<Room>();
            for (int i = 0; i < rooms.Count; i++)
            {
                remove = rooms[i];
                // Rooms without a Polygon get one built from the level's vertices before being
                // compared, both as rooms[i] and as each later rooms[j].
                if (rooms[i].Polygon == null)
                {
                    rooms[i].FillData(jsonHouse.GetCurrentVertexs());
                }
                for (int j = i + 1; j < rooms.Count; j++)
                {
                    if (rooms[j].Polygon == null)
                    {
                        rooms[j].FillData(jsonHouse.GetCurrentVertexs());
                    }
                    // Of two equal rooms, the one with the longer Vertex array wins and is written
                    // into both list slots, so later passes meet the winner. On equal lengths
                    // rooms[j] wins. Example: A with 4 vertices at index 0 and an equal B with 6
                    // at index 1. Pass 0 keeps B and sets rooms[0] to B; pass 1 finds B already in
                    // newRooms, so the result is [B].
                    if (rooms[i].Vertex.Length > rooms[j].Vertex.Length)
                    {
                        if (rooms[i].Equals(rooms[j]))
                        {
                            remove = rooms[i];
                            rooms[j] = rooms[i];
                        }
                    }
                    else
                    {
                        if (rooms[j].Equals(rooms[i]))
                        {
                            remove = rooms[j];
                            rooms[i] = rooms[j];
                        }
                    }
                }
                // Contains stops a winner that now fills several slots from being added more than
                // once; first-seen order is kept.
                if (!newRooms.Contains(remove))
                {
                    newRooms.Add(remove);
                }
            }
            // The level's room list is cleared and refilled room by room through
            // AddRoomToCurrentLevel, in the order collected above.
            jsonHouse.GetCurrentRooms().Clear();
            for (int i = 0; i < newRooms.Count; i++)
            {
                jsonHouse.AddRoomToCurrentLevel(newRooms[i]);
            }
        }

        /// <summary>
        /// 组件管理器初始化
        /// </summary>
        public static void CreateController()
        {
            // Must run after house is set; a house with no levels creates no controllers.
            LevelManager lMgr = Singleton<HouseDriver>.Instance.LMgr;
            foreach (Level l in house.Levels)
            {
                lMgr.Create(l);
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public static void ClearHouse()
        {
            // Drawing state and UI are reset first, then ThreeDCreator's output, then the
            // managers, then the model reference and helper caches, and pooled resources last.
            Singleton<HouseDrawingModel>.Instance.Reset();
            // Both configs go back to 2.8, so a following CreateHouse starts at that height;
            // ToJson later writes Config3D.WALL_HEIGHT into the house.
            Config.WALL_HEIGHT = Config3D.WALL_HEIGHT = 2.8f;
            SelectHelper.ForceDeSelect();
            //混装组件吸附提示关闭
            NumkeyUI.Instance.Close();
            //指北针
            CompassMgr.Instance.Close();
            Singleton<ThreeDCreator>.Instance.Clear();
            //物件管理器
            IManager manager = Singleton<HouseDriver>.Instance.VMgr;
            // Managers are released in the order VMgr, WMgr, RMgr, HMgr, LMgr, each through the
            // IManager interface.
            manager.Release();
            manager = Singleton<HouseDriver>.Instance.WMgr;
            manager.Release();
            manager = Singleton<HouseDriver>.Instance.RMgr;
            manager.Release();
            manager = Singleton<HouseDriver>.Instance.HMgr;
            manager.Release();
            manager = Singleton<HouseDriver>.Instance.LMgr;
            manager.Release();
            // Until CreateHouse or LoadHouse runs again, methods that dereference house will
            // throw. Only CalculateHouseBounds and Vertex2Point check for null and return empty
            // results.
            house = null;
            CompassModify = false;
            Singleton<BoundComponentTipManage>.Instance.ClearComponentTip();
            MarginController.Release();
            SizeHelper.Clear();
            LabelHelper.Clear();
            Singleton<ResourcesHelper>.Instance.ForceReturnAllObject();
        }

        /// <summary>
        /// 清除上一次保存本地的状态存储
        /// </summary>
        public static void ClearRecord()
        {
            HouseCacheTool.DelectCacheFile(string.Empty);
            // The key is set to an empty string rather than deleted; PlayerPrefs.GetString returns
            // an empty string for a missing key as well, so readers see the same value.
            PlayerPrefs.SetString("houseId", string.Empty);
        }
        /// <summary>
        /// 户型
        /// </summary>
        public static House House { get { return house; } set { house = value; } }
        /// <summary>
        /// 温馨提示引导
        /// </summary>
        public static bool havethumbnail = true;

        /// <summary>
        /// 获取房间中心位置(第一个房间的中心位置)
        /// </summary>
        /// <returns></returns>
        public static Vector3 FristRoomCenter()
        {
            // Uses the centre of the first room's axis-aligned bounding box, not its area
            // centroid, so for an L-shaped room the point can fall outside the room. Returns
            // Vector3.zero when there are no rooms; the first room must have a Polygon.
            var rooms = house.GetCurrentRooms();
            if (rooms.Count < 1)
            {
                return Vector3.zero;
            }
            Room room = rooms[0];
            Vector3 boundsMin;
            Vector3 boundsMax;
            Extension.BoundsPoint(room.Polygon.ToArray(), out boundsMin, out boundsMax);
            var center = (boundsMin + boundsMax) * 0.5f;
            return center;
        }

        /// <summary>
        /// 设置整体房屋(户型)中心
        /// </summary>
        public static void SetHouseCenterPos()
        {
            // Nothing is moved unless the level has both vertices and rooms.
            var vertexex = house.GetCurrentVertexs();
            if (vertexex.Count == 0 || house.GetCurrentRooms().Count == 0)
            {
                return;
            }
            // The centre comes from the bounds of all placed vertices, not room polygons. The
            // camera keeps its own height, so only x and z change.
            var houseCenter = CalculateHouseCenter();
            var camera2DCtrl = Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>();
            camera2DCtrl.SetCenter(new Vector3(houseCenter.x, Singleton<HouseDriver>.Instance.CMgr.Camera2D.transform.position.y, houseCenter.z));
        }

        /// <summary>
        /// 获取整体房屋(户型)中心
        /// </summary>
        public static Vector3 GetHouseCenterPosition(out float size)
        {
            // size stays 4.5 when there is nothing to frame.
            size = 4.5f;
            var vertexex = house.GetCurrentVertexs();
            if (vertexex.Count == 0 || house.GetCurrentRooms().Count == 0)
            {
                return Vector3.zero;
            };
            Vector3 min;
            Vector3 max;
            CalculateHouseBounds(out min, out max);
            Vector3 center = (min + max) * 0.5f;
            // Only x gets 0.8 of padding on each side, z is left unpadded, and size is the larger
            // span. Example: vertices spanning x 0..6 and z 0..5 give centre x 3, z 2.5, a padded
            // x span of 7.6 against a z span of 5, and so size 7.6.
            min -= new Vector3(0.8f, 0, 0);
            max += new Vector3(0.8f, 0, 0);
            float xSize = (max.x - min.x);
            float zSize = (max.z - min.z);
            size = zSize > xSize ? zSize : xSize;
            return center;
        }

        /// <summary>
        /// 是否有墙
        /// </summary>
        /// <returns></returns>
        public static bool HasWalls()
        {
            // Counts vertices only, so a vertex with no wall attached still makes this true.
            var vertices = house.GetCurrentVertexs();
            return vertices.Count > 0;
        }
        /// <summary>
        /// 将整体房屋(户型)平滑移到中心位置
        /// </summary>
        public static void SetHouseLerpToCenter()
        {
            if (!Singleton<HouseDriver>.Instance.CMgr.Camera2D.enabled) Singleton<HouseDriver>.Instance.CMgr.Camera2D.enabled = true;

            var vertexex = house.GetCurrentVertexs();
            if (vertexex.Count == 0
                || house.GetCurrentRooms().Count == 0)
            {
                // With no vertices or no rooms, the camera returns to Config3D.CameraMainPos at
                // size 5 with a zoom cap of 16.
                Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().MoveTo(Config3D.CameraMainPos);
                Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().LerpOrthographicSize(5);
                Camera2DCtrl.maxSize = 16;
                return;
            };
            Vector3 min;
            Vector3 max;
            CalculateHouseBounds(out min, out max);
            Vector3 center = (min + max) * 0.5f;
            min -= new Vector3(0.8f, 0, 0);
            max += new Vector3(0.8f, 0, 0);
            float xSize = (max.x - min.x);
            float zSize = (max.z - min.z);
            // The orthographic target is the larger padded span plus 1, and the zoom cap is the
            // span plus 11, truncated to an int. Example: size 7.6 gives a target of 8.6 and
            // maxSize (int)18.6 = 18.
            float size = zSize > xSize ? zSize : xSize;
            var camera2DCtrl = Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>();
            camera2DCtrl.MoveTo(new Vector3(center.x, Singleton<HouseDriver>.Instance.CMgr.Camera2D.transform.position.y, center.z));
            camera2DCtrl.LerpOrthographicSize(size + 1f);
            Camera2DCtrl.maxSize = (int)(size + 11f);
        }
        /// <summary>
        /// 将墙平滑移到中心位置
        /// </summary>
        public static void SetWallLerpToCenter(WallBase wallBase)
        {
            if (!Singleton<HouseDriver>.Instance.CMgr.Camera2D.enabled) Singleton<HouseDriver>.Instance.CMgr.Camera2D.enabled = true;

            Vector3 min;
            Vector3 max;
            // Frames one wall from the bounds of GetOutWallBound, with no empty check; padding,
            // target size and cap follow the same rule as SetHouseLerpToCenter.
            Vector3[] wallBound = wallBase.GetOutWallBound();
            Extension.BoundsPoint(wallBound, out min, out max);
            Vector3 center = (min + max) * 0.5f;
            min -= new Vector3(0.8f, 0, 0);
            max += new Vector3(0.8f, 0, 0);
            float xSize = (max.x - min.x);
            float zSize = (max.z - min.z);
            float size = zSize > xSize ? zSize : xSize;
            var camera2DCtrl = Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>();
            camera2DCtrl.MoveTo(new Vector3(center.x, Singleton<HouseDriver>.Instance.CMgr.Camera2D.transform.position.y, center.z));
            camera2DCtrl.LerpOrthographicSize(size + 1f);
            Camera2DCtrl.maxSize = (int)(size + 11f);
        }

        /// <summary>
        /// 将整体房屋(户型)平滑移到中心位置
        /// </summary>
        public static void SetHandPaintedCameraLerpToHouseCenter()
        {
            // Same framing as SetHouseLerpToCenter, applied to the hand-painted top camera. It
            // uses SetCameraSize instead of LerpOrthographicSize and sets that controller's own
            // static maxSize.
            if (!Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.enabled)
            {
                Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.enabled = true;
            }

            var vertexex = house.GetCurrentVertexs();
            if (vertexex.Count == 0
                || house.GetCurrentRooms().Count == 0)
            {
                Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.GetComponent<CameraHandPaintedTopCtrl>().MoveTo(Config3D.CameraMainPos);
                Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.GetComponent<CameraHandPaintedTopCtrl>().SetCameraSize(5);
                CameraHandPaintedTopCtrl.maxSize = 16;
                return;
            };
            Vector3 min;
            Vector3 max;
            CalculateHouseBounds(out min, out max);
            Vector3 center = (min + max) * 0.5f;
            min -= new Vector3(0.8f, 0, 0);
            max += new Vector3(0.8f, 0, 0);
            float xSize = (max.x - min.x);
            float zSize = (max.z - min.z);
            float size = zSize > xSize ? zSize : xSize;
            var camera2DCtrl = Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.GetComponent<CameraHandPaintedTopCtrl>();
            camera2DCtrl.MoveTo(new Vector3(center.x, Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.transform.position.y, center.z));
            camera2DCtrl.SetCameraSize(size + 1f);
            CameraHandPaintedTopCtrl.maxSize = (int)(size + 11f);
        }

        /// <summary>
        /// 相机让第一个绘制点居中
        /// </summary>
        /// <param name="targetPos"></param>
        public static void SetHouseMoveToDrawPoint(Vector3 targetPos)
        {
            // targetPos is used as given, including its y, unlike the framing methods that keep
            // the camera's current height. Size goes back to 5 and the cap to 16.
            if (!Singleton<HouseDriver>.Instance.CMgr.Camera2D.enabled)
            {
                Singleton<HouseDriver>.Instance.CMgr.Camera2D.enabled = true;
            }

            Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().MoveTo(targetPos);
            Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().LerpOrthographicSize(5);
            Camera2DCtrl.maxSize = 16;
        }

        /// <summary>
        /// 计算房间面积
        /// </summary>
        public static void CalculateHouseArea(out AreaList houseArea)
        {
            // For each room, floor area and perimeter come straight from its RoomController. Wall
            // face area starts from the controller's value and grows with every component aligned
            // to one of that room's walls.
            houseArea = new AreaList();
            var rmgr = Singleton<HouseDriver>.Instance.RMgr;
            var hmgr = Singleton<HouseDriver>.Instance.HMgr;
            //每个房间
            foreach (Room r in house.GetCurrentRooms())
            {
                // Every room must have a controller in RMgr, and every current component one in
                // HMgr; both indexers are used without a presence check.
                var rctrl = rmgr.Controllers[r.Id] as RoomController;
                RoomArea roomArea = new RoomArea();
                roomArea.id = r.Id;
                roomArea.name = rctrl.Room.Name;
                //地面面积
                Area fArea = new Area("地面面积", rctrl.CalculateArea(), "㎡");
                fArea.Format();
                roomArea.areas.Add(fArea);
                //地面周长
                Area fPeri = new Area("地面周长", rctrl.CalculatePerimeter(), "m");
                fPeri.Format();
                roomArea.areas.Add(fPeri);

                //墙面面积
                Area wArea = new Area("墙面面积", rctrl.CalculateWallFaceArea(), "㎡");
                Area doorArea = new Area("门窗面积", 0, "㎡");
                // Fills r.currentRoomWall, which the lookups below search, so it must run before
                // the component loop.
                r.GetCurrentRoomWall();
                foreach (var comp in house.GetCurrentComponents())
                {
                    // A component counts when its AlignId names one of this room's walls. The
                    // CurveWall lookup runs second, so it decides when both casts succeed.
                    var bc = comp as BoundComponent;
                    var cw = comp as CurveWall;
                    WallBase wallBase = null;
                    if (bc != null)
                    {
                        wallBase = r.currentRoomWall.Find(w => w.Id == bc.AlignId);
                    }
                    if(cw != null)
                    {
                        wallBase = r.currentRoomWall.Find(w => w.Id == cw.AlignId);
                    }
                    if (wallBase == null)
                    {
                        continue;
                    }
                    // Components whose controller does not implement IArea are skipped. Otherwise
                    // their door/window area and wall face area are each added to the running
                    // totals.
                    var ctrl = hmgr.Controllers[comp.Id] as QuateDor.ZHouse.Models.Interface.IArea;
                    if (ctrl != null)
                    {
                        var dat = doorArea.value;
                        dat += ctrl.DoorAndWindowArea();
                        doorArea.SetValue(dat);
                        dat = wArea.value;
                        dat += ctrl.WallFaceArea();
                        wArea.SetValue(dat);
                    }
                }
                // Format runs only after every component has been summed, on the final totals.
                wArea.Format();
                roomArea.areas.Add(wArea);
                doorArea.Format();
                roomArea.areas.Add(doorArea);

                houseArea.rooms.Add(roomArea);
            }
            // Totals are computed once all rooms are in the list, tagged with house.Id.
            houseArea.CalculateTotal(house.Id);
        }

        /// <summary>
        /// 计算整体户型的边界
        /// </summary>
        /// <param name="min">minmax</param>
        public static void CalculateHouseBounds(out Vector3 min, out Vector3 max)
        {
            // Both outputs stay at zero when there is no house.
            min = Vector3.zero;
            max = Vector3.zero;
            if (house == null) {
                return;
            }
            var vertexex = house.GetCurrentVertexs();
            List<Vector3> Ps = new List<Vector3>();
            for (int i = 0; i < vertexex.Count; i++)
            {
                // Vertices still at Vertex.UnInitVector3 are left out, so they do not stretch the
                // bounds.
                if (!vertexex[i].P.EqualsWithEpsilonLower(Vertex.UnInitVector3))
                {
                    Ps.Add(vertexex[i].P);
                }
            }
            Extension.BoundsPoint(Ps, out min, out max);
        }
        /// <summary>
        /// 计算整体户型的中心
        /// </summary>
        public static Vector3 CalculateHouseCenter()
        {
            Vector3 min;
            Vector3 max;
            CalculateHouseBounds(out min, out max);
            return (min + max) * 0.5f;
        }

        /// <summary>
        /// 计算整体所有房间的边界
        /// </summary>
        /// <param name="min">minmax</param>
        public static void CalculateHouseRoomBounds(out Vector3 min, out Vector3 max)
        {
            // Unlike CalculateHouseBounds, this works from room polygons, so vertices belonging to
            // no room are ignored; every room's Polygon must be non-null.
            var rooms = house.GetCurrentRooms();
            List<Vector3> Ps = new List<Vector3>();
            foreach (var rm in rooms)
            {
                Ps.AddRange(rm.Polygon);
            }
            Extension.BoundsPoint(Ps.ToArray(), out min, out max);
        }

        /// <summary>
        /// 计算整体所有房间的中心
        /// </summary>
        public static Vector3 CalculateHouseRoomCenter()
        {
            Vector3 min;
            Vector3 max;
            CalculateHouseRoomBounds(out min, out max);
            return (min + max) * 0.5f;
        }

        /// <summary>
        /// 求解户型数据
        /// </summary>
        /// <returns></returns>
        public static string ToJson()
        {
            // Writes the current Config3D.WALL_HEIGHT into the live house before serializing, so
            // the saved height follows the global setting.
            house.SetCurrentHeight(Config3D.WALL_HEIGHT);
            return JsonWriter.Serialize(house);
        }


        /// <summary>
        /// 序列化数据，提交使用数据
        /// </summary>
        /// <returns></returns>
        public static string ToJsonUsedData()
        {
            // The height is set on the object CloneUsedData returns, and that object is what gets
            // serialized.
            var tempHouse=  house.CloneUsedData();
            tempHouse.SetCurrentHeight(Config3D.WALL_HEIGHT);
            return JsonWriter.Serialize(tempHouse);
        }


        /// <summary>
        /// 求解户型数据
        /// </summary>
        /// <returns></returns>
        public static string ToDXF(string designName, string community)
        {
            // Builds a minimal DXF text: a HEADER section, then one ENTITIES section holding
            // walls, rooms, doors, windows and two title lines, closed by ENDSEC and EOF. In DXF
            // each group-code line comes before its value.
            var dxf = new System.Text.StringBuilder("0\nSECTION\n2\nHEADER\n9\n$ACADVER\n1\nAC1009\n0\nENDSEC\n0\nSECTION\n2\nENTITIES\n");
            foreach (var wall in house.GetCurrentWalls())
            {
                // side is the wall direction turned a quarter turn in the x/z plane and scaled to
                // half the thickness, so the four corners trace the wall's outline. Example: a
                // wall from (0,0,0) to (4,0,0) with direction (1,0,0) and Tickness 0.24 gives side
                // (0,0,0.12) and corners (0,0,0.12), (4,0,0.12), (4,0,-0.12), (0,0,-0.12).
                var side = new Vector3(-wall.GetDirection().z, 0, wall.GetDirection().x) * wall.Tickness * 0.5f;
                DXFPolyline(dxf, "WALL", new Vector3[] { wall.V1.P + side, wall.V2.P + side, wall.V2.P - side, wall.V1.P - side });
            }
            foreach (Room r in house.GetCurrentRooms())
            {
                // Rooms whose Polygon was never built are skipped. Each drawn room also gets its
                // name as text of height 200, placed at CalculateCenter.
                if (r.Polygon == null) continue;
                DXFPolyline(dxf, "ROOM", r.Polygon.ToArray());
                DXFText(dxf, "ROOM", r.CalculateCenter(), 200, r.Name);
            }
            foreach (var com in house.GetCurrentComponents())
            {
                var bc = com as BoundComponent;
                // Only components of a door or window type contribute, drawn as a closed outline
                // through their bounds corners.
                if (bc != null && com.Type.isAlignDoorOrWindow())
                {
                    DXFPolyline(dxf, "DOOR_WINDOW", bc.bounds);
                }
            }
            Vector3 min, max;
            CalculateHouseBounds(out min, out max);
            // The design name and community go 0.6 and 1.1 below the house's smallest z, starting
            // at its smallest x, so the community line sits under the name. Text height 300 is in
            // the millimetre units DXFPoint produces.
            DXFText(dxf, "TITLE", new Vector3(min.x, 0, min.z - 0.6f), 300, designName);
            DXFText(dxf, "TITLE", new Vector3(min.x, 0, min.z - 1.1f), 300, community);
            return dxf.Append("0\nENDSEC\n0\nEOF\n").ToString();
        }

        /// <summary>
        /// DXF闭合多段线，米转毫米，平面为x/z
        /// </summary>
        private static void DXFPolyline(System.Text.StringBuilder dxf, string layer, Vector3[] points)
        {
            // Group 66 set to 1 says vertices follow, and 70 set to 1 closes the polyline. The
            // polyline's own point is written as zero; each VERTEX then carries the layer, and
            // SEQEND ends the list.
            dxf.Append("0\nPOLYLINE\n8\n" + layer + "\n66\n1\n10\n0\n20\n0\n30\n0\n70\n1\n");
            foreach (var p in points)
            {
                dxf.Append("0\nVERTEX\n8\n" + layer + "\n" + DXFPoint(p));
            }
            dxf.Append("0\nSEQEND\n8\n" + layer + "\n");
        }

        /// <summary>
        /// DXF文字，非ASCII字符写作\U+XXXX
        /// </summary>
        private static void DXFText(System.Text.StringBuilder dxf, string layer, Vector3 p, int height, string text)
        {
            dxf.Append("0\nTEXT\n8\n" + layer + "\n" + DXFPoint(p) + "40\n" + height + "\n1\n");
            // Null text writes nothing. Each UTF-16 unit below 128 is written as is, and any other
            // becomes \U+ with four uppercase hex digits; for example, code 233 becomes \U+00E9. A
            // character outside the basic plane is written as its two surrogate units separately.
            foreach (char c in text ?? string.Empty)
            {
                dxf.Append(c < 128 ? c.ToString() : "\\U+" + ((int)c).ToString("X4"));
            }
            dxf.Append("\n");
        }

        private static string DXFPoint(Vector3 p)
        {
            // x and z in metres become DXF X and Y in millimetres, y is dropped and Z is always 0.
            // InvariantCulture keeps a period as the decimal mark, and at most three decimals are
            // written. Example: (1.2345, 0, -0.6) becomes X 1234.5 and Y -600.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "10\n{0:0.###}\n20\n{1:0.###}\n30\n0\n", p.x * 1000, p.z * 1000);
        }

        /// <summary>
        /// 返回obj文件
        /// </summary>
        /// <returns></returns>
        public static void ToObj(Action<string> callback)
        {
            // Returns at once; the OBJ text reaches callback later from the coroutine, which runs
            // on the UnityBehaviour singleton.
            QuateDor.ZHouse.Common.MonoSingleton<UnityBehaviour>.Instance.StartCoroutine(MonoToObj(callback));
        }

        /// <summary>
        /// Returns an empty string if serialization throws, and the message is only logged; the
        /// area calculation itself sits outside the try.
        /// </summary>
        public static string GetAreaJson()
        {
            AreaList areaList = null;
            CalculateHouseArea(out areaList);
            string json = string.Empty;
            try
            {
                json = JsonWriter.Serialize(areaList);
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
            }
            return json;
        }

        private static IEnumerator MonoToObj(Action<string> callback)
        {
            // One frame passes after Execute(false) and another after the roomRoot lookup before
            // CreateObj gets that child. roomRoot must exist, or roomRoot.gameObject throws. The
            // generated root is destroyed once CreateObj returns, and Unity carries out Destroy at
            // the end of the frame.
            GameObject go = Singleton<ThreeDCreator>.Instance.Execute(false);
            yield return null;
            Transform roomRoot = go.transform.Find("roomRoot");
            yield return null;
            Singleton<CreateObjClass>.Instance.CreateObj(roomRoot.gameObject, callback);
            GameObject.Destroy(go);
        }

        /// <summary>
        /// Passes straight through to HouseSnapshoot.Execute.
        /// </summary>
        public static void Snapshoot(int width, int height, Action<byte[]> callback)
        {
            HouseSnapshoot.Execute(width, height, callback);
        }

        /// <summary>
        /// 删除顶点，合并同方向的墙
        /// </summary>
        /// <param name="p"></param>
        public static void TestDeleteV(Vector3 p)
        {
            // A point equal to Vector3.zero is ignored entirely.
            if (!p.EqualsWithEpsilonLower(Vector3.zero))
            {
                List<WallBase> walls = house.GetCurrentWalls();
                WallBase wall = walls.Find(w => w.V1.P.EqualsWithEpsilonLower(p) || w.V2.P.EqualsWithEpsilonLower(p));
                Debug.Log("查找：" + walls.FindAll(w => w.V1.P.EqualsWithEpsilonLower(p) || w.V2.P.EqualsWithEpsilonLower(p)).Count);
                // When no wall touches p, only the vertex at p is deleted through VMgr.
                if (wall == null)
                {
                    var vertexId = Singleton<HouseDriver>.Instance.VMgr.GetIdByValue(p);
                    Singleton<HouseDriver>.Instance.VMgr.Delete(vertexId);
                }
                else
                {
                    Vector3 dir = (wall.V2.P - wall.V1.P).normalized;
                    // Walls merge only when exactly two walls end at p parallel to the first wall
                    // found there, and fewer than three wall segments pass within 0.001 of p.
                    // Example: collinear walls (0,0,0)-(2,0,0) and (2,0,0)-(5,0,0) with p at
                    // (2,0,0) give counts 2 and 2, so they merge. A third wall starting at p
                    // raises the count to 3 and nothing changes.
                    int pointInWallCount = PointInWallCount(walls, p);
                    var sameDirWall = walls.FindAll(w => (p.EqualsWithEpsilonLower(w.V1.P) || p.EqualsWithEpsilonLower(w.V2.P)) && w.GetDirection().IsParallel(dir));
                    if (sameDirWall.Count == 2 && pointInWallCount < 3)
                    {
                        var combine = new Template2<Template2<Vector3>>(
                            new Template2<Vector3>(sameDirWall[0].V1.P, sameDirWall[0].V2.P),
                            new Template2<Vector3>(sameDirWall[1].V1.P, sameDirWall[1].V2.P));
                        // The two walls' endpoint pairs go to CombineWall; the vertex at p is then
                        // deleted only if no wall in the walls list still touches it.
                        Singleton<HouseDriver>.Instance.WMgr.CombineWall(combine.v1.v1, combine.v1.v2, combine.v2.v1, combine.v2.v2);
                        Debug.Log("删墙合并");
                        wall = walls.Find(w => w.V1.P.EqualsWithEpsilonLower(p) || w.V2.P.EqualsWithEpsilonLower(p));
                        if (wall == null)
                        {
                            var vertexId = Singleton<HouseDriver>.Instance.VMgr.GetIdByValue(p);
                            Singleton<HouseDriver>.Instance.VMgr.Delete(vertexId);
                        }
                        // RebuildRoom is flagged and a BuildRoom event queued, so rooms are
                        // rebuilt after the wall change.
                        Singleton<HouseDrawingModel>.Instance.RebuildRoom = true;
                        Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.BuildRoom, false);
                    }
                }
            }
        }

        /// <summary>
        /// A null vertex is ignored. Otherwise it is removed through VMgr, and, as in TestDeleteV,
        /// a room rebuild is flagged and queued.
        /// </summary>
        public static void DeleteComponentVertex(Vertex vertex)
        {
            if (vertex != null) {
                Singleton<HouseDriver>.Instance.VMgr.Delete(vertex.Id);
                Singleton<HouseDrawingModel>.Instance.RebuildRoom = true;
                Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.BuildRoom, false);
            }
        }

        /// <summary>
        /// Counts walls whose segment passes within 0.001 of startPos, so a wall running through
        /// the point mid-span counts as well as one ending there. Wall Ids must be unique, since
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        private static int PointInWallCount(List<WallBase> walls, Vector3 startPos)
        {
            Dictionary<string, Segment3> segmentsById = new Dictionary<string, Segment3>();
            foreach (WallBase wall in walls)
            {
                segmentsById.Add(wall.Id, new Segment3(wall.V1.P, wall.V2.P));
            }
            int num = 0;
            foreach (KeyValuePair<string, Segment3> keyValuePair in segmentsById)
            {
                float distance = keyValuePair.Value.DistanceTo(startPos);
                if (distance <= 0.001f)
                {
                    num++;
                }
            }
            return num;
        }
        //是否有自绘房间的墙
        public static bool IsRoomWall(string wallId, out string roomId)
        {
            // An empty id, or one not found on the current level, returns false with an empty
            // roomId.
            roomId = string.Empty;
            if (string.IsNullOrEmpty(wallId))
            {
                return false;
            }
            var wall = house.FindCurrentLevelWall(wallId);
            if (wall == null)
            {
                return false;
            }
            return IsRoomWall(wall.V1.P, wall.V2.P, out roomId);
        }
        public static bool IsRoomWall(Vector3 v1, Vector3 v2, out string roomId)
        {
            roomId = string.Empty;
            // A room matches when at least two of its polygon points equal either end of the wall;
            // those points need not be adjacent. Only the first matching room is reported, and
            // every room's Polygon must be non-null.
            foreach (var room in House.GetCurrentRooms())
            {
                int count = 0;
                for (int j = 0; j < room.Polygon.Count; j++)
                {
                    if (room.Polygon[j].EqualsWithEpsilonLower(v1) || room.Polygon[j].EqualsWithEpsilonLower(v2))
                    {
                        count++;
                    }
                    if (count == 2)
                    {
                        roomId = room.Id;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 房间墙列表
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        public static int RoomWallCount(Vector3 v1, Vector3 v2, out string roomId)
        {
            // Counts matching points across all rooms, dropping one from the running total
            // whenever it turns odd, and returns half the total. Example: rooms A and B both hold
            // both ends and room C holds only v1. A brings the total to 2, B to 4, and C to 5,
            // which drops back to 4, so the result is 2. roomId is the first room with two
            // matches.
            int count = 0;
            roomId = string.Empty;
            foreach (var room in House.GetCurrentRooms())
            {
                int roomCount = 0;
                for (int j = 0; j < room.Polygon.Count; j++)
                {
                    if (room.Polygon[j].EqualsWithEpsilonLower(v1) || room.Polygon[j].EqualsWithEpsilonLower(v2))
                    {
                        count++;
                        roomCount++;
                    }
                    if (roomCount == 2 && roomId == string.Empty)
                    {
                        roomId = room.Id;
                    }
                }
                if (count % 2 != 0)
                {
                    count--;
                }
            }
            return count / 2;
        }

        //是否有自绘房间的墙列表
        public static bool IsRoomWall(string wallId, out List<string> roomId)
        {
            roomId = new List<string>();
            if (string.IsNullOrEmpty(wallId))
            {
                return false;
            }
            var wall = house.FindCurrentLevelWall(wallId);
            if (wall == null)
            {
                return false;
            }
            return IsRoomWall(wall.V1.P, wall.V2.P, out roomId);
        }
        public static bool IsRoomWall(Vector3 v1, Vector3 v2, out List<string> roomId)
        {
            // Collects every room whose count ends at exactly 2. A match on v1 skips the count
            // check through continue, so the loop only stops at a later point; a room reaching
            // three matches first is left out.
            roomId = new List<string>();
            foreach (var room in House.GetCurrentRooms())
            {
                int count = 0;
                for (int j = 0; j < room.Polygon.Count; j++)
                {
                    if (room.Polygon[j].EqualsWithEpsilonLower(v1))
                    {
                        count++;
                        continue;
                    }
                    if (room.Polygon[j].EqualsWithEpsilonLower(v2))
                    {
                        count++;
                    }
                    if (count == 2)
                    {
                        break;
                    }
                }
                if (count == 2)
                {
                    roomId.Add(room.Id);
                }
            }
            return roomId.Count > 0;
        }

        /// <summary>
        /// 组件是否在户型内
        /// </summary>
        /// <param name="com"></param>
        /// <returns></returns>
        public static bool IsRoomComponent(BoundComponent com, RoomController room)
        {
            // v1 and v2 are the midpoints of the component's two end edges, bounds[0]-bounds[3]
            // and bounds[1]-bounds[2].
            Vector3 v1 = (com.bounds[0] + com.bounds[3]) * 0.5f;
            Vector3 v2 = (com.bounds[1] + com.bounds[2]) * 0.5f;
            // When the component is aligned to a wall that has a controller, both ends are
            // projected onto that wall's line, so the room test uses points on the wall.
            if (!string.IsNullOrEmpty(com.AlignId) && Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(com.AlignId))
            {
                WallBase wall = House.FindCurrentLevelWall(com.AlignId);
                Line3 line = Line3.CreateFromTwoPoints(wall.V1.P, wall.V2.P);
                v1 = line.Project(v1);
                v2 = line.Project(v2);
            }
            // One end passing PointInOutRoom is enough.
            if (room.PointInOutRoom(v1) || room.PointInOutRoom(v2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 组件是否在户型内
        /// </summary>
        /// <param name="com"></param>
        /// <returns></returns>
        public static bool IsRoomComponent(this BoundComponent com, out string roomId)
        {
            Vector3 v1 = (com.bounds[0] + com.bounds[3]) * 0.5f;
            Vector3 v2 = (com.bounds[1] + com.bounds[2]) * 0.5f;
            if (!string.IsNullOrEmpty(com.AlignId) && Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(com.AlignId))
            {
                WallBase wall = House.FindCurrentLevelWall(com.AlignId);
                Line3 line = Line3.CreateFromTwoPoints(wall.V1.P, wall.V2.P);
                v1 = line.Project(v1);
                v2 = line.Project(v2);
            }

            // Unlike the overload above, a room matches only when both projected ends and the
            // unprojected Center all pass PointInOutRoom. The first such room is returned;
            // otherwise roomId is reset to empty before the next room.
            roomId = string.Empty;
            var rmgr = Singleton<HouseDriver>.Instance.RMgr;
            foreach (var room in house.GetCurrentRooms())
            {
                var rctrl = rmgr.Controllers[room.Id] as RoomController;
                int count = 0;
                if (rctrl.PointInOutRoom(v1))
                {
                    roomId = rctrl.Id;
                    count++;
                }
                if (rctrl.PointInOutRoom(v2))
                {
                    roomId = rctrl.Id;
                    count++;
                }
                if (rctrl.PointInOutRoom(com.Center))
                {
                    roomId = rctrl.Id;
                    count++;
                }
                if (count == 3)
                {
                    return true;
                }
                else
                {
                    roomId = string.Empty;
                }
            }
            return false;
        }

        /// <summary>
        /// 组件中心在那个房间
        /// </summary>
        /// <returns></returns>
        public static string ComponentCenterInRoom(BoundComponent com)
        {
            // Walks RMgr's controllers rather than the level's room list, flattens Center to y =
            // 0, and returns null, not an empty string, when no room contains it.
            var rmgr = Singleton<HouseDriver>.Instance.RMgr;
            foreach (var kv in rmgr.Controllers)
            {
                var rctrl = kv.Value as RoomController;
                var p = com.Center;
                p.y = 0;
                if (rctrl.PointInRoom(p))
                {
                    return rctrl.Id;
                }
            }
            return null;
        }

        /// <summary>
        /// 这个点在哪个房间
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static bool IsPointInHouse(Vector3 p, out RoomController rCtrl)
        {
            var rmgr = Singleton<HouseDriver>.Instance.RMgr;
            foreach (var kv in rmgr.Controllers)
            {
                var rctrl = kv.Value as RoomController;
                // PointInInRoom is called with false, and p is not flattened; the first controller
                // in enumeration order that accepts it wins.
                if (rctrl.PointInInRoom(p, false))
                {
                    rCtrl = rctrl;
                    return true;
                }
            }
            rCtrl = null;
            return false;
        }

        /// <summary>
        /// 获取当前点所在线段的两个端点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Template2<Vector3> GetPointInWallExtremePoint(this Vector3 point)
        {
            // Points and walls are compared after IgnoreYVector3, within 0.0001. The loop never
            // stops early, so a point on several walls, such as a shared corner, takes the ends of
            // the last one in the list. With no match, the default Template2 is returned.
            Template2<Vector3> template2 = new Template2<Vector3>();
            var walls = House.GetCurrentWalls(); 
            foreach(var wall in walls)
            {
                var segment = new Segment3(MathHelper.IgnoreYVector3(wall.V1.P), MathHelper.IgnoreYVector3(wall.V2.P));
                if (segment.DistanceTo(MathHelper.IgnoreYVector3(point)) < 0.0001f)
                {
                    template2.v1 = wall.V1.P;
                    template2.v2 = wall.V2.P;
                }
            }
            return template2;
        }

        /// <summary>
        /// 获取当前顶点的关联墙
        /// </summary>
        /// <param name="vertex"></param>
        /// <returns></returns>
        public static WallBase GetConnectWallByVertex(Vector3 vertex, bool isV2 =true)
        {
            // isV2 true finds the first wall whose V2 is at vertex; false finds the first whose V1
            // is there.
            return House.GetCurrentWalls().Find(wb => { return isV2 ? wb.V2.P.EqualsWithEpsilonLower(vertex) : wb.V1.P.EqualsWithEpsilonLower(vertex); });
        }

        /// <summary>
        /// 获取BoundComponent两侧的最近顶点
        /// </summary>
        /// <param name="boundComponent"></param>
        /// <param name="alignLeft"></param>
        /// <param name="alignRight"></param>
        public static Template2<WallBase> GetConnectVertex(this BoundComponent boundComponent, out Vector3 alignLeft, out Vector3 alignRight)
        {
            // A null component gives both outputs as Config3D.UnInitVector3 and an empty pair.
            if (boundComponent == null)
            {
                alignLeft = Config3D.UnInitVector3;
                alignRight = Config3D.UnInitVector3;
                return new Template2<WallBase>();
            }
            // The two ends lie half of |Size.x| either side of Center along Axis, flattened to y =
            // 0. Example: Center (2,0,0), Axis (1,0,0) and Size.x -0.9 give leftCp (1.55,0,0) and
            // rightCp (2.45,0,0).
            Vector3 leftCp = boundComponent.Center - boundComponent.Axis * Extension.Abs(boundComponent.Size.x) * 0.5f;
            leftCp.y = 0;
            Vector3 rightCp = boundComponent.Center + boundComponent.Axis * Extension.Abs(boundComponent.Size.x) * 0.5f;
            rightCp.y = 0;
            //可能是线段通过组件吸附上去的
            if (!string.IsNullOrEmpty(boundComponent.AlignId) && Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(boundComponent.AlignId))
            {
                WallBase wall = House.FindCurrentLevelWall(boundComponent.AlignId);
                Line3 line = Line3.CreateFromTwoPoints(wall.V1.P, wall.V2.P);
                leftCp = line.Project(leftCp);
                rightCp = line.Project(rightCp);
            }

            alignLeft = Config3D.UnInitVector3;
            alignRight = Config3D.UnInitVector3;
            var template = new Template2<WallBase>();
            //寻找顶点对应的墙的顶点 
            var walls = House.GetCurrentWalls();
            if (walls == null)
            {
                return template;
            }
            foreach (WallBase wb in walls)
            {
                // The scan stops once both sides have an align point. Because of the else-if
                // chain, a wall touching leftCp is not also checked against rightCp.
                if (!alignLeft.EqualsWithEpsilonLower(Config3D.UnInitVector3) && !alignRight.EqualsWithEpsilonLower(Config3D.UnInitVector3))
                {
                    break;
                }
                // The align point is GetInPoint().v2 when the wall's V1 touches the end, and
                // GetInPoint().v1 when its V2 does.
                if (wb.V1.P.EqualsWithEpsilonLower(leftCp))
                {
                    template.v1 = wb;
                    alignLeft = template.v1.GetInPoint().v2;
                }
                else if (wb.V2.P.EqualsWithEpsilonLower(leftCp))
                {
                    template.v1 = wb;
                    alignLeft = template.v1.GetInPoint().v1;
                }
                else if (wb.V1.P.EqualsWithEpsilonLower(rightCp))
                {
                    template.v2 = wb;
                    alignRight = template.v2.GetInPoint().v2;
                }
                else if (wb.V2.P.EqualsWithEpsilonLower(rightCp))
                {
                    template.v2 = wb;
                    alignRight = template.v2.GetInPoint().v1;
                }
            }
            return template;
        }

        /// <summary>
        /// 获取CurveWall两侧的最近墙
        /// </summary>
        /// <param name="curveWall"></param>
        public static Template2<WallBase> GetConnectVertex(CurveWall curveWall)
        {
            // curveWall must not be null. Its ends are projected onto the aligned wall's line when
            // that wall has a controller.
            Vector3 leftCp = curveWall.V1;
            Vector3 rightCp = curveWall.V2;
            var template = new Template2<WallBase>();
            //可能是线段通过组件吸附上去的
            if (!string.IsNullOrEmpty(curveWall.AlignId) && Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(curveWall.AlignId))
            {
                WallBase wall = House.FindCurrentLevelWall(curveWall.AlignId);
                Line3 line = Line3.CreateFromTwoPoints(wall.V1.P, wall.V2.P);
                leftCp = line.Project(leftCp);
                rightCp = line.Project(rightCp);
            }

            //寻找顶点对应的墙的顶点 
            var walls = House.GetCurrentWalls(); 
            foreach (var wb in walls)
            {
                if (template.v1 != null && template.v2 != null)
                {
                    break;
                }
                // Only walls parallel to the curve wall qualify. A parallel wall touching the
                // first end fills v1; otherwise one touching the second end fills v2.
                if (!wb.GetDirection().IsParallel(curveWall.GetDirection()))
                {
                    continue;
                }
                if (wb.V1.P.EqualsWithEpsilonLower(leftCp) || wb.V2.P.EqualsWithEpsilonLower(leftCp))
                {
                    template.v1 = wb;
                }
                else if (wb.V1.P.EqualsWithEpsilonLower(rightCp) || wb.V2.P.EqualsWithEpsilonLower(rightCp))
                {
                    template.v2 = wb;
                }
            }
            return template;
        }

        /// <summary>
        /// 家具组件端点存在哪个房间内
        /// </summary>
        /// <param name="com"></param>
        /// <returns></returns>
        public static string FurnitureBoundInRoom(BoundComponent com)
        {
            var rmgr = Singleton<HouseDriver>.Instance.RMgr;
            foreach (var kv in rmgr.Controllers)
            {
                var rctrl = kv.Value as RoomController;
                int count = 0;
                // Every bounds corner is flattened to y = 0 and tested with PointInInRoom(bd,
                // true). The first room holding exactly four corners is returned, null if none.
                for (int i = 0; i < com.bounds.Length; i++)
                {
                    var bd = com.bounds[i];
                    bd.y = 0;
                    if (rctrl.PointInInRoom(bd, true))
                    {
                        count++;
                    }
                }
                if (count == 4)
                {
                    return rctrl.Id;
                }
            }
            return null;
        }

        public static string PointInRoom(Vector3 worldPosition)
        {
            // Returns an empty string, not null, when the flattened point lies in no room; rooms
            // are tried in level order.
            string roomId = string.Empty;
            var rmgr = Singleton<HouseDriver>.Instance.RMgr;
            worldPosition.y = 0;
            foreach (var room in house.GetCurrentRooms())
            {
                var rctrl = rmgr.Controllers[room.Id] as RoomController;
                if (rctrl.PointInRoom(worldPosition))
                {
                    roomId = rctrl.Id;
                    return roomId;
                }
            }
            return roomId;
        }

        /// <summary>
        /// 墙组件的顶点
        /// </summary>
        /// <returns></returns>
        public static List<Vector3> GetComponentVertexs()
        {
            List<Vector3> vertex = new List<Vector3>();
            var components = house.GetCurrentComponents();
            // A null or empty component list yields an empty list.
            if (components == null || components.Count == 0)
            {
                return vertex;
            }
            foreach (var com in components)
            {
                // CurveWalls add their two ends, BayWindows use the BayWindow vertex mode, and
                // other BoundComponents use ComponentEnum.None; components of any other kind add
                // nothing.
                if (com is CurveWall) {
                    var cw = com as CurveWall;
                    vertex.Add(cw.V1);
                    vertex.Add(cw.V2);
                    continue;
                }
                var bc = com as BoundComponent;
                if (bc == null) {
                    continue;
                }
                if (com is BayWindow){
                    vertex.AddRange(bc.GetComponentVertexList(ComponentEnum.BayWindow));
                }
                else if (com is BoundComponent)
                {
                    vertex.AddRange(bc.GetComponentVertexList(ComponentEnum.None));
                }
            }
            return vertex;
        }
        /// <summary>
        /// 墙组件的端点
        /// 返回门窗极限端点
        /// </summary>
        /// <returns></returns>
        public static List<Vector3> ComponentsVertex2Point(ref List<Vector3> doors)
        {
            List<Vector3> vertex = new List<Vector3>();
            var components = house.GetCurrentComponents();
            foreach (var com in components)
            {
                var bc = com as BoundComponent;
                if (bc == null)
                {
                    continue;
                }
                // Types flagged by IsAlignCheckDelateType, and types whose template sample has
                // Component_Type "Style", contribute no points.
                if (com.Type.IsAlignCheckDelateType())
                {
                    continue;
                }
                //搭配硬装组件的绘制端点
                if (Init.TemplateConfig.GetSampleByComponent_ID(((int)com.Type).ToString(), null) != null)
                {
                    if (Init.TemplateConfig.GetSampleByComponent_ID(((int)com.Type).ToString(), null).Component_Type == "Style")
                    {
                        continue;
                    }
                }
                // p1 and p2 are the midpoints of the component's two end edges.
                var p1 = (bc.bounds[0] + bc.bounds[3]) * 0.5f;
                var p2 = (bc.bounds[1] + bc.bounds[2]) * 0.5f;
                // For a door or window, the unextended ends are recorded in doors, and the
                // returned points are pushed half a Thickness outward along Axis. Example: end
                // midpoints (1,0,0) and (2,0,0) with Axis (1,0,0) and Thickness 0.24 become
                // (0.88,0,0) and (2.12,0,0).
                if (com.Type.isAlignDoorOrWindow())
                {
                    doors.Add(p1);
                    doors.Add(p2);
                    p1 = (bc.bounds[0] + bc.bounds[3] - bc.Axis * bc.Thickness) * 0.5f;
                    p2 = (bc.bounds[1] + bc.bounds[2] + bc.Axis * bc.Thickness) * 0.5f;
                }
                // Contains compares Vector3 values exactly, so points differing only by rounding
                // are both kept.
                if (!vertex.Contains(p1))
                {
                    vertex.Add(p1);
                }
                if (!vertex.Contains(p2))
                {
                    vertex.Add(p2);
                }
            }
            return vertex;
        }

        /// <summary>
        /// 墙组件的端点
        /// 返回和绘制顶点同一的极限端点
        /// </summary>
        /// <returns></returns>
        public static List<Vector3> Vertex2Point()
        {
            List<Vector3> vertex = new List<Vector3>();
            if (house == null) {
                return vertex;
            }
            // Component end points come first, then each house vertex not already listed and not
            // exactly at a door or window's unextended end. Distance <= 0 holds only for identical
            // points. A wall vertex at a door's edge therefore gives way to the door's extended
            // point.
            List<Vector3> doors = new List<Vector3>();
            //门窗极限端点
            vertex.AddRange(ComponentsVertex2Point(ref doors));
            var allVertex = house.GetCurrentVertexs();
            for (int i = 0; i < allVertex.Count; i++)
            {
                if (vertex.Contains(allVertex[i].P))
                {
                    continue;
                }
                bool isDoor = false;
                for (int j = 0; j < doors.Count; j++)
                {
                    if (Vector3.Distance(allVertex[i].P, doors[j]) <= 0)
                    {
                        isDoor = true;
                        break;
                    }
                }
                if (isDoor)
                {
                    continue;
                }
                vertex.Add(allVertex[i].P);
            }
            return vertex;
        }

        /// <summary>
        /// 墙线段向量化
        /// </summary>
        public static void MakeHouseSegment2(ref List<Segment2> segs)
        {
            var walls = House.GetCurrentWalls();
            foreach (var wall in walls)
            {
                // Rounds both ends through ToVector2Round3 and appends to the caller's list
                // without clearing it.
                segs.Add(new Segment2(wall.V1.P.ToVector2Round3(), wall.V2.P.ToVector2Round3()));
            }
        }

        /// <summary>
        /// 墙面组件的线段
        /// </summary>
        /// <param name="segs"></param>
        public static void MakeHouseComponentsSegment2(ref List<Segment2> segs)
        {
            //四个预留距离获取三条线段
            var components = House.GetCurrentComponents();
            foreach (var comp in components)
            {
                //门窗类型
                if (comp.Type.isAlignDoorOrWindow())
                {
                    // A curve wall adds a cross segment at each end, spanning its own Tickness.
                    // Each is pushed outward along the curve wall's direction by half of
                    // Config3D.WALL_TICKNESS.
                    if (comp.Type == ComponentEnum.CurveWall)
                    {
                        CurveWall cw = comp as CurveWall;
                        segs.Add(new Segment2((cw.V1 - cw.GetDirection() * Config3D.WALL_TICKNESS * 0.5f + cw.Tickness * 0.5f * cw.GetCrossDirection()).ToVector2Round3(),
                        (cw.V1 - cw.GetDirection() * Config3D.WALL_TICKNESS * 0.5f - cw.Tickness * 0.5f * cw.GetCrossDirection()).ToVector2Round3()));

                        segs.Add(new Segment2((cw.V2 + cw.GetDirection() * Config3D.WALL_TICKNESS * 0.5f + cw.Tickness * 0.5f * cw.GetCrossDirection()).ToVector2Round3(),
                        (cw.V2 + cw.GetDirection() * Config3D.WALL_TICKNESS * 0.5f - cw.Tickness * 0.5f * cw.GetCrossDirection()).ToVector2Round3()));

                        segs.Add(new Segment2((cw.V2 + cw.GetDirection() * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3(),
                        (cw.V2 + cw.GetDirection() * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3()));


                    } else {
                        var bc = comp as BoundComponent;
                        //中线
                        var dir = (bc.bounds[0] - bc.bounds[1]).normalized;
                        segs.Add(new Segment2((bc.bounds[0] + dir * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3(),
                        (bc.bounds[3] + dir * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3()));

                        segs.Add(new Segment2((bc.bounds[1] - dir * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3(),
                        (bc.bounds[2] - dir * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3()));

                        segs.Add(new Segment2(((bc.bounds[0] + bc.bounds[3]) * 0.5f + dir * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3(),
                        ((bc.bounds[1] + bc.bounds[2]) * 0.5f + dir * Config3D.WALL_TICKNESS * 0.5f).ToVector2Round3()));
                    }
                }
            }
        }
        /// <summary>
        /// 是否有交点
        /// </summary>
        public static bool CheckWallCross(Vector3 A, Vector3 B, List<Segment2> segs)
        {
            // Stops at the first segment SegmentIntersection accepts, so maxminDistance holds the
            // distance to that hit.
            bool bol = false;
            Segment2 segment2 = new Segment2(((A).ToVector2()).ToVector2Round3(), ((B).ToVector2()).ToVector2Round3());
            foreach (var seg in segs)
            {
                if (SegmentIntersection(segment2, seg))
                {
                    bol = true;
                    break;
                }
            }
            return bol;
        }
        /// <summary>
        /// 相邻
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="segs"></param>
        /// <returns></returns>
        public static bool CheckWallCrossNearest(Vector3 A, Vector3 B, List<Segment2> segs) {
            // Gives the same answer as CheckWallCross but scans every segment, so maxminDistance
            // ends up holding the distance to the last intersecting segment in list order.
            bool bol = false;
            var segment2 = new Segment2((A.ToVector2()).ToVector2Round3(), (B.ToVector2()).ToVector2Round3());
            foreach (var seg in segs) {
                if (SegmentIntersection(segment2, seg)) {
                    bol = true;
                }
            }
            return bol;
        }

        //轻体墙
        public static bool CheckWallCrossForSingleWall(Vector3 A, Vector3 B, List<Segment2> segs)
        {
            bool bol = false;

            var segment2 = new Segment2((A.ToVector2()).ToVector2Round3(), (B.ToVector2()).ToVector2Round3());

            // Segments whose direction EquatableSameLine matches A-B are skipped, so running along
            // a coinciding wall is not reported; the first other hit ends the scan.
            foreach (var seg in segs)
            {
                //是否相交情况：过滤掉是相交但是在重合墙上
                if (segment2.Direction.EquatableSameLine(seg.Direction) == false && SegmentIntersection(segment2, seg))
                {
                    bol = true;
                    break;
                }
            }
            return bol;
        }

        /// <summary>
        /// 是否有交点 --包含组件+顶点数据
        /// </summary>
        public static bool CheckWallCross(Vector3 A, Vector3 B, ref List<Segment2> segs)
        {
            // Appends every wall and the align line of every non-furniture
            // BoundComponentController to segs before testing, so the caller's list grows on each
            // call.
            var walls = House.GetCurrentWalls();
            foreach (var wall in walls)
            {
                segs.Add(new Segment2(wall.V1.P.ToVector2Round3(), wall.V2.P.ToVector2Round3()));
            }
            foreach (var kv in Singleton<HouseDriver>.Instance.HMgr.Controllers)
            {
                var bcctrl = kv.Value as BoundComponentController;
                if (bcctrl != null && !(bcctrl is FurnitureController))
                {
                    segs.Add(new Segment2(bcctrl.alignV1.ToVector2Round3(), bcctrl.alignV2.ToVector2Round3()));
                }
            }
            bool bol = false;
            var segment2 = new Segment2((A.ToVector2()).ToVector2Round3(), (B.ToVector2()).ToVector2Round3());
            foreach (var seg in segs)
            {
                if (SegmentIntersection(segment2, seg))
                {
                    bol = true;
                    break;
                }
            }
            return bol;
        }
        /// <summary>
        /// 是同一条线上 -- 包含判断是否是组件或者墙数据
        /// </summary>
        public static bool CheckWallSameLine(Vector3 A, Vector3 B, List<Segment2> segs, ref DrawPointCorssType drawPointCorssType)
        {
            bool bol = false;
            // Uses unrounded ToVector2 points, unlike the CheckWallCross variants. A collinear hit
            // is not a crossing but marks the draw point as CrossWallPoint, while a hit at an
            // angle returns true at once.
            var segment2 = new Segment2(A.ToVector2(), B.ToVector2());
            foreach (var seg in segs)
            {
                if (SegmentIntersection(segment2, seg))
                {
                    if (Extension.EquatableSameLine(segment2.Direction, seg.Direction))
                    {
                        // When B lies between seg's ends, the vectors from P0 to B and from P1 to
                        // B point opposite ways, and EndPointOutOrIn is cleared.
                        if ((B.ToVector2() - seg.P0).normalized == -(B.ToVector2() - seg.P1).normalized)
                        {
                            drawPointCorssType.EndPointOutOrIn = false;
                        }
                        drawPointCorssType.DrawPointType = DrawPointType.CrossWallPoint;
                        bol = false;
                    }
                    else
                    {
                        bol = true;
                        break;
                    }
                }
            }
            return bol;
        }

        public static bool CheckWallSameLine(Vector3 A, Vector3 B, List<Segment2> segs)
        {
            // Same rule without recording a draw point type: only a non-collinear crossing returns
            // true.
            bool bol = false;
            var segment2 = new Segment2(A.ToVector2(), B.ToVector2());
            foreach (var seg in segs)
            {
                if (SegmentIntersection(segment2, seg))
                {
                    if (Extension.EquatableSameLine(segment2.Direction, seg.Direction))
                    {
                        bol = false;
                    }
                    else
                    {
                        bol = true;
                        break;
                    }
                }
            }
            return bol;
        }

        /// <summary>
        /// 线段是否有交点
        /// </summary>
        private static bool SegmentIntersection(Segment2 a, Segment2 b)
        {
            Segment2Segment2Intr intersection;
            bool isIntersection = false;

            // Intersection.FindSegment2Segment2 from Dest.Math reports the intersection type and
            // first point; the checks below narrow which hits count.
            isIntersection = Intersection.FindSegment2Segment2(ref a, ref b, out intersection);
            if (isIntersection)
            {
                if (intersection.IntersectionType == IntersectionTypes.Segment)
                {
                    // Overlaps that share an endpoint, such as consecutive collinear walls, are
                    // not crossings.
                    if ((a.P0.EqualsWithEpsilonLower3(b.P0)
                        || a.P0.EqualsWithEpsilonLower3(b.P1)
                        || a.P1.EqualsWithEpsilonLower3(b.P0)
                        || a.P1.EqualsWithEpsilonLower3(b.P1)))
                    {
                        return false;
                    }
                }
                if (intersection.IntersectionType == IntersectionTypes.Point)
                {
                    // A single meeting point that is an endpoint of either segment does not count,
                    // so walls meeting at a corner or a T are not crossings. Example: a
                    // (0,0)-(4,0) and b (2,-1)-(2,1) meet at (2,0), giving true with
                    // maxminDistance 2. Moving b to x = 4 puts the meeting point on a.P1 and gives
                    // false.
                    if ((intersection.Point0.EqualsWithEpsilonLower3(a.P0)
                        || intersection.Point0.EqualsWithEpsilonLower3(a.P1)
                        || intersection.Point0.EqualsWithEpsilonLower3(b.P0)
                        || intersection.Point0.EqualsWithEpsilonLower3(b.P1)))
                    {
                        return false;
                    }
                }
                if(intersection.IntersectionType == IntersectionTypes.Segment)
                {
                    // For an overlap where a.P1 is not inside b, the hit counts only if Point0
                    // lies strictly inside b. When a.P1 is inside b, the hit counts either way,
                    // reaching the final return if Point0 is not inside.
                    if (!(a.P1 - b.P0).normalized.EqualsWithEpsilonLower3((-(a.P1 - b.P1).normalized)))
                    {
                        if (!(intersection.Point0 - b.P0).normalized.EqualsWithEpsilonLower3((-(intersection.Point0 - b.P1).normalized)))
                        {
                            maxminDistance = Vector3.Distance(a.P0, intersection.Point0);
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        if (!(intersection.Point0 - b.P0).normalized.EqualsWithEpsilonLower3((-(intersection.Point0 - b.P1).normalized)))
                        {
                            maxminDistance = Vector3.Distance(a.P0, intersection.Point0);
                            return true;
                        }
                    }
                }

                // Every accepted hit records the distance from a.P0 to Point0; the Vector2 points
                // convert to Vector3 with z = 0.
                maxminDistance = Vector3.Distance(a.P0, intersection.Point0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 显示唤起提示
        /// </summary>
        public static void CreateDrawTip()
        {
            // Each call instantiates a new tip under the first child of WorldUIRoot at a fixed
            // anchored position; the false argument keeps its local layout rather than its world
            // position.
            var go = Resources.Load<GameObject>("prefab/DrawTip");
            go = GameObject.Instantiate(go);
            RectTransform rt = go.transform as RectTransform;
            rt.SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
            rt.anchoredPosition = new Vector2(85, -285);
        }

        /// <summary>
        /// 切换相机视角提示
        /// </summary>
        public static void SwitchEyeTip()
        {
            // The flag is read per user id. Once it is 1 and no tip exists, nothing is shown, but
            // an existing tip is still repositioned.
            int num = PlayerPrefs.GetInt("isFristSwitchEye" + ZHousePlayfabsDataClass.userInfoReturn().id);
            if (num == 1 && (!switchEyeTipObj)) return;//不存在且不是第一次
            // Unity's bool check on switchEyeTipObj is also false for a destroyed object, so a
            // destroyed tip is recreated.
            if (!switchEyeTipObj)
            {
                switchEyeTipObj = Resources.Load<GameObject>("prefab/SwitchEyeTip");
                switchEyeTipObj = GameObject.Instantiate(switchEyeTipObj);
            }
            // The tip sits one unit along x and half a unit along z from the eye icon. That point
            // goes to screen space through the 2D camera, then to WorldUIRoot's local space. If
            // that conversion fails, the screen point itself becomes the anchored position.
            var eyePos = UIManager.Instance.Eye.position + new Vector3(1, 0, 0.5f);
            var pos = RectTransformUtility.WorldToScreenPoint(Singleton<HouseDriver>.Instance.CMgr.Camera2D, eyePos);
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.WorldUIRoot, pos, Singleton<HouseDriver>.Instance.CMgr.Camera2D, out var rectPos))
            {
                pos = rectPos;
            };
            RectTransform rt = switchEyeTipObj.transform as RectTransform;
            rt.SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
            rt.anchoredPosition = pos;
        }

        /// <summary>
        /// 查找两个墙的共同点
        /// </summary>
        /// <param name="wall1"></param>
        /// <param name="wall2"></param>
        /// <returns></returns>
        public static Vertex FindSameVertexDuringTwoWalles(WallBase wall1, WallBase wall2)
        {
            var group = new []
            {
               wall1.V1, wall1.V2, wall2.V1, wall2.V2
            };
            // The four endpoints are ordered by the Sort extension using wall1's normalized
            // direction, and the second one in that order is returned.
            group.Sort((wall1.V2.P - wall1.V1.P).normalized);
            return group[1];
        }

        /// <summary>
        /// 寻找墙
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static WallBase FindWall(Vector3 v1, Vector3 v2)
        {
            var walls = house.GetCurrentWalls();
            foreach (var wall in walls)
            {
                // Matches in either orientation within EqualsWithEpsilonLower; the first match is
                // returned, null if none.
                if (wall.V1.P.EqualsWithEpsilonLower(v1) && wall.V2.P.EqualsWithEpsilonLower(v2)
                    || wall.V2.P.EqualsWithEpsilonLower(v1) && wall.V1.P.EqualsWithEpsilonLower(v2))
                {
                    return wall;
                }
            }
            return null;
        }

        /// <summary>
        /// 寻找CurveWall
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static CurveWall FindCurveWall(Vector3 v1, Vector3 v2)
        {
            var components = house.GetCurrentComponents();
            foreach (var comp in components)
            {
                // Only CurveWall components are considered, and their ends match in either order.
                if (comp.Type != ComponentEnum.CurveWall)
                {
                    continue;
                }
                var cw = comp as CurveWall;
                if (cw.V1.EqualsWithEpsilonLower(v1) && cw.V2.EqualsWithEpsilonLower(v2)
                    || cw.V2.EqualsWithEpsilonLower(v1) && cw.V1.EqualsWithEpsilonLower(v2))
                {
                    return cw;
                }
            }
            return null;
        }

        /// <summary>
        /// 是否是公共墙
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        public static bool CommonWall(WallBase wall)
        {
            // Probes one point on each side of the wall midpoint, Tickness + 0.1 away along the
            // perpendicular in x/z. The wall is shared when some room holds one probe and some
            // room holds the other. Example: midpoint (2,0,0), direction (1,0,0) and Tickness 0.24
            // give probes (2,0,0.34) and (2,0,-0.34).
            var center = (wall.V1.P + wall.V2.P) * 0.5f;
            var dir = wall.GetDirection();
            var cross = new Vector3(-dir.z, 0, dir.x);
            var v1 = center + cross * (wall.Tickness + 0.1f);
            var v2 = center - cross * (wall.Tickness + 0.1f);
            var tempValue = new Template2<bool>(false, false);
            foreach (var rm in House.GetCurrentRooms())
            {
                // A room containing v1 is not tested for v2, and the loop ends early once both
                // sides are found.
                if (rm.Polygon.ToArray().PointInPolygon(v1))
                {
                    tempValue.v1 = true;
                    if (tempValue.v1 && tempValue.v2)
                    {
                        break;
                    }
                    continue;
                }
                if (rm.Polygon.ToArray().PointInPolygon(v2))
                {
                    tempValue.v2 = true;
                    if (tempValue.v1 && tempValue.v2)
                    {
                        break;
                    }
                }
            }
            return tempValue.v1 && tempValue.v2;
        }

        /// <summary>
        /// 设置户型数据ID
        /// </summary>
        /// <param name="houseid"></param>
        public static void SetHouseID(string houseid)
        {
            // Only fills an empty house id; an id already set is kept, and null or empty input is
            // ignored.
            if (!string.IsNullOrEmpty(houseid))
            {
                if (string.IsNullOrEmpty(house.Id))
                {
                    house.Id = houseid;
                }
            }
        }
    }
}
