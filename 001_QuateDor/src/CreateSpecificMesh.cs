/*
 * Builds the flat filler and reveal faces around doors, windows, bay windows and railings on the
 * current level, creating each one as a mesh object parented under the 3D creator's room root.
 * CreateCompomentSide is the entry point. Its first pass counts, for each door or window, how many
 * room polygons contain a test point taken from the component, and stores that in drawFaceCount.
 * Its second pass flags each component's aligned wall, asks HouseHelper.CommonWall whether front
 * faces get inner or outer names, and dispatches by type. CreateComompentWall fills the wall above
 * the opening (and below it for windows), CreateWindowAndDoorSide lines the opening's reveals, and
 * CreateForRailSideWall raises two vertical panels along a railing.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class CreateSpecificMesh : Singleton<CreateSpecificMesh>
{
    /// <summary>
    /// Polygon of the most recently visited room in the counting pass. It carries over between
    /// controllers, so a controller that is not a RoomController is tested against the previous
    /// room's polygon.
    /// </summary>
    private List<Vertex> _mainPointsVertex;
    /// <summary>
    /// Replaced with the level's current components on every call to CreateCompomentSide.
    /// </summary>
    private List<HouseComponent> _listComponent = new List<HouseComponent>();

    /// <summary>
    /// Looked up through the HouseDriver singleton on each access rather than cached.
    /// </summary>
    protected RoomManager RMgr
    {
        get { return Singleton<HouseDriver>.Instance.RMgr; }
    }

    public void CreateCompomentSide(bool visible)
    {
        _listComponent = HouseHelper.House.GetCurrentComponents();

        //先查询所有窗墙的在第几条点墙边上，计数
        for (var i = 0; i < _listComponent.Count; i++)
        {
            switch (_listComponent[i].Type)
            {
                case ComponentEnum.DoubleOpenDoor:
                case ComponentEnum.SlidingDoor:
                case ComponentEnum.MotherGateDoor:
                case ComponentEnum.PassDoor:
                case ComponentEnum.RollingShutterDoor:
                case ComponentEnum.FloorWindow:
                case ComponentEnum.SlidingWindow:
                case ComponentEnum.RotatingWindow:
                case ComponentEnum.WindowShades:
                case ComponentEnum.Doorhole:
                case ComponentEnum.DoorBase:
                case ComponentEnum.WindowBase:
                    var bc = _listComponent[i] as BoundComponent;
                    // drawFaceCount starts at 1 and gains one for each room whose polygon contains
                    // the point returned by BoundsCenterSideForRailing(0, 1). For example, a
                    // window whose test point falls inside one of two rooms ends at 2.
                    bc.drawFaceCount = 1;
                    foreach (var kv in RMgr.Controllers)
                    {
                        var con = kv.Value as RoomController;
                        if (con != null)
                        {
                            var r = con.Room;
                            _mainPointsVertex = new List<Vertex>(RoomEx.GetVertexPolygon(r));
                        }
                        var temp = _mainPointsVertex.ToVector3();
                        if (temp.PointInPolygon(bc.BoundsCenterSideForRailing(0, 1), false))
                        {
                            bc.drawFaceCount++;
                        }
                    }
                    break;
                // Bay windows are left out of the count, so their drawFaceCount keeps whatever
                // value it already had.
                case ComponentEnum.BayWindow:
                    break;
            }
        }

        foreach (var c in _listComponent)
        {
            // Null entries in the component list are skipped without building anything.
            if (c == null)
            {
                continue;
            }
            BoundComponent bc = null;
            CurveWall cw = null;
            var countface = false;
            var name = string.Empty;
            // ControlType() decides which components are handled as BoundComponents here; curve
            // walls take the else branch instead.
            if (c.ControlType())
            {
                bc = c as BoundComponent;
                if (bc != null)
                {
                    name = "side" + bc.Id;

                    // The aligned wall is matched on Id == AlignId. When none is found, no flags
                    // are set and countface stays false, so the front faces get the outer names.
                    var wall = HouseHelper.House.GetCurrentWalls().Find((w) => { return w.Id == bc.AlignId; });
                    if (wall != null)
                    {
                        //1检查该wall的方向与bc的方向
                        if (((wall.V1.P - bc.CenterOnWall).normalized + (wall.V2.P - bc.CenterOnWall).normalized) != Vector3.zero)
                        {
                            // The two unit vectors from the component centre to the wall ends
                            // cancel only when the centre lies between the ends on the wall's
                            // line. For example, ends at x 0 and x 4 with the centre at x 1 give
                            // (-1,0,0) + (1,0,0) = 0. Any other position sets haveAlighWall; a
                            // cancelling sum makes the wall record this component in
                            // SplitComponentID instead.
                            bc.haveAlighWall = true;
                        }
                        else
                        {
                            //2检查wall,若在wall上只有窗或门，就不生成该wall的面
                            wall.SplitComponentID = bc.Id;
                        }

                        // The CommonWall result decides whether the front faces built below are
                        // named inner or outer.
                        countface = HouseHelper.CommonWall(wall);
                    }
                }
            }
            else if (c.Type == ComponentEnum.CurveWall)
            {
                // Curve walls get the same wall flagging, measured from their origin, but bc stays
                // null, so they produce no faces.
                cw = c as CurveWall;
                if (cw != null)
                {
                    name = "side" + cw.Id;

                    var wall = HouseHelper.House.GetCurrentWalls().Find((w) => { return w.Id == cw.AlignId; });
                    if (wall != null)
                    {
                        //1检查该wall的方向与bc的方向
                        if (((wall.V1.P - cw.GetOrigin()).normalized + (wall.V2.P - cw.GetOrigin()).normalized) != Vector3.zero)
                        {
                            cw.haveAlighWall = true;
                        }
                        else
                        {
                            //2检查wall,若在wall上只有窗或门，就不生成该wall的面
                            wall.SplitComponentID = cw.Id;
                        }
                        countface = HouseHelper.CommonWall(wall);
                    }
                }
            }

            if (bc == null)
                continue;

            switch (bc.Type)
            {
                case ComponentEnum.DoubleOpenDoor:
                case ComponentEnum.SlidingDoor:
                case ComponentEnum.MotherGateDoor:
                case ComponentEnum.PassDoor:
                case ComponentEnum.RollingShutterDoor:
                case ComponentEnum.Doorhole:
                case ComponentEnum.DoorBase:
                    // Doors use part 1, which fills only the wall above the opening, and three
                    // reveal faces, leaving the floor edge open.
                    CreateComompentWall(visible, 1, bc.Size.Abs(), bc.Size.z.Abs(), bc.Axis,
                        bc.Center, name, countface);
                    CreateWindowAndDoorSide(visible, bc, bc.Center, bc.Size.z.Abs(), name, 3);
                    break;

                case ComponentEnum.Railing:
                    CreateForRailSideWall(visible, bc, name);
                    break;

                case ComponentEnum.FloorWindow:
                case ComponentEnum.SlidingWindow:
                case ComponentEnum.RotatingWindow:
                case ComponentEnum.WindowShades:
                case ComponentEnum.WindowBase:
                    // Windows use part 2, which also fills the wall below the sill down to y 0,
                    // and a fourth reveal face for the sill.
                    CreateComompentWall(visible, 2, bc.Size.Abs(), bc.Size.z.Abs(), bc.Axis, bc.Center, name, countface);
                    CreateWindowAndDoorSide(visible, bc, bc.Center, bc.Size.z.Abs(), name, 4);
                    break;

                case ComponentEnum.BayWindow:
                    // Bay window faces sit on the wall line: horizontally at CenterOnWall,
                    // vertically at the component's own centre height.
                    var tempcenter = bc.CenterOnWall;
                    tempcenter.y = bc.Center.y;
                    // A zero depth is filled once from the aligned wall's thickness, or from the
                    // default wall thickness when FindCurrentLevelWall finds no wall. The value
                    // stays stored on the component for later calls.
                    if (bc.SizezOfWallDepend == 0)
                    {
                        //窗台板需要补上该值

                        var w = HouseHelper.House.FindCurrentLevelWall(bc.AlignId);
                        if (w != null)
                        {
                            bc.SizezOfWallDepend = w.Tickness;
                        }

                        else
                        {
                            bc.SizezOfWallDepend = Config3D.WALL_TICKNESS;
                        }
                    }
                    CreateComompentWall(visible, 2, bc.Size.Abs(), bc.SizezOfWallDepend, bc.Axis,
                        tempcenter, name, countface);
                    CreateWindowAndDoorSide(visible, bc, tempcenter, bc.SizezOfWallDepend, name, 4);
                    break;
            }
        }
    }

    /// <summary>
    /// Each panel runs between two bounds corners (0 to 3, then 2 to 1) and rises to WALL_HEIGHT;
    /// the suffixes "03" and "21" name those corner pairs. The visible argument is not read.
    /// </summary>
    private void CreateForRailSideWall(bool visible, BoundComponent bc, string name)
    {
        var tempv3 = new Vector3[4];
        tempv3[0] = bc.bounds[0];tempv3[1] = bc.bounds[3];
        tempv3[2] = new Vector3(tempv3[0].x, Config3D.WALL_HEIGHT, tempv3[0].z);
        tempv3[3] = new Vector3(tempv3[1].x, Config3D.WALL_HEIGHT, tempv3[1].z);
        var go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "03", tempv3,
            MeshType.CommonWall, DrawType.CorssLine, true);
        go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);

        tempv3[0] = bc.bounds[2]; tempv3[1] = bc.bounds[1];
        tempv3[2] = new Vector3(tempv3[0].x, Config3D.WALL_HEIGHT, tempv3[0].z);
        tempv3[3] = new Vector3(tempv3[1].x, Config3D.WALL_HEIGHT, tempv3[1].z);
        go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "21", tempv3,
            MeshType.CommonWall, DrawType.CorssLine, true);
        go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
    }

    private void CreateWindowAndDoorSide(bool visible, BoundComponent bc, Vector3 center, float thickness, string name, int facecount)
    {
        Vector3 direction = bc.Axis;
        // Horizontal normal, found by turning the axis 90 degrees about Y; for example, axis
        // (1,0,0) gives (0,0,1).
        Vector3 normal = new Vector3(-direction.z, 0, direction.x).normalized;

        Vector3 offset = normal * thickness * 0.5f;

        // Vertices come in pairs, front (+offset) then back (-offset). They walk bottom-left,
        // top-left, top-right, bottom-right and, for facecount 4, back to bottom-left. Indices 0
        // to 7 are always written, so facecount must be at least 3.
        Vector3[] vertices = new Vector3[2 * facecount + 2];
        Vector3 halfDir = direction.normalized * bc.Size.x.Abs() * 0.5f;
        Vector3 halfUp = Vector3.up * bc.Size.y.Abs() * 0.5f;

        vertices[0] = center - halfDir - halfUp + offset;
        vertices[1] = center - halfDir - halfUp - offset;

        vertices[2] = center - halfDir + halfUp + offset;
        vertices[3] = center - halfDir + halfUp - offset;

        vertices[4] = center + halfDir + halfUp + offset;
        vertices[5] = center + halfDir + halfUp - offset;

        vertices[6] = center + halfDir - halfUp + offset;
        vertices[7] = center + halfDir - halfUp - offset;

        if (facecount == 4)
        {
            vertices[8] = center - halfDir - halfUp + offset;
            vertices[9] = center - halfDir - halfUp - offset;
        }

        // Each step joins pair i with pair i+1 into one quad. Eight vertices give i = 0, 2, 4
        // (left jamb, head, right jamb); ten vertices also give i = 6, the sill. Example: size x
        // 1, size y 2, thickness 0.2 and axis (1,0,0) put vertex 0 at centre + (-0.5, -1, 0.1).
        for (var i = 0; i <= vertices.Length - 4; i += 2)
        {
            var go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "side" + i + "内面", new[]
                {
                    vertices[i],
                    vertices[i + 1],
                    vertices[i + 2],
                    vertices[i + 3]
                }, MeshType.CommonWall, DrawType.CorssLine, true);
            go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
        }
    }

    /// <summary>
    /// Part 1 builds the two faces above the opening and part 2 adds the two below. Front and back
    /// are separated by half the thickness each way along the normal, and countface changes only
    /// the front face names.
    /// </summary>
    private void CreateComompentWall(bool visible, int part, Vector3 size, float thickness, Vector3 raydirection,
        Vector3 center, string name, bool countface)
    {
        Vector3 normal = new Vector3(-raydirection.z, 0, raydirection.x).normalized;
        Vector3 offset = normal * thickness * 0.5f;
        var vertices = new Vector3[4];
        var halfDir = raydirection.normalized * size.x * 0.5f;
        var halfUp = Vector3.up * size.y * 0.5f;

        // The top edge sits at the centre height plus half of size.y and is extended up to
        // WALL_HEIGHT. For example, centre y 1.5 with size.y 1 gives an edge at 2.0.
        if (part >= 1)
        {
            vertices[0] = center - halfDir + halfUp + offset;
            vertices[1] = center + halfDir + halfUp + offset;
            vertices[2] = new Vector3(vertices[0].x, Config3D.WALL_HEIGHT, vertices[0].z);
            vertices[3] = new Vector3(vertices[1].x, Config3D.WALL_HEIGHT, vertices[1].z);

            if (countface)
            {
                var go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "1内面", vertices,
                    MeshType.CommonWall, DrawType.CorssLine, true);
                go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
            }
            else
            {
                var go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "1外面", vertices,
                    MeshType.CommonWall, DrawType.CorssLine, true);
                go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
            }

            // The back face lists the top corners in the opposite order from the front and is
            // always given the inner name.
            vertices[0] = center + halfDir + halfUp - offset;
            vertices[1] = center - halfDir + halfUp - offset;
            vertices[2] = new Vector3(vertices[0].x, Config3D.WALL_HEIGHT, vertices[0].z);
            vertices[3] = new Vector3(vertices[1].x, Config3D.WALL_HEIGHT, vertices[1].z);

            var go2 = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "2内面", vertices,
                MeshType.CommonWall, DrawType.CorssLine, true);
            go2.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
        }
        if (part < 2)
        {
            return;
        }
        // A fresh array holds the faces below the opening, from the bottom edge down to y 0; with
        // the example above, that is from 1.0 down to the floor.
        vertices = new Vector3[4];
        vertices[0] = center + halfDir - halfUp + offset;
        vertices[1] = center - halfDir - halfUp + offset;
        vertices[2] = new Vector3(vertices[0].x, 0, vertices[0].z);
        vertices[3] = new Vector3(vertices[1].x, 0, vertices[1].z);

        if (countface)
        {
            var go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "内面3", vertices,
                MeshType.CommonWall, DrawType.CorssLine, true);
            go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
        }
        else
        {
            var go = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "外面3", vertices,
                MeshType.CommonWall, DrawType.CorssLine, true);
            go.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
        }

        // Back side of the lower fill, again with the corners in the opposite order from its front
        // face.
        vertices[0] = center - halfDir - halfUp - offset;
        vertices[1] = center + halfDir - halfUp - offset;
        vertices[2] = new Vector3(vertices[0].x, 0, vertices[0].z);
        vertices[3] = new Vector3(vertices[1].x, 0, vertices[1].z);

        var go4 = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name + "内面4", vertices,
            MeshType.CommonWall, DrawType.CorssLine, true);
        go4.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
    }
}
