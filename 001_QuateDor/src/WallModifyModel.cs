/*
 * Computes and applies wall-length edits in a floor plan. It works out which vertices must move
 * together when one end of a selected wall is dragged along the wall's own axis.
 * FindWallDependOnRoom sets the room holding the wall, and CanUseOpenLock classifies which ends
 * may move. GetModifyVertex then clears the old state and collects the start vertex, the vertices
 * that travel with it, an optional junction vertex (crossVertex) and the components lying between
 * them. The limit checks and the Modify* methods read that shared state and shift each set by
 * modifyDirection times the offset. When the wall has no room, a simpler path moves the start
 * vertex, every vertex listed after it in the level's vertex list, and the eye position.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using System.Linq;
using DG.Tweening;
using System.Collections.Generic;
using QuateDor.ZHouse.Unity;
using System;

/// <summary>
/// Every result is kept in fields of this shared instance, so each GetModifyVertex call replaces
/// the state left by the previous one. The working lists are created in Init, and the members that
/// touch them rely on Init having run first.
/// </summary>
public class WallModifyModel : Singleton<WallModifyModel>
{
    /// <summary>
    /// Looked up once in Init and used only by ModifySingleWall, which shifts the eye position by
    /// the same vector as the moved vertices.
    /// </summary>
    private DrawPointController drawPointController;

    private const int INDEXNUMZERO = 0;
    private const int INDEXNUMFRIST = 1;
    private const int COMPARENUMBER = 1;
    /// <summary>
    /// Number of rooms bordering a wall, matched in CanUseOpenLock: two rooms lock the wall, one
    /// room runs the detailed FinList test, and none allows only the V1-to-V2 mode.
    /// </summary>
    private const int ROOMCOUNTZERO = 0;
    private const int ROOMCOUNTONE = 1;
    private const int ROOMCOUNTTWO = 2;

    /// <summary>
    /// Unit vector pointing from the wall's fixed end toward the start vertex. Every Modify* method
    /// adds modifyDirection * offset, so a positive offset pushes the start vertex away from the
    /// fixed end and lengthens the wall.
    /// </summary>
    private Vector3 modifyDirection = Vector3.zero;
    /// <summary>
    /// Set by the FindModifyVertex* walks to the vector from the last collected vertex to the
    /// vertex where the walk stopped; modifyDistanceLimit holds its length. Clear resets this
    /// vector to zero but leaves modifyDistanceLimit unchanged.
    /// </summary>
    private Vector3 modifyDirectionLimit = Vector3.zero;
    /// <summary>
    /// 修改中最大值（墙长）
    /// </summary>
    private float modifyDistanceLimit;
    /// <summary>
    /// 需要修改的点
    /// </summary>
    private List<Vertex> modifyVertex;
    /// <summary>
    /// 单独修改一堵墙时，需要修改自己与此堵墙之后的墙的端点
    /// </summary>
    private List<Vertex> modifySingleWallVertex;
    /// <summary>
    /// 需要修改的构件
    /// </summary>
    private List<HouseComponent> modifyHouseComponents;
    /// <summary>
    /// 需要修改的构件Controller
    /// </summary>
    private List<IController> modifyIController;

    /// <summary>
    /// 入墙点(首个点)
    /// </summary>
    private Vertex modifyFristVertex;
    /// <summary>
    /// 交接点墙体的信息
    /// </summary>
    private List<WallBase> crossVertexWalls = new List<WallBase>();
    /// <summary>
    /// 当前所在的房间
    /// </summary>
    private Room modifyRoom;

    /// <summary>
    /// 交接点
    /// </summary>
    private Vertex crossVertex;


    /// <summary>
    /// 当前选中的墙是否限制修改
    /// </summary>
    private LockWallState currentWallLockState = LockWallState.OpenAll;

    /// <summary>
    /// 最后选中的墙
     /// </summary>
    WallBase lastSelectWall;
    /// <summary>
    /// Vertices collected by GetSingleWallVertex for the roomless case. The same list object is
    /// reused, and Clear does not empty it.
    /// </summary>
    public List<Vertex> ModifySingleWallVertex
    {
        get
        {
            return modifySingleWallVertex;
        }
    }
    /// <summary>
    /// Allocates the working lists once. Clear only empties them, so these instances live as long
    /// as the singleton.
    /// </summary>
    protected override void Init()
    {
        modifyVertex = new List<Vertex>();
        modifySingleWallVertex = new List<Vertex>();
        modifyHouseComponents = new List<HouseComponent>();
        modifyIController = new List<IController>();
        drawPointController = HouseDriver.Instance.HMgr.GetDrawPointController() as DrawPointController;
    }

    /// <summary>
    /// 索引处理
    /// </summary>
    private string VertexID(int index)
    {
        // The modulo wraps the index so walks can run past the end of the room's vertex ring; for
        // example, with 5 vertices, index 6 reads vertex 1. A negative index would give a negative
        // remainder, which is why the backward walks pass i + Length.
        return modifyRoom.Vertex[index % modifyRoom.Vertex.Length];
    }

    /// <summary>
    /// Same wrap-around as above but for any room; used by the lock checks, which do not touch
    /// modifyRoom.
    /// </summary>
    private string VertexID(Room room, int index)
    {
        return room.Vertex[index % room.Vertex.Length];
    }

    /// <summary>
    /// 查找当前墙体所在房间
    /// </summary>
    /// <param name="wallBase"></param>
    public bool FindWallDependOnRoom(WallBase wallBase)
    {
        // The room lookup is skipped only when the same wall object as lastSelectWall is passed,
        // and modifyRoom then keeps its earlier value. A null room makes GetModifyVertex take the
        // roomless single-wall path.
        if (lastSelectWall != wallBase)
        {
            modifyRoom = HouseHelper.House.FindRoomByWall(wallBase);
        }
        if (modifyRoom == null)
        {
            return false;
        }
        return true;
    }

    public void UpdateRoomLabel()
    {
        // Does nothing when no room is set; otherwise it asks the room's controller, looked up by
        // room id, to redraw only its label.
        if (modifyRoom != null)
        {
            RoomController roomController = HouseDriver.Instance.RMgr.Controllers[modifyRoom.Id] as RoomController;
            if (roomController != null)
            {
                roomController.RefreshRoomLabelOnly();
            }
        }
    }


    /// <summary>
    /// 当前墙是不是禁用修改
    /// </summary>
    /// <returns></returns>
    public bool IfCuurentWallForbidEdit()
    {
        // Only the CloseAll state counts as forbidden; the two one-direction states still allow
        // editing. The state is whatever the last CanUseOpenLock call stored.
        if (currentWallLockState == LockWallState.CloseAll)
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// 判断当前的长度修改是否限制
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="allmodify"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public bool isEffectWallLength(float offset, List<Vertex> allmodify, ref float length)
    {
        bool flag = true;
        // Runs only when at least two vertices are given, since the first test is implied by the
        // second; with fewer the result stays true. It checks the walls meeting at the first and
        // last vertex of a list such as AllModifyVertex returns, and stops at the first end that
        // fails.
        if (allmodify.Count > 0 && allmodify.Count > 1)
        {
            Vertex vertex = allmodify[0];
            List<WallBase> callList = HouseHelper.House.FindWallListByVertexID(vertex.Id);
            flag = CheckLeghth(callList, ref length);
            if (flag)
            {
                Vertex vertex2 = allmodify[allmodify.Count - 1];
                List<WallBase> callList2 = HouseHelper.House.FindWallListByVertexID(vertex2.Id);
                flag = CheckLeghth(callList2, ref length);
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns false at the first wall shorter than 0.0015 and reports that wall's length
    /// multiplied by 1000 through length; for example, a wall of 0.0012 gives 1.2. An empty list
    /// passes.
    /// </summary>
    private bool CheckLeghth(List<WallBase> list, ref float length)
    {
        foreach (WallBase item in list)
        {
            if(item.GetLength() < 0.0015f)
            {
                length = item.GetLength() * 1000;
                return false;
            }
        }
        return true;
    }



    /// <summary>
    /// 几种样式的限制交互
    /// </summary>
    /// <param name="wallBase"></param>
    public LockWallState CanUseOpenLock(WallBase wallBase)
    {
        // Two rooms on the wall lock it completely, and any count other than 0, 1 or 2 is locked
        // as well. The result is stored so IfCuurentWallForbidEdit can read it later.
        int roomCount = HouseHelper.House.GetRoomCountByWall(wallBase);
        if (roomCount == ROOMCOUNTTWO)
        {
            currentWallLockState = LockWallState.CloseAll;
        }
        else if (roomCount == ROOMCOUNTONE)
        {
            // With exactly one room, FinList decides, end by end, which way the wall may be
            // edited.
            Room room = HouseHelper.House.FindRoomByWall(wallBase);
            currentWallLockState = FinList(room, wallBase);
        }
        else if (roomCount == ROOMCOUNTZERO)
        {
            currentWallLockState = LockWallState.OpenV1toV2Only;
        }
        else
        {
            currentWallLockState = LockWallState.CloseAll;
        }
        return currentWallLockState;

    }

    
    /// <summary>
    /// Runs the same test twice: once beyond V2 moving along V1→V2, and once beyond V1 moving along
    /// V2→V1. A non-empty can-move list means that end has somewhere to go. Both sides give
    /// OpenAll, only the V2 side gives OpenV1toV2Only, only the V1 side gives OpenV2toV1Only, and
    /// neither gives CloseAll.
    /// </summary>
    private LockWallState FinList(Room room, WallBase wallBase)
    {
        LockWallState control = LockWallState.OpenAll;
        bool haveBeyondData = false;
        bool haveBeyondData2 = false;
        Vector3 vector3Dir = (wallBase.V2.P - wallBase.V1.P).normalized;
        List<Vertex> listCanMove = new List<Vertex>();
        int indexTo = Extension.ToStringList(room.Vertex).IndexOf(wallBase.V2.Id);
        int indexFrom = Extension.ToStringList(room.Vertex).IndexOf(wallBase.V1.Id);
        bool positiveNegative = false;
        // The wall runs forward in the room's vertex order when V2 directly follows V1, including
        // the wrap. For example, 4 vertices with V1 at index 3 and V2 at 0 give 0 - 3 = -3 = 1 -
        // 4, so the order is forward. Otherwise the backward walk is used.
        if ((indexTo - indexFrom).Equals(1) || (indexTo - indexFrom).Equals(1 - room.Vertex.Length))
        {
            positiveNegative = true;
        }

        if (positiveNegative)
        {
            listCanMove = GetCanMoveVertexPositive(room, indexTo, vector3Dir);
        }
        else
        {
            listCanMove = GetCanMoveVertexNegative(room, indexTo, indexFrom, vector3Dir);
        }

        if (listCanMove.Count > 0)
        {
            haveBeyondData = true;
        }


        // Second pass with the ends swapped: the same order test, but the walk starts from V1.
        Vector3 vector3Dir2 = (wallBase.V1.P - wallBase.V2.P).normalized;
        int indexTo2 = Extension.ToStringList(room.Vertex).IndexOf(wallBase.V2.Id);
        int indexFrom2 = Extension.ToStringList(room.Vertex).IndexOf(wallBase.V1.Id);
        List<Vertex> listCanMove2 = new List<Vertex>();
        bool positiveNegative2 = false;
        if ((indexFrom2 - indexTo2).Equals(1) || (indexFrom2 - indexTo2).Equals(1 - room.Vertex.Length))
        {
            positiveNegative2 = true;
        }

        if (positiveNegative2)
        {
            listCanMove2 = GetCanMoveVertexPositive(room, indexFrom2, vector3Dir2);
        }
        else
        {
            listCanMove2 = GetCanMoveVertexNegative(room, indexFrom2, indexTo2, vector3Dir2);
        }
        if (listCanMove2.Count > 0)
        {
            haveBeyondData2 = true;
        }

        if (haveBeyondData && haveBeyondData2)
        {
            control = LockWallState.OpenAll;
        }
        else if (haveBeyondData && !haveBeyondData2)
        {
            control = LockWallState.OpenV1toV2Only;
        }
        else if (!haveBeyondData && haveBeyondData2)
        {
            control = LockWallState.OpenV2toV1Only;
        }
        else
        {
            control = LockWallState.CloseAll;
        }
        return control;

    }

    /// <summary>
    /// Counts the room's edges, including the closing edge from the last vertex back to the first,
    /// whose wall lies on the same line as vector3Dir; edges with no wall are skipped. Returns true
    /// only when more than one such wall is found.
    /// </summary>
    private bool ifHaveSameDirectionWall(Room room, Vector3 vector3Dir)
    {
        int count = 0;
        for (int i = 0; i < room.Vertex.Length; i++)
        {
            WallBase wall = HouseHelper.House.FindWallByVertexID(room.Vertex[i], room.Vertex[(i + 1) % room.Vertex.Length]);
            if (wall != null)
            {
                if (wall.GetDirection().EquatableSameLine(vector3Dir))
                {
                    count++;
                }
            }
        }
        if (count > 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns either an empty list or the start vertex followed by at most one stop vertex,
    /// walking forward from indexTo around the room. The start is rejected when it is a component
    /// point, when the room has no more than one wall on the direction's line, when the direction
    /// is not axis-aligned in x/z, or when three or more walls meet there.
    /// </summary>
    private List<Vertex> GetCanMoveVertexPositive(Room room, int indexTo, Vector3 vector3Dir)
    {
        List<Vertex> listCanMove = new List<Vertex>();
        if (HouseHelper.House.FindCurrentLevelVertex(VertexID(room, indexTo)).VertexEnum == VertexEnum.ComponentPoint)
        {
            return listCanMove;
        }
        if (!ifHaveSameDirectionWall(room, vector3Dir))
        {
            return listCanMove;
        }
        if (!vector3Dir.x.EqualsWithEpsilonLower(0) && !vector3Dir.z.EqualsWithEpsilonLower(0))
        {
            return listCanMove;
        }
        var list = HouseHelper.House.FindWallListByVertexID(VertexID(room, indexTo));

        if (list.Count < 3)
        {
            listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, indexTo)));
        }
        else
        {
            return listCanMove;
        }

        // The loop has no bound of its own; VertexID wraps i, so the walk ends only at a break.
        for (int i = indexTo + 1; ; i++)
        {
            var list2 = HouseHelper.House.FindWallListByVertexID(VertexID(room, i));
            // At a vertex with fewer than three walls: if the step from the last kept vertex turns
            // off the direction's line and the vertex is a wall point, it is kept and the walk
            // ends. Collinear steps and non-wall points are passed over.
            if (list2.Count < 3)
            {
                Vertex lastVertex = listCanMove.GetLastVertex();
                Vertex Vertexc = HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i));
                if (!(Vertexc.P - lastVertex.P).normalized.EquatableSameLine(vector3Dir))
                {
                    if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)).VertexEnum == VertexEnum.WallPoint))
                    {
                        listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)));
                        break;
                    }
                }

            }
            else if (list2.Count == 3)
            {
                Vertex vertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i));
                List<WallBase> samsList = HouseHelper.House.FindWallListByVertexIDOfSameDir(vertexA.Id, vector3Dir);
                if (samsList.Count == 2)
                {
                    listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)));
                    break;
                }
                else if (samsList.Count == 1)
                {
                    listCanMove.Clear();
                    break;
                }
            }
            else
            {
                listCanMove.Clear();
                break;
            }

  
        }



        return listCanMove;
    }
    /// <summary>
    /// Backward mirror of GetCanMoveVertexPositive. It walks from indexTo - 1 down to 0 and, if
    /// nothing ended the walk, wraps from the last index down to just above indexFrom. Indices get
    /// room.Vertex.Length added so VertexID never sees a negative value.
    /// </summary>
    private List<Vertex> GetCanMoveVertexNegative(Room room, int indexTo, int indexFrom, Vector3 vector3Dir)
    {
        // Stays true only if the first loop reached index 0 without a break, which is the case
        // that needs the wrap-around second loop.
        bool originalSituation = true;
        List<Vertex> listCanMove = new List<Vertex>();
        if (HouseHelper.House.FindCurrentLevelVertex(VertexID(room, indexTo)).VertexEnum == VertexEnum.ComponentPoint)
        {
            return listCanMove;
        }
        if (!ifHaveSameDirectionWall(room, vector3Dir))
        {
            return listCanMove;
        }
        if (!vector3Dir.x.EqualsWithEpsilonLower(0) && !vector3Dir.z.EqualsWithEpsilonLower(0))
        {
            return listCanMove;
        }

        var list = HouseHelper.House.FindWallListByVertexID(VertexID(room, indexTo));

        if (list.Count < 3)
        {
            listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, indexTo)));
        }
        else
        {
            return listCanMove;
        }

        for (int i = indexTo - 1; i >= 0; i--)
        {
            var list2 = HouseHelper.House.FindWallListByVertexID(VertexID(room, i + room.Vertex.Length));
            if (list2.Count < 3)
            {
                Vertex lastVertex = listCanMove.GetLastVertex();
                Vertex Vertexc = HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length));
                // The step direction is measured from the last kept vertex, so a run of collinear
                // vertices is passed over until the line turns.
                if (!(Vertexc.P - lastVertex.P).normalized.EquatableSameLine(vector3Dir))
                {
                    if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)).VertexEnum == VertexEnum.WallPoint))
                    {
                        listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)));
                        originalSituation = false;
                        break;
                    }
                }
            }
            else if (list2.Count == 3)
            {
                Vertex vertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length));
                List<WallBase> samsList = HouseHelper.House.FindWallListByVertexIDOfSameDir(vertexA.Id, vector3Dir);
                if (samsList.Count == 2)
                {
                    listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)));
                    originalSituation = false;
                    break;
                }
                else if (samsList.Count == 1)
                {
                    listCanMove.Clear();
                    originalSituation = false;
                    break;
                }
            }
            else
            {
                listCanMove.Clear();
                originalSituation = false;
                break;
            }

   
        }

        if (originalSituation)
        {
            // In this second loop, a step that stays collinear with the direction ends the walk
            // and leaves only the start vertex, whereas the first loop passes over such a step.
            for (int i = room.Vertex.Length - 1; i > indexFrom; i--)
            {
                var list2 = HouseHelper.House.FindWallListByVertexID(VertexID(room, i + room.Vertex.Length));
                if (list2.Count < 3)
                {
                    if (listCanMove.Count > 0)
                    {
                        Vertex lastVertex = listCanMove.GetLastVertex();
                        Vertex Vertexc = HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length));
                        if (!(Vertexc.P - lastVertex.P).normalized.EquatableSameLine(vector3Dir))
                        {
                            if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length)).VertexEnum == VertexEnum.WallPoint))
                            {
                                listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length)));
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length)).VertexEnum == VertexEnum.WallPoint))
                        {
                            listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length)));
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else if (list2.Count == 3)
                {
                    Vertex vertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i + room.Vertex.Length));
                    List<WallBase> samsList = HouseHelper.House.FindWallListByVertexIDOfSameDir(vertexA.Id, vector3Dir);
                    if (samsList.Count == 2)
                    {
                        listCanMove.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(room, i)));
                        break;
                    }
                    else if (samsList.Count == 1)
                    {
                        listCanMove.Clear();
                        break;
                    }
                }
                else
                {
                    listCanMove.Clear();
                    break;
                }

      
            }
        }



        return listCanMove;
    }
    /// <summary>
    /// 修改单堵墙(先把另一个端点提取出来)
    /// </summary>
    /// <param name="wallBase"></param>
    private void GetSingleWallVertex(WallBase wallBase, Vertex startVertex)
    {
        // With no room, the direction points from the other end toward startVertex. Every vertex
        // at or after startVertex's position in the current level's vertex list is collected, so
        // that whole tail moves together.
        modifyDirection = (startVertex.P - wallBase.AnotherVertex(startVertex).P).normalized;
        List<Vertex> listVertex = HouseHelper.House.GetCurrentVertexs();
        modifySingleWallVertex.Clear();
        int i = listVertex.IndexOf(startVertex);
        for(int m = i; m < listVertex.Count; m ++)
        {
            modifySingleWallVertex.Add(listVertex[m]);
        }
    }

    /// <summary>
    /// 修改单堵墙
    /// </summary>
    public void ModifySingleWall(float offset)
    {
        // Each collected vertex and the eye position get the same shift, modifyDirection * offset.
        for (int i = 0; i < modifySingleWallVertex.Count;i ++)
        {
            modifySingleWallVertex[i].P = modifySingleWallVertex[i].P + modifyDirection * offset;
        }
        drawPointController.ModifyEyePosition(modifyDirection * offset);
    }

    /// <summary>
    /// Fills modifyVertex by walking forward from the start vertex's index; the first following
    /// vertex with fewer than three walls is always collected. After that, vertices are collected
    /// while each step from the previous collected vertex leaves the direction's line. The first
    /// collinear step marks the segment that will stretch, and its vector and length become the
    /// limit.
    /// </summary>
    private void FindModifyVertexPositive(int indexTo)
    {
        bool haveWallPoint = false;
        for (int i = indexTo + 1; ; i++)
        {
            if (HouseHelper.House.FindWallListByVertexID(VertexID(i)).Count < 3)
            {
                if (modifyVertex.Count > 0)
                {
                    Vertex lastVertex = modifyVertex.GetLastVertex();
                    Vertex VertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                    if (!(VertexA.P - lastVertex.P).normalized.EquatableSameLine(modifyDirection))
                    {
                        SetModifyData(i);
                        if ((VertexA.VertexEnum == VertexEnum.WallPoint))
                        {
                            haveWallPoint = true;
                        }
                    }
                    else
                    {
                        Vertex resultVertex = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                        modifyDirectionLimit = resultVertex.P - lastVertex.P;
                        modifyDistanceLimit = Vector3.Distance(lastVertex.P, resultVertex.P);
                        break;
                    }
                }
                else
                {
                    SetModifyData(i);
                    if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(i)).VertexEnum == VertexEnum.WallPoint))
                    {
                        haveWallPoint = true;
                    }
                }

            }
            else
            {
                // At a vertex with three or more walls, the limit runs from the last collected
                // vertex to it. That vertex becomes crossVertex only when no wall point was
                // collected, and it is then shifted by ModifyLengthCrossType.
                if (modifyVertex.Count > 0)
                {
                    Vertex lastVertex = modifyVertex.GetLastVertex();
                    Vertex VertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                    modifyDirectionLimit = VertexA.P - lastVertex.P;
                    modifyDistanceLimit = Vector3.Distance(lastVertex.P, VertexA.P);
                }
                //无交接高度墙体点
                if (!haveWallPoint)
                {
                    crossVertex = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                }
                break;
            }
        }

    }

    /// <summary>
    /// Backward version, used when the start does not sit just after the fixed end; here indexTo is
    /// the start vertex and indexFrom the fixed end, as GetModifyVertex passes them. It walks from
    /// indexTo - 1 to 0, then wraps from the last index down to just above indexFrom.
    /// </summary>
    private void FindModifyVertexNegative(int indexTo,int indexFrom)
    {
        // Turns false whenever the first loop breaks, so the wrap-around loop runs only after a
        // walk that reached index 0 unbroken.
        bool flag = true;
        bool haveWallPoint = false;
        for (int i = indexTo - 1; i >= 0; i--)
        {
            if (HouseHelper.House.FindWallListByVertexID(VertexID(i + modifyRoom.Vertex.Length)).Count < 3)
            {
                if (modifyVertex.Count > 0)
                {
                    Vertex lastVertex = modifyVertex.GetLastVertex();
                    Vertex VertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length));
                    if (!(VertexA.P - lastVertex.P).normalized.EquatableSameLine(modifyDirection))
                    {
                        SetModifyData(i + modifyRoom.Vertex.Length);
                        if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length)).VertexEnum == VertexEnum.WallPoint))
                        {
                            haveWallPoint = true;
                        }
                    }
                    else
                    {
                        Vertex resultVertex = HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length));
                        modifyDirectionLimit = resultVertex.P - lastVertex.P;
                        modifyDistanceLimit = Vector3.Distance(lastVertex.P, resultVertex.P);
                        flag = false;
                        break;
                    }
                }
                else
                {
                    SetModifyData(i + modifyRoom.Vertex.Length);
                    if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length)).VertexEnum == VertexEnum.WallPoint))
                    {
                        haveWallPoint = true;
                    }
                }

            }
            else
            {
                if (modifyVertex.Count > 0)
                {
                    Vertex lastVertex = modifyVertex.GetLastVertex();
                    // i is not negative here, so VertexID(i) reads the same vertex as VertexID(i +
                    // Length).
                    Vertex VertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                    modifyDirectionLimit = VertexA.P - lastVertex.P;
                    modifyDistanceLimit = Vector3.Distance(lastVertex.P, VertexA.P);
                }
                //无交接高度墙体点
                if (!haveWallPoint)
                {
                    crossVertex = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                }

                flag = false;
                break;
            }
        }

        if (flag)
        {
            for (int i = modifyRoom.Vertex.Length - 1; i > indexFrom; i--)
            {
                if (HouseHelper.House.FindWallListByVertexID(VertexID(i + modifyRoom.Vertex.Length)).Count < 3)
                {
                    if (modifyVertex.Count > 0)
                    {
                        Vertex lastVertex = modifyVertex.GetLastVertex();
                        Vertex VertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length));
                        if (!(VertexA.P - lastVertex.P).normalized.EquatableSameLine(modifyDirection))
                        {
                            SetModifyData(i + modifyRoom.Vertex.Length);
                            if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length)).VertexEnum == VertexEnum.WallPoint))
                            {
                                haveWallPoint = true;
                            }
                        }
                        else
                        {
                            Vertex resultVertex = HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length));
                            modifyDirectionLimit = resultVertex.P - lastVertex.P;
                            modifyDistanceLimit = Vector3.Distance(lastVertex.P, resultVertex.P);
                            break;
                        }
                    }
                    else
                    {
                        SetModifyData(i + modifyRoom.Vertex.Length);
                        if ((HouseHelper.House.FindCurrentLevelVertex(VertexID(i + modifyRoom.Vertex.Length)).VertexEnum == VertexEnum.WallPoint))
                        {
                            haveWallPoint = true;
                        }
                    }

                }
                else
                {
                    if (modifyVertex.Count > 0)
                    {
                        Vertex lastVertex = modifyVertex.GetLastVertex();
                        Vertex VertexA = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                        modifyDirectionLimit = VertexA.P - lastVertex.P;
                        modifyDistanceLimit = Vector3.Distance(lastVertex.P, VertexA.P);
                    }
                    //无交接高度墙体点
                    if (!haveWallPoint)
                    {
                        crossVertex = HouseHelper.House.FindCurrentLevelVertex(VertexID(i));
                    }
                    break;
                }
            }
        }


    }

    /// <summary>
    /// True when the walk collected nothing and found no junction, leaving nothing but the start
    /// vertex to move. This is the exact negation of isModifyConditionOK.
    /// </summary>
    public bool ForbidEditLegth()
    {
        if (modifyVertex.Count < 1 && crossVertex == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 查找需要修改的几个点
    /// </summary>
    /// <param name="wallBase">墙体</param>
    /// <param name="startVertex">需要修改的首个端点</param>
    public void GetModifyVertex(WallBase wallBase, Vertex startVertex)
    {
        // Clear resets the previous result; modifySingleWallVertex is emptied separately inside
        // GetSingleWallVertex.
        Clear();
        // Without a room only the single-wall path runs; modifyFristVertex stays null and no
        // components are collected.
        if (modifyRoom == null)
        {
            GetSingleWallVertex(wallBase, startVertex);
            return;
        }
        modifyFristVertex = startVertex;
        Vertex endVertex = wallBase.AnotherVertex(startVertex);
        // Because the direction points from the fixed end to the start, a positive offset moves
        // the start away and lengthens the wall.
        modifyDirection = (startVertex.P - endVertex.P).normalized;
        int indexTo = Extension.ToStringList(modifyRoom.Vertex).IndexOf(endVertex.Id);
        int indexFrom = Extension.ToStringList(modifyRoom.Vertex).IndexOf(startVertex.Id);
        bool positiveNegative = false;

        // Forward when the start vertex directly follows the fixed end in room order, including
        // the wrap. For example, with 5 vertices, end at 4 and start at 0 give 0 - 4 = -4 = 1 - 5.
        if ((indexFrom - indexTo).Equals(1) || (indexFrom - indexTo).Equals(1-modifyRoom.Vertex.Length))
        {
            positiveNegative = true;
        }

        if (positiveNegative)
        {
            FindModifyVertexPositive(indexFrom);
        }
        else
        {
            FindModifyVertexNegative(indexFrom,indexTo);
        }

        //开始查找需要修改的构建
        FindInfluenceHouseComponent();
    }

    /// <summary>
    /// 限制墙体修改时距离
    /// </summary>
    public bool ModifyLengthLimit(float offset, ref string tip)
    {
        // crossVertexWalls is refreshed only when a junction exists. Otherwise it stays as Clear
        // left it, empty, and the method ends with the unsupported-direction tip.
        if (crossVertex != null)
        {
            crossVertexWalls = HouseHelper.House.FindWallListByVertexIDOfSameDir(crossVertex.Id, modifyDirection);
        }

        // Exactly two walls along the move line must meet at crossVertex; vector3 and vector31
        // point from it along each of them.
        if (crossVertexWalls.Count == 2)
        {
            Vector3 vector3 = (crossVertexWalls[0].AnotherVertex(crossVertex).P - crossVertex.P).normalized;
            Vector3 vector31 = (crossVertexWalls[1].AnotherVertex(crossVertex).P - crossVertex.P).normalized;


            // The wall whose direction, multiplied by the factor from GetPositiveNegative(offset),
            // matches modifyDirection within 0.001 is the one the junction moves into. The move is
            // allowed only while WALL_TICKNESS plus factor × offset stays below that wall's
            // in-wall length × 0.001. For example, an in-wall length of 500 gives 0.5, so a factor
            // of 1 and an offset of 0.2 pass only if WALL_TICKNESS is below 0.3.
            if (modifyDirection.EqualsWithEpsilonLower(Extension.GetPositiveNegative(offset) * vector3, 0.001f))
            {
                if (Config3D.WALL_TICKNESS + Extension.GetPositiveNegative(offset) * offset < crossVertexWalls[0].GetInWallLength() * 0.001f)
                {
                    return true;
                }

                // A factor of 1 reports the value as too large; anything else reports it as too
                // small.
                if (Extension.GetPositiveNegative(offset).Equals(1))
                {
                    tip = "修改值过大";
                }
                else
                {
                    tip = "修改值过小";
                }
                return false;
            }

            if (modifyDirection.EqualsWithEpsilonLower(Extension.GetPositiveNegative(offset) * vector31, 0.001f))
            {
                if (Config3D.WALL_TICKNESS + Extension.GetPositiveNegative(offset) * offset < crossVertexWalls[1].GetInWallLength() * 0.001f)
                {
                    return true;
                }

                if (Extension.GetPositiveNegative(offset).Equals(1))
                {
                    tip = "修改值过大";
                }
                else
                {
                    tip = "修改值过小";
                }
                return false;
            }

            // Neither wall matches the direction, so a generic failure tip is returned.
            tip = "修改失败";
            return false;
        }
        tip = "暂不支持该方向修改";
        Debug.Log("暂不支持该方向修改");
        return false;
    }

    /// <summary>
    /// 查找被影响的构件
    /// </summary>
    private void FindInfluenceHouseComponent()
    {
        // Walks consecutive pairs: start, first collected vertex, next collected vertex, and so
        // on. A component found on a pair is stored together with its controller, fetched by id,
        // at the same index, and ModifyBoundComponentPos depends on that alignment. The local
        // modifyVertex shadows the field, which is reached through this.
        Vertex lastVertex = modifyFristVertex;
        Vertex modifyVertex = null;
        if (this.modifyVertex.Count > 0)
        {
            for (int i = 0; i < this.modifyVertex.Count; i++)
            {
                modifyVertex = this.modifyVertex[i];
                HouseComponent houseComponent = HouseHelper.House.FindCurrentLevelComponent(lastVertex, modifyVertex);
                if (houseComponent != null)
                {
                    IController controller = HouseDriver.Instance.HMgr.Controllers[houseComponent.Id];
                    modifyHouseComponents.Add(houseComponent);
                    modifyIController.Add(controller);
                }
                lastVertex = modifyVertex;
            }
        }
        else if (crossVertex != null)
        {
            HouseComponent houseComponent = HouseHelper.House.FindCurrentLevelComponent(lastVertex, crossVertex);
            if (houseComponent != null)
            {
                IController controller = HouseDriver.Instance.HMgr.Controllers[houseComponent.Id];
                modifyHouseComponents.Add(houseComponent);
                modifyIController.Add(controller);
            }
        }
    }

    /// <summary>
    /// 查找所有需要被修改的点
    /// </summary>
    /// <returns>被修改的点</returns>
    public List<Vertex> AllModifyVertex()
    {
        // The order is start vertex, then collected vertices, then crossVertex if there is one;
        // isEffectWallLength reads only the first and last entries of such a list.
        List<Vertex> vertexToMove = new List<Vertex>();
        vertexToMove.Add(modifyFristVertex);
        if (modifyVertex.Count > 0)
        {
            vertexToMove.AddRange(modifyVertex);
        }
        if (crossVertex != null)
        {
            vertexToMove.Add(crossVertex);
        }
        return vertexToMove;
    }



    /// <summary>
    /// index may exceed the room size, because VertexID wraps it.
    /// </summary>
    private void SetModifyData(int index)
    {
        modifyVertex.Add(HouseHelper.House.FindCurrentLevelVertex(VertexID(index)));
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void Clear()
    {
        // Resets the per-edit state; modifyDirection, modifyDistanceLimit, modifyRoom and
        // modifySingleWallVertex are left as they are.
        crossVertex = null;
        modifyVertex.Clear();
        crossVertexWalls.Clear();
        modifyHouseComponents.Clear();
        modifyIController.Clear();
        modifyFristVertex = null;
        modifyDirectionLimit = Vector3.zero;
    }

    /// <summary>
    /// 修改条件
    /// </summary>
    /// <returns>true为可以修改，false为不可以修改</returns>
    public bool isModifyConditionOK()
    {
        // Editable when at least one vertex was collected or a junction was found.
        if (modifyVertex.Count < 1 && crossVertex == null)
        {
            return false;
        }
        return true;
    }

    public bool isCrossVertexNull()
    {
        if (crossVertex == null)
        {
            return true;
        }
        return false;
    }

    

    /// <summary>
    /// Moves only the junction. The start vertex and the collected vertices are moved by
    /// ModifyFristVertex and ModifyLengthCommonType, so each set needs its own call with the same
    /// offset.
    /// </summary>
    public void ModifyLengthCrossType(float offset)
    {
        if (crossVertex != null)
        {
            crossVertex.P = crossVertex.P + modifyDirection * offset;
        }

    }

    public void ModifyBoundComponentPos(float offset)
    {
        for (int i=0;i<modifyHouseComponents.Count;i++)
        {
            // Only BoundComponent and CurveWall entries are shifted and redrawn, with the
            // controller at the same index cast to the matching controller type. Other component
            // types are left where they are.
            if (modifyHouseComponents[i] is BoundComponent)
            {
                (modifyHouseComponents[i] as BoundComponent).RestPosition(modifyDirection * offset);
                (modifyIController[i] as BoundComponentController).Draw2D();
            }
            if (modifyHouseComponents[i] is CurveWall)
            {
                (modifyHouseComponents[i] as CurveWall).RestPosition(modifyDirection * offset);
                (modifyIController[i] as CurveWallController).Draw2D();
            }
        }
    }

    /// <summary>
    /// 普通的修改
    /// </summary>
    /// <param name="offset"></param>
    public void ModifyLengthCommonType(float offset)
    {
        // Shifts only the collected vertices, not the start vertex or crossVertex.
        for (int i = 0; i < modifyVertex.Count; i++)
        {
            modifyVertex[i].P = modifyVertex[i].P + modifyDirection * offset;
        }
    }

    public void ModifyFristVertex(float offset)
    {
        // Moves only the start vertex, which is set by the room path of GetModifyVertex.
        modifyFristVertex.P = modifyFristVertex.P + modifyDirection * offset;
    }

    public Vector3 GetModifyDirection()
    {
        return modifyDirection;
    }
}
