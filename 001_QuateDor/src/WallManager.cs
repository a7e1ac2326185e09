/*
 * Keeps the wall controllers of a house-drawing scene and the wall models on the current level in
 * step. It creates walls from vertices or positions, splits a wall at projected points, merges
 * collinear walls, deletes walls while tidying vertices and the draw point, and switches every
 * wall between 2D and 3D rendering. A single pooled LineRenderer highlights the wall being drawn:
 * SetFlashWall places it, SetFlash arms it, and Flash, called repeatedly, shows and pulses it. One
 * fictitious wall controller previews the wall under construction and is replaced on each
 * creation. CheckDelete stores endpoint counts in v1Count and v2Count, and Remove reads them right
 * after calling it, so the two must run in that order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Dest.Math;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

/// <summary>
/// Wall controllers sit in the inherited controllers map keyed by wall id; non-wall entries are
/// skipped by the loops below through "as WallBaseController" checks.
/// </summary>
public class WallManager : BaseManager
{
    /// <summary>
    /// Static parent created in Initialize; Release returns its children to the pool but keeps the
    /// transform, and a later Initialize builds a new "Wall2D" object and overwrites this
    /// reference.
    /// </summary>
    public static Transform wall2D;                // 二维下墙的父节点

    /// <summary>
    /// Resolved through the HouseDriver singleton on every access instead of being cached, so it
    /// always follows the driver's current vertex manager.
    /// </summary>
    private VertexManager vMgr
    {
        get
        {
            return Singleton<HouseDriver>.Instance.VMgr;
        }
    }
    /// <summary>
    /// Assign it through SetFlashWall so the flash line is repositioned; UpdateV also re-reads its
    /// vertices after any vertex moves.
    /// </summary>
    public WallBaseController flashWall;        //正在生成的墙

    /// <summary>
    /// At most one fictitious controller is held; CreateFictitious(string, ...) drops the old one
    /// and stores its replacement here.
    /// </summary>
    FictitiousWallBaseController fictitiousWallBC;   //虚拟墙控制器
    public FictitiousWallBaseController FictitiousWallBC { get => fictitiousWallBC; set => fictitiousWallBC = value; }

    QuateDor.ZHouse.Models.WallBase preSelectWall;  //预备插入酷柜的墙
    public QuateDor.ZHouse.Models.WallBase PreSelectWall { get => preSelectWall; set => preSelectWall = value; }

    WallBaseController currentWallController;  //当期选中的墙控制器
    public WallBaseController CurrentWallController { get => currentWallController; set => currentWallController = value; }

    #region 生成期闪烁效果
    /// <summary>
    /// Created lazily by InitFlashWall; every public flash method calls that first when this is
    /// null, and Release returns it to the pool and clears it so the next use fetches a fresh one.
    /// </summary>
    protected LineRenderer flashLine;
    /// <summary>
    /// Read back from flashLine.material after assignment, so colour changes made through it affect
    /// only the flash line's own material instance.
    /// </summary>
    protected Material flashMat;
    protected Image flashPoint;
    /// <summary>
    /// Set by SetFlash; while false, or while no flash wall is set, Flash keeps the colour at
    /// DrawingColor and never turns the line on.
    /// </summary>
    protected bool canFlash;
    #endregion

    /// <summary>
    /// Listening for "UpdateV" lets vertex moves made elsewhere reposition every wall, the
    /// fictitious wall and the flash line through UpdateV(string).
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        EventDispatcher.AddListener<string>("UpdateV", UpdateV);
        wall2D = new GameObject("Wall2D").transform;
    }

    //重置数据
    public override void Release()
    {
        // SetFlashWall(null) hides the flash line, creating it first if needed, before it goes
        // back to the pool below.
        base.Release();
        SetFlashWall(null);
        if (flashLine != null)
        {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(flashLine.gameObject);
        }

        flashLine = null;
        // Walking from the last child keeps the remaining indices valid if returning an object to
        // the pool detaches it from wall2D.
        for (int i = wall2D.childCount - 1; i >= 0; i--)
        {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(wall2D.GetChild(i).gameObject);
        }
    }

    //转换模式
    public void Renderer(bool is3D)
    {
        foreach (var item in controllers)
        {
            WallBaseController wbc = item.Value as WallBaseController;
            if (wbc != null)
            {
                if (is3D)
                {
                    wbc.To3DRenderer();
                }
                else
                {
                    wbc.To2DRenderer();
                }
            }
        }
    }

    #region 对生成期墙的操作
    /// <summary>
    /// Meant to be called repeatedly with a half-period in seconds. PingPong makes the blend factor
    /// rise and fall between 0 and 1: with time = 1 and Time.time = 1.3, PingPong gives 0.7, so the
    /// colour is 70% of the way from DrawDoneWallColor to DrawingColor.
    /// </summary>
    public void Flash(float time)
    {
        if (flashLine == null)
        {
            InitFlashWall();
        }
        if (canFlash && flashWall != null)
        {
            // The line is visible only while nothing is selected; SetFlashWall never enables it,
            // so this is the single place it gets switched on.
            if (SelectHelper.currentSelection == null)
            {
                if (!flashLine.enabled)
                {
                    flashLine.enabled = true;
                }
                float a = Mathf.PingPong(Time.time, time) / time;
                flashMat.color = Color.Lerp(Config3D.DrawDoneWallColor, Config3D.DrawingColor, a);
            }
            else
            {
                if (flashLine.enabled)
                {
                    flashLine.enabled = false;
                    // Hiding resets the width to 0.02, narrower than the 0.023 that SetFlashWall
                    // applies, so after a selection the line returns thinner until SetFlashWall
                    // runs again.
                    flashLine.startWidth = flashLine.endWidth = 0.02f;
                }
            }

        }
        else
        {
            flashMat.color = Config3D.DrawingColor;
        }
    }

    /// <summary>
    /// Turning flashing off hides the line at once; turning it on shows nothing until the next
    /// Flash call.
    /// </summary>
    public void SetFlash(bool canFlash)
    {
        if (flashLine == null)
        {
            InitFlashWall();
        }

        this.canFlash = canFlash;
        if (!canFlash && flashLine.enabled)
        {
            flashLine.enabled = false;
        }
    }

    /// <summary>
    /// Passing null, or a controller without a wall model, hides the line, though flashWall is
    /// still assigned the controller.
    /// </summary>
    public void SetFlashWall(WallBaseController ctrl)
    {

        if (flashLine == null)
        {
            InitFlashWall();
        }

        flashWall = ctrl;

        if (ctrl != null && ctrl.Wall != null)
        {
            // Both endpoints are raised 0.1 on y above the wall's vertices; UpdateV applies the
            // same offset when vertices move.
            flashLine.SetPosition(0, flashWall.Wall.V1.P + new Vector3(0, 0.1f, 0));
            flashLine.SetPosition(1, flashWall.Wall.V2.P + new Vector3(0, 0.1f, 0));
            flashLine.startWidth = flashLine.endWidth = 0.023f;
            flashMat.color = Config3D.DrawingColor;
        }
        else
        {
            flashLine.enabled = false;
        }

    }

    /// <summary>
    /// Takes a LineRenderer from the pool, puts it on the "2D" layer with two positions at the
    /// origin, and leaves it disabled until Flash shows it.
    /// </summary>
    private void InitFlashWall()
    {
        flashLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        flashLine.name = "flash";
        flashLine.gameObject.layer = LayerMask.NameToLayer("2D");
        flashLine.loop = false;
        flashLine.startWidth = flashLine.endWidth = 0.02f;
        flashLine.material = Singleton<ResourcesHelper>.Instance.DrawingWallMat();
        flashMat = flashLine.material;
        flashLine.positionCount = 2;
        flashLine.SetPositions(new Vector3[2]);
        flashLine.enabled = false;

    }
    #endregion

    #region 在墙上处理
    //查找这个点是否在墙线上
    public QuateDor.ZHouse.Models.WallBase PointInWall(Vector3 p)
    {
        foreach (var item in controllers)
        {
            QuateDor.ZHouse.Models.WallBase wall = item.Value.Model as QuateDor.ZHouse.Models.WallBase;
            if (wall != null && !wall.V1.P.EqualsWithEpsilonLower(p) && !wall.V2.P.EqualsWithEpsilonLower(p))
            {
                Segment3 seg = new Segment3(wall.V1.P, wall.V2.P);
                // The nearest-wall search does not depend on the loop's wall, so it yields the
                // same segment on every pass.
                Segment3 proLine = GetPointToNearWall(p);
                Vector3 proP = p.GetProjectToLine(proLine.P0, proLine.P1);
                if (seg.DistanceTo(proP) < 0.001f && (proP - p).magnitude < 0.001f)  //判断两种线是否在一条线上
                {
                    return wall;
                }
            }
        }
        return null;
    }

    //计算出这个点距离最近墙的投影线
    public Segment3 GetPointToNearWall(Vector3 point)
    {
        Segment3 v;
        v = new Segment3();
        float nearValue = float.MaxValue;
        foreach (var item in controllers)
        {
            QuateDor.ZHouse.Models.WallBase wall = item.Value.Model as QuateDor.ZHouse.Models.WallBase;
            if (wall == null)
            {
                return v;
            }
            Segment3 seg = new Segment3(wall.V1.P, wall.V2.P);
            if (nearValue > seg.DistanceTo(point))
            {
                nearValue = seg.DistanceTo(point);
                v = seg;
            }
        }
        return v;
    }
    #endregion

    #region 获得墙可以插入家具
    /// <summary>
    /// Maps the wall chosen by LastWallBase to its controller in WMgr; null when no wall is chosen
    /// or the entry is not a WallBaseController.
    /// </summary>
    public WallBaseController LastWall()
    {
        QuateDor.ZHouse.Models.WallBase wallBase = LastWallBase();
        if (wallBase != null)
        {
            WallBaseController wbc = Singleton<HouseDriver>.Instance.WMgr.Controllers[wallBase.Id] as WallBaseController;
            if (wbc != null)
            {
                return wbc;
            }
        }
        return null;
    }

    /// <summary>
    /// Chooses the wall that furniture should attach to after drawing, trying in order: the only
    /// wall, a wall picked from a wall-base cabinet that touches the draw point or end position, a
    /// wall spanning start and end either way, the same match with the original start position, a
    /// wall with V1 at start or V2 at end, the reversed one-sided match, and finally the last wall
    /// in the list. Null only when the level has no walls.
    /// </summary>
    public QuateDor.ZHouse.Models.WallBase LastWallBase()
    {
        var model = Singleton<HouseDrawingModel>.Instance;
        var startPos = model.StartPos;
        var endPos = model.EndPos;
        var point = model.OriginalStartPos;
        var walls = HouseHelper.House.GetCurrentWalls();
        if (walls == null || walls.Count == 0)
        {
            return null;
        }
        if (walls.Count == 1)
        {
            return walls[0];
        }

        var wallByDraw = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center;

        //如果是墙基柜过来的
        if (!string.IsNullOrEmpty(model.SelectWallId))
        {
            var wallBase = walls.Find(p => p.Id.Equals(model.SelectWallId));
            if (wallBase != null)
            {
                if (wallBase.V1.P.EqualsWithEpsilonLower(wallByDraw) || wallBase.V2.P.EqualsWithEpsilonLower(wallByDraw) || wallBase.V1.P.EqualsWithEpsilonLower(endPos) || wallBase.V2.P.EqualsWithEpsilonLower(endPos))
                {
                    return wallBase;
                }
            }
        }

        QuateDor.ZHouse.Models.WallBase w = null;

        //预插和都是0,0,0 或者最后一个位置不对
        if (startPos.EqualsWithEpsilonLower(endPos) || (!wallByDraw.EqualsWithEpsilonLower(startPos) && !wallByDraw.EqualsWithEpsilonLower(endPos)))
        {
            endPos = startPos = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center;
        }

        w = walls.Find(wall => (wall.V1.P.EqualsWithEpsilonLower(startPos) && wall.V2.P.EqualsWithEpsilonLower(endPos)) || (wall.V2.P.EqualsWithEpsilonLower(startPos) && wall.V1.P.EqualsWithEpsilonLower(endPos)));

        if (w == null)
        {
            //拿到原始的结束点，在拿之前的墙
            if (!point.EqualsWithEpsilonLower(Vector3.zero))
            {
                startPos = point;
                w = walls.Find(wall => (wall.V1.P.EqualsWithEpsilonLower(startPos) && wall.V2.P.EqualsWithEpsilonLower(endPos)) || (wall.V2.P.EqualsWithEpsilonLower(startPos) && wall.V1.P.EqualsWithEpsilonLower(endPos)));
            }
        }

        if (w == null)
        {
            // One-sided matches: here V1 must touch start or V2 must touch end; the next search
            // accepts the reversed orientation.
            w = walls.Find(wall => wall.V1.P.EqualsWithEpsilonLower(startPos) || wall.V2.P.EqualsWithEpsilonLower(endPos));
        }
        if (w == null)
        {
            w = walls.Find(wall => wall.V2.P.EqualsWithEpsilonLower(startPos) || wall.V1.P.EqualsWithEpsilonLower(endPos));
        }
        if (w == null)
        {
            w = walls[walls.Count - 1];
        }

        return w;
    }
    #endregion

    #region 分割墙
    // 当存在multi3D两点不在在同一条线，找到合适的模型使用
    public Template2<QuateDor.ZHouse.Models.WallBase> SpilteWall(Vector3 wv1, Vector3 wv2, Vector3 p1, Vector3 p2, IController ctrl)
    {
        QuateDor.ZHouse.Models.WallBase _wall = HouseHelper.FindWall(wv1, wv2);

        var b = ctrl as BoundComponentController;
        var c = ctrl as CurveWallController;

        if (_wall != null)
        {
            // Bearing walls have their bearing visuals recovered before the geometry changes, then
            // SetWallBearing(true) is reapplied to both halves afterwards.
            if (_wall.Type == ComponentEnum.WallBaseBearing)
            {
                WallBaseController w = Singleton<HouseDriver>.Instance.WMgr.Controllers[_wall.Id] as WallBaseController;
                if (w != null)
                {
                    w.RecoveryWallBearingGo();
                }
            }

            QuateDor.ZHouse.Models.Vertex v1 = _wall.V1;
            QuateDor.ZHouse.Models.Vertex v2 = _wall.V2;
            Segment3 seg = new Segment3(v1.P, v2.P);
            Vector3 v3 = seg.Project(p1);//不知道顺序
            Vector3 v4 = seg.Project(p2);
            //创建一个新分配点
            QuateDor.ZHouse.Models.Vertex vt1 = new QuateDor.ZHouse.Models.Vertex(IDUtils.NewId(), v3, VertexEnum.ComponentPoint);
            HouseHelper.House.AddVertexToCurrentLevel(vt1);
            VertexController vtc1 = vMgr.Create(vt1);
            QuateDor.ZHouse.Models.Vertex vt2 = new QuateDor.ZHouse.Models.Vertex(IDUtils.NewId(), v4, VertexEnum.ComponentPoint);
            HouseHelper.House.AddVertexToCurrentLevel(vt2);
            VertexController vtc2 = vMgr.Create(vt2);

            // The two new opening vertices are handed to the calling bound component or curve wall
            // controller, whichever ctrl turns out to be.
            if (b != null)
            {
                b.spiltWallVertex = new Template2<QuateDor.ZHouse.Models.Vertex>(vt1, vt2);
            }

            if (c != null)
            {
                c.spiltWallVertex = new Template2<QuateDor.ZHouse.Models.Vertex>(vt1, vt2);
            }
            //重新计算使用的墙
            if (vtc1 == null || vtc2 == null)
            {
                return null;
            }

            QuateDor.ZHouse.Models.Vertex[] vs = new QuateDor.ZHouse.Models.Vertex[] { v1, v2, vtc1.V, vtc2.V };
            vs.Sort((v2.P - v1.P).normalized);

            _wall.P1 = vs[0].Id;
            _wall.V1 = vs[0];
            _wall.P2 = vs[1].Id;
            _wall.V2 = vs[1];
            controllers[_wall.Id].RefreshData();

            //创建一条新的墙线，填充在右侧或者顶上的一条
            WallBaseController wc = Create(IDUtils.NewId(), vs[2].P, vs[3].P, _wall.Tickness, VertexEnum.WallPoint);
            wc.RefreshData();

            if (_wall.Type == ComponentEnum.WallBaseBearing)
            {
                WallBaseController w1 = Singleton<HouseDriver>.Instance.WMgr.Controllers[_wall.Id] as WallBaseController;
                WallBaseController w2 = Singleton<HouseDriver>.Instance.WMgr.Controllers[wc.Id] as WallBaseController;
                if (w1 != null)
                {
                    w1.SetWallBearing(true);
                }
                if (w2 != null)
                {
                    w2.SetWallBearing(true);

                }
            }

            // The event gets the outer extent first, then the inner gap points.
            EventDispatcher.Trigger("SpiltWall", vs[0].P, vs[3].P, vs[1].P, vs[2].P);
            return new Template2<QuateDor.ZHouse.Models.WallBase>(_wall, wc.Wall);
        }

        return null;
    }

    //分割墙
    public void SpilteWall(Vector3 wV1, Vector3 wV2, Vector3 p1, VertexEnum vertexEnum = VertexEnum.WallPoint)
    {
        //查询墙线
        QuateDor.ZHouse.Models.WallBase _wall = HouseHelper.FindWall(wV1, wV2);
        if (_wall == null)
        {
            return;
        }
        if (_wall.Type == ComponentEnum.WallBaseBearing)
        {
            WallBaseController w = Singleton<HouseDriver>.Instance.WMgr.Controllers[_wall.Id] as WallBaseController;
            if (w != null)
            {
                w.RecoveryWallBearingGo();
            }
        }
        Segment3 seg = new Segment3(wV1, wV2);
        Vector3 res = seg.Project(p1);

        // Unity's Vector3 != is approximate, so a projection landing on an endpoint within its
        // tolerance produces no split and no event.
        if (res != wV1 && res != wV2)
        {
            WallBaseController wc = Create(IDUtils.NewId(), res, wV2, _wall.Tickness, vertexEnum);
            wc.RefreshData();
            _wall.P2 = wc.Wall.P1;
            _wall.V2 = wc.Wall.V1;
            if (controllers.ContainsKey(_wall.Id))
            {
                controllers[_wall.Id].RefreshData();
            }

            if (_wall.Type == ComponentEnum.WallBaseBearing)
            {
                WallBaseController w1 = Singleton<HouseDriver>.Instance.WMgr.Controllers[_wall.Id] as WallBaseController;
                WallBaseController w2 = Singleton<HouseDriver>.Instance.WMgr.Controllers[wc.Id] as WallBaseController;
                if (w1 != null)
                {
                    w1.SetWallBearing(true);
                }
                if (w2 != null)
                {
                    w2.SetWallBearing(true);

                }
            }

            // UnInitVector3 as the last argument tells listeners this was a single-point split.
            EventDispatcher.Trigger("SpiltWall", wV1, wV2, p1, Config3D.UnInitVector3);
        }
    }
    #endregion

    #region 合并墙
    /// <summary>
    /// Does nothing unless both ids are registered.
    /// </summary>
    public void CombineWall(string id1, string id2)
    {
        WallBaseController wc1 = null;
        WallBaseController wc2 = null;
        if (controllers.ContainsKey(id1) && controllers.ContainsKey(id2))
        {
            wc1 = controllers[id1] as WallBaseController;
            wc2 = controllers[id2] as WallBaseController;
            CombineWall(wc1, wc2);
        }
    }
    /// <summary>
    /// 合并线和墙
    /// </summary>
    public void CombineWall(WallBaseController w1, WallBaseController w2)
    {
        //排序 获得最前的两个作为点
        QuateDor.ZHouse.Models.Vertex[] vs = new QuateDor.ZHouse.Models.Vertex[] { w1.Wall.V1, w1.Wall.V2, w2.Wall.V1, w2.Wall.V2 };
        vs.Sort((w1.Wall.V2.P - w1.Wall.V1.P).normalized);
        //赋值
        w1.Wall.P1 = vs[0].Id;
        w1.Wall.V1 = vs[0];
        w1.Wall.P2 = vs[3].Id;
        w1.Wall.V2 = vs[3];
        w2.Wall.P1 = vs[1].Id;
        w2.Wall.V1 = vs[1];
        w2.Wall.P2 = vs[2].Id;
        w2.Wall.V2 = vs[2];

        //删除墙
        SimpleDelete(w2.Id);
        HouseHelper.TestDeleteV(w2.Wall.V1.P);
        HouseHelper.TestDeleteV(w2.Wall.V2.P);
        w1.RefreshData();
        EventDispatcher.Trigger("CombineWall", vs[1].P, vs[2].P);
    }

    /// <summary>
    /// Finds both walls by their endpoint positions; logs and returns null when either is missing.
    /// </summary>
    public QuateDor.ZHouse.Models.WallBase CombineWall(Vector3 w1v1, Vector3 w1v2, Vector3 w2v1, Vector3 w2v2)
    {
        QuateDor.ZHouse.Models.WallBase w1 = HouseHelper.FindWall(w1v1, w1v2);
        QuateDor.ZHouse.Models.WallBase w2 = HouseHelper.FindWall(w2v1, w2v2);
        if (w1 != null && w2 != null)
        {
            return CombineWall(w1, w2);
        }
        Debug.Log("No Find Wall");
        return null;
    }

    /// <summary>
    /// Merges two collinear walls, but keeps a joint where a non-parallel wall meets an inner
    /// vertex. With w1 from 0 to 2, w2 from 3 to 5, and a crossing wall only at x=2, c1 is found
    /// and c2 is not, so w1 stays 0 to 2 and w2 becomes 2 to 5. When neither or both inner vertices
    /// have a crossing wall, w1 spans all four and w2 is deleted.
    /// </summary>
    public QuateDor.ZHouse.Models.WallBase CombineWall(QuateDor.ZHouse.Models.WallBase w1, QuateDor.ZHouse.Models.WallBase w2)
    {
        //排序 获得最前的两个作为点
        QuateDor.ZHouse.Models.Vertex[] vs = new QuateDor.ZHouse.Models.Vertex[] { w1.V1, w1.V2, w2.V1, w2.V2 };
        vs.Sort((w1.V2.P - w1.V1.P).normalized);

        var c1 = HouseHelper.House.GetCurrentWalls().Find(w => !Extension.IsParallel(w.GetDirection(), w1.GetDirection()) && (Extension.EqualsWithEpsilonLower(vs[1].P, w.V1.P) || Extension.EqualsWithEpsilonLower(vs[1].P, w.V2.P)));
        var c2 = HouseHelper.House.GetCurrentWalls().Find(w => !Extension.IsParallel(w.GetDirection(), w1.GetDirection()) && (Extension.EqualsWithEpsilonLower(vs[2].P, w.V1.P) || Extension.EqualsWithEpsilonLower(vs[2].P, w.V2.P)));

        if (c1 != null && c2 == null)
        {
            w1.P1 = vs[0].Id;
            w1.V1 = vs[0];
            w1.P2 = vs[1].Id;
            w1.V2 = vs[1];
            w2.P1 = vs[1].Id;
            w2.V1 = vs[1];
            w2.P2 = vs[3].Id;
            w2.V2 = vs[3];

            controllers[w1.Id].RefreshData();
            controllers[w2.Id].RefreshData();
            // UnInitVector3 in the first slot marks a partial merge; the second argument is the
            // inner vertex that left the pair.
            EventDispatcher.Trigger("CombineWall", Config3D.UnInitVector3, vs[2].P);
        }
        else if (c1 == null && c2 != null)
        {
            w1.P1 = vs[0].Id;
            w1.V1 = vs[0];
            w1.P2 = vs[2].Id;
            w1.V2 = vs[2];
            w2.P1 = vs[2].Id;
            w2.V1 = vs[2];
            w2.P2 = vs[3].Id;
            w2.V2 = vs[3];
            controllers[w1.Id].RefreshData();
            controllers[w2.Id].RefreshData();
            EventDispatcher.Trigger("CombineWall", Config3D.UnInitVector3, vs[1].P);
        }
        else
        {
            //赋值
            w1.P1 = vs[0].Id;
            w1.V1 = vs[0];
            w1.P2 = vs[3].Id;
            w1.V2 = vs[3];

            //删除墙
            JustDelete(w2.V1.P, w2.V2.P);

            //刷新
            controllers[w1.Id].RefreshData();
            EventDispatcher.Trigger("CombineWall", vs[1].P, vs[2].P);
        }

        // The merged wall is bearing only when both inputs were bearing; only w1's type is
        // rewritten, so in the partial branches w2 keeps its own type.
        if (w1.Type == ComponentEnum.WallBase || w2.Type == ComponentEnum.WallBase)
        {
            w1.Type = ComponentEnum.WallBase;
            WallBaseController wc = Singleton<HouseDriver>.Instance.WMgr.Controllers[w1.Id] as WallBaseController;
            if (wc != null)
            {
                wc.SetWallBearing(false);
            }
        }
        else
        {
            w1.Type = ComponentEnum.WallBaseBearing;
            WallBaseController wc = Singleton<HouseDriver>.Instance.WMgr.Controllers[w1.Id] as WallBaseController;
            if (wc != null)
            {
                wc.SetWallBearing(true);
            }
        }
        return w1;
    }
    #endregion

    #region 基础方法
    /// <summary>
    /// Builds an empty wall model and controller through the factories and registers the
    /// controller, without vertices or a level entry.
    /// </summary>
    protected WallBaseController Create()
    {
        QuateDor.ZHouse.Models.HouseComponent house = HouseComponentFactory.Create(ComponentEnum.WallBase);
        IController con = ControllerFactory.Create(house);
        Add(con);
        return con as WallBaseController;
    }

    public WallBaseController Create(Vector3 v1, Vector3 v2)
    {
        return Create(IDUtils.NewId(), v1, v2);
    }

    public WallBaseController Create(QuateDor.ZHouse.Models.WallBase wall)
    {
        return (CreateCtrl(wall)) as WallBaseController;
    }

    public WallBaseController CreateModifyWall(QuateDor.ZHouse.Models.WallBase wall)
    {
        return CreateModifyWallCtrl(wall) as WallBaseController;
    }

    public FictitiousWallBaseController CreateFictitious(QuateDor.ZHouse.Models.FictitiousWallBase wall)
    {
        FictitiousWallBaseController fictitiousWallBaseController = CreateCtrlWithoutAdd(wall) as FictitiousWallBaseController;
        return fictitiousWallBaseController;
    }

    /// <summary>
    /// Registers each vertex on the level and in the vertex manager only if the vertex manager
    /// lacks its id, then adds the wall to the level before creating and refreshing its controller.
    /// </summary>
    public WallBaseController Create(string id, QuateDor.ZHouse.Models.Vertex v1, QuateDor.ZHouse.Models.Vertex v2)
    {
        if (!vMgr.Controllers.ContainsKey(v1.Id))
        {
            HouseHelper.House.AddVertexToCurrentLevel(v1);
            vMgr.Create(v1);
        }
        if (!vMgr.Controllers.ContainsKey(v2.Id))
        {
            HouseHelper.House.AddVertexToCurrentLevel(v2);
            vMgr.Create(v2);
        }
        QuateDor.ZHouse.Models.WallBase wall = new QuateDor.ZHouse.Models.WallBase(id, v1, v2);
        HouseHelper.House.AddWallToCurrentLevel(wall);
        WallBaseController con = Create(wall);
        con.RefreshData();
        return con;
    }

    /// <summary>
    /// Same vertex registration as Create, but the wall model is never added to the current level.
    /// </summary>
    public WallBaseController CreateModifyWall(string id, QuateDor.ZHouse.Models.Vertex v1, QuateDor.ZHouse.Models.Vertex v2)
    {
        if (!vMgr.Controllers.ContainsKey(v1.Id))
        {
            HouseHelper.House.AddVertexToCurrentLevel(v1);
            vMgr.Create(v1);
        }
        if (!vMgr.Controllers.ContainsKey(v2.Id))
        {
            HouseHelper.House.AddVertexToCurrentLevel(v2);
            vMgr.Create(v2);
        }
        QuateDor.ZHouse.Models.WallBase wall = new QuateDor.ZHouse.Models.WallBase(id, v1, v2);
        WallBaseController con = CreateModifyWall(wall);
        con.RefreshData();
        return con;
    }

    /// <summary>
    /// A thickness of 0 means the drawing model's default wall thickness. Endpoints are matched to
    /// existing vertices by position, and new ones are created only when absent; only the first new
    /// vertex gets vertexEnum, while the second uses vMgr.Create's default. Returns null when
    /// either vertex id is missing or cannot be found on the current level.
    /// </summary>
    public WallBaseController Create(string id, Vector3 v1, Vector3 v2, float thickness = 0f, VertexEnum vertexEnum = VertexEnum.WallPoint)
    {
        if (thickness == 0)
        {
            thickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
        }
        VertexController v = null;
        string v1id = vMgr.GetIdByValue(v1);
        if (string.IsNullOrEmpty(v1id))
        {
            v = vMgr.Create(v1, vertexEnum);
            if (v != null)
            {
                v1id = v.Id;
                HouseHelper.House.AddVertexToCurrentLevel(v.V);
            }
        }
        string v2id = vMgr.GetIdByValue(v2);
        v = null;
        if (string.IsNullOrEmpty(v2id))
        {
            v = vMgr.Create(v2);
            if (v != null)
            {
                v2id = v.Id;
                HouseHelper.House.AddVertexToCurrentLevel(v.V);
            }
        }
        if (!string.IsNullOrEmpty(v1id) && !string.IsNullOrEmpty(v2id))
        {
            QuateDor.ZHouse.Models.Vertex _v1 = HouseHelper.House.FindCurrentLevelVertex(v1id);
            if (_v1 == null)
            {
                return null;
            }
            QuateDor.ZHouse.Models.Vertex _v2 = HouseHelper.House.FindCurrentLevelVertex(v2id);
            if (_v2 == null)
            {
                return null;
            }
            QuateDor.ZHouse.Models.WallBase wall = new QuateDor.ZHouse.Models.WallBase(id, _v1, _v2);
            wall.Tickness = thickness;
            var dpc = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            // A zero eye is treated as unset and replaced by the draw point's eye position when a
            // draw point controller exists.
            if (wall.eye.EqualsWithEpsilonLower(Vector3.zero) && dpc != null)
            {
                wall.eye = dpc.Eye.position;
            }
            HouseHelper.House.AddWallToCurrentLevel(wall);
            WallBaseController con = Create(wall);
            con.RefreshData();
            return con;
        }
        return null;
    }

    //在2D的墙生成过程中调用的创建虚拟墙控制器的方法
    public FictitiousWallBaseController CreateFictitious(string id, QuateDor.ZHouse.Models.Vertex v1id, QuateDor.ZHouse.Models.Vertex v2id, float thickness = 0f, VertexEnum vertexEnum = VertexEnum.WallPoint)
    {
        if (thickness == 0)
        {
            thickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
        }
        if (v1id != null && v2id != null)
        {
            QuateDor.ZHouse.Models.FictitiousWallBase fictitiousWall = new QuateDor.ZHouse.Models.FictitiousWallBase(id, v1id, v2id);
            fictitiousWall.Tickness = thickness;
            var dpc = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            if (fictitiousWall.eye.EqualsWithEpsilonLower(Vector3.zero) && dpc != null)
            {
                fictitiousWall.eye = dpc.Eye.position;
            }

            if (fictitiousWallBC == null)
            {
                fictitiousWallBC = CreateFictitious(fictitiousWall);
            }
            else
            {
                Controllers.Remove(fictitiousWallBC.Id);// virtual 中使用的是remove，因为有可能引用不等造成找不到key
                fictitiousWallBC = CreateFictitious(fictitiousWall);
            }

            fictitiousWallBC.RefreshData();

            return fictitiousWallBC;
        }

        return null;
    }

    public void Delete(string id)
    {
    }

    //删除墙编号
    public void SimpleDelete(string id)
    {
        if (!controllers.ContainsKey(id))
        {
            Debug.Log("maybe something error");
            return;
        }
        WallBaseController wc = controllers[id] as WallBaseController;
        if (wc != null)
        {
            HouseHelper.House.RemoveWallToCurrentLevel(wc.Wall);
            base.Remove(id);
        }
    }

    /// <summary>
    /// The endpoint vertices are captured before removal. Each is deleted afterwards only if no
    /// remaining wall on the current level references it by id, so shared corners survive.
    /// </summary>
    public void JustDelete(string id)
    {
        if (!controllers.ContainsKey(id))
        {
            Debug.Log("maybe something error");
            return;
        }
        WallBaseController wc = controllers[id] as WallBaseController;
        var v1 = wc.Wall.V1;
        var v2 = wc.Wall.V2;
        if (wc != null)
        {
            HouseHelper.House.RemoveWallToCurrentLevel(wc.Wall);
            base.Remove(id);
        }
        var wall = HouseHelper.House.GetCurrentWalls().Find(w => (w.V1.Id == v1.Id) || (w.V2.Id == v1.Id));
        if (wall == null)
        {
            vMgr.Delete(v1.P);
        }
        wall = HouseHelper.House.GetCurrentWalls().Find(w => (w.V1.Id == v2.Id) || (w.V2.Id == v2.Id));
        if (wall == null)
        {
            vMgr.Delete(v2.P);
        }  
    }

    /// <summary>
    /// Looks the wall up by endpoint positions; nothing happens when none matches.
    /// </summary>
    public void JustDelete(Vector3 v1, Vector3 v2)
    {
        QuateDor.ZHouse.Models.WallBase wall = HouseHelper.FindWall(v1, v2);
        if (wall != null)
        {
            JustDelete(wall.Id);
        }
    }

    //删除该墙
    public void DeleteWallWithV1(string id)
    {
        if (!controllers.ContainsKey(id))
        {
            Debug.Log("maybe something error");
            return;
        }
        WallBaseController wc = controllers[id] as WallBaseController;
        if (wc != null)
        {
            vMgr.Delete(wc.Wall.P1);
            HouseHelper.House.RemoveWallToCurrentLevel(wc.Wall);
            base.Remove(id);
        }
    }

    //更新顶点
    public void UpdateV(string id)
    {
        foreach (var item in controllers)
        {
            WallBaseController wc = item.Value as WallBaseController;
            if (wc != null && wc.Wall != null)
            {
                wc.UpdateV(id);
            }
            
        }

        //还需要更新fictitiousWall，因为刷新FictitiousWallManager最近天路被清除
        if (fictitiousWallBC != null)
        {
            fictitiousWallBC.RefreshData();
        }

        if (flashLine == null)
        {
            InitFlashWall();
        }
        if (flashLine && flashWall != null && flashWall.Wall != null)
        {
            flashLine.SetPosition(0, flashWall.Wall.V1.P + new Vector3(0, 0.1f, 0));
            flashLine.SetPosition(1, flashWall.Wall.V2.P + new Vector3(0, 0.1f, 0));
        }
    }

    /// <summary>
    /// 更新墙体的两个坐标点
    /// </summary>
    /// <param name="id"></param>
    /// <param name="oldV"></param>
    /// <param name="newV"></param>
    public void UpdateV(string id, string oldV, string newV)
    {
        if (controllers.ContainsKey(id))
        {
            WallBaseController wc = controllers[id] as WallBaseController;
            wc.UpdateV(oldV, newV);
        }
    }

    #endregion

    #region  检测墙体是否可以删除
    /// <summary>
    /// Walls enclosing a room are always deletable. For any other wall, each end's neighbours are
    /// counted: other walls sharing that vertex id, plus bound components whose bounds side
    /// midpoints, (0+3)/2 and (1+2)/2, equal the end's position. Deletion is allowed only when
    /// exactly one end is free, so v1Count 0 and v2Count 1 gives true, while both zero (isolated)
    /// or both non-zero (mid-chain) gives false. The matching callback runs before the result is
    /// returned.
    /// </summary>
    public bool CheckDelete(string id, Action trueAct = null, Action falseAct = null)
    {
        if (!controllers.ContainsKey(id))
        {
            //初始化删除为false
            if (falseAct != null)
            {
                falseAct();
            }
            return false;
        }
        WallBaseController wc = controllers[id] as WallBaseController;
        string roomId = string.Empty;
        HouseHelper.IsRoomWall(wc.Wall.V1.P, wc.Wall.V2.P, out roomId);
        if (string.IsNullOrEmpty(roomId))
        {
            // The counts live in fields so Remove can read which end is free; for room walls they
            // keep whatever the previous check left.
            v1Count = 0;
            v2Count = 0;
            foreach (var item in controllers)
            {
                if (item.Key == wc.Id)
                {
                    continue;
                }
                WallBaseController w = item.Value as WallBaseController;
                if (w.Wall.P1 == wc.Wall.P1 || w.Wall.P2 == wc.Wall.P1)
                {
                    v1Count++;
                }
                if (w.Wall.P1 == wc.Wall.P2 || w.Wall.P2 == wc.Wall.P2)
                {
                    v2Count++;
                }
            }
            //墙上面的多才是为对
            foreach (var item in HouseHelper.House.GetCurrentComponents())
            {
                var component = item as QuateDor.ZHouse.Models.BoundComponent;
                if (component != null)
                {
                    Vector3 v1 = (component.bounds[0] + component.bounds[3]) * 0.5f;
                    Vector3 v2 = (component.bounds[1] + component.bounds[2]) * 0.5f;
                    Vector3 wv1 = wc.Wall.V1.P;
                    Vector3 wv2 = wc.Wall.V2.P;
                    if (wv1 == v1 || wv1 == v2)
                    {
                        v1Count++;
                    }
                    if (wv2 == v1 || wv2 == v2)
                    {
                        v2Count++;
                    }
                }
            }
            if ((v1Count == 0) == (v2Count == 0))
            {
                if (falseAct != null)
                {
                    falseAct();
                }
                return false;
            }
        }
        if (trueAct != null)
        {
            trueAct();
        }
        return true;
    }
    #endregion

    //实现Remove的方法，删除墙体
    protected override void Remove(string id)
    {
        if (!controllers.ContainsKey(id))
        {
            return;
        }
        WallBaseController wc = controllers[id] as WallBaseController;

        //判断这是一堵墙
        string roomId = string.Empty;
        HouseHelper.IsRoomWall(wc.Wall.V1.P, wc.Wall.V2.P, out roomId);

        if (string.IsNullOrEmpty(roomId))
        {
            if (!CheckDelete(id, null, () =>
            {
                UIControl.UIPage.ShowPage<DebugShow>("该墙不能删除");
            }))
            {
                return;
            }
            Vector3 delV = Config3D.UnInitVector3;
            if (v1Count == 0)
            {
                vMgr.Delete(wc.Wall.P1);
                delV = wc.Wall.V1.P;
            }
            else if (v2Count == 0)
            {
                vMgr.Delete(wc.Wall.P2);
                delV = wc.Wall.V2.P;
            }
            else
            {
                Debug.Log("delete wall error");
            }
            if (delV != Config3D.UnInitVector3)
            {
                Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(delV);
            }
        }
        else
        {
            RoomManager rMgr = Singleton<HouseDriver>.Instance.RMgr;
            rMgr.SimpleDelete(roomId);
        }

        Vector3 v1 = wc.Wall.V1.P;
        Vector3 v2 = wc.Wall.V2.P;
        Vector3 position = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().GetPosition();
        if (position.EqualsWithEpsilonLower(v1))
        {
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(v2);
        }
        else if (position.EqualsWithEpsilonLower(v2))
        {
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(v1);
        }
        HouseHelper.House.RemoveWallToCurrentLevel(wc.Wall);
        base.Remove(id);
    }

    /// <summary>
    /// Brings every wall controller's bearing visuals back in line with its model type.
    /// </summary>
    public void UpdateWallBearing()
    {
        foreach (var item in Singleton<HouseDriver>.Instance.WMgr.Controllers.Values)
        {
            WallBaseController c = item as WallBaseController;
            if (c != null && c.Wall != null)
            {
                c.SetWallBearing(c.Wall.Type == ComponentEnum.WallBaseBearing);
            }

        }
    }

    /// <summary>
    /// Written by CheckDelete and read by Remove right after that call; public, so other code can
    /// see the last check's result.
    /// </summary>
    public int v1Count = 0;
    public int v2Count = 0;

    /// <summary>
    /// Gives each preview wall a fresh id; the returned controller replaces the one held in
    /// FictitiousWallBC.
    /// </summary>
    public FictitiousWallBaseController CreateFictitiousWallHandler(QuateDor.ZHouse.Models.Vertex startPos, QuateDor.ZHouse.Models.Vertex endPos, float thickness)
    {
        string id = IDUtils.NewId();
        var controller = CreateFictitious(id, startPos, endPos, thickness);
        return controller;
    }

    #region 划线用方法

    private static Action uv;

    /// <summary>
    /// Sets the gizmo colour to blue once, then lets each wall controller draw its own gizmos.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        foreach (var item in controllers)
        {
            WallBaseController wbc = item.Value as WallBaseController;
            if (wbc != null && wbc.Wall != null)
            {
                wbc.OnDrawGizmos();
            }
        }
    }
    #endregion
}
