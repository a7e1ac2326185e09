/*
 * Applies a vertex move that HouseDrawingModel has flagged as pending. If the path from the vertex
 * to its target crosses no other vertex, the controller simply receives the new position. If it
 * crosses exactly one vertex, IfHaveMiddleVertex may merge the two walls at the moved vertex and
 * delete that vertex, and a wall is then built from the crossed vertex to the target. The model's
 * modify data is cleared at the end either way.
 */
using QuateDor.ZHouse.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using IxdaDor;
using Dest;
using Dest.Math;
using Extension = QuateDor.ZHouse.Models.Extension;

public class ModifyVertexProcess : BaseProcess
{
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;
    /// <summary>
    /// Set by IfHaveMiddleVertex and read straight afterwards in ModifyVertexForIOLine, so the
    /// check has to run before it is used.
    /// </summary>
    private Vertex combineSideVertex = null;

    public ModifyVertexProcess() : base(ProcessEventType.ModifyVertex)
    {

    }

    public override void Process()
    {
        //实际处理逻辑
        if (_model.IsNeedModifyVertex)
        {
            //先修改顶点信息，便于后续绘制
            Debug.Log("先修改顶点信息，便于后续绘制");
            ModifyVertexForIOLine();
        }
    }

    private void ModifyVertexForIOLine()
    {
        // IfHaveMiddleVertex is not a pure query: when it returns true it may already have
        // combined walls and deleted the moved vertex.
        if (!IfHaveMiddleVertex())
        {
            Debug.Log("普通偏移");
            (Singleton<HouseDriver>.Instance.VMgr.Controllers[_model.modifyVertexId] as VertexController).VValue = _model.modifyVertexVector3;
        }
        else
        {
            if (combineSideVertex!=null)
            {
                List<WallBase> walls = HouseHelper.House.FindWallListByVertexID(combineSideVertex.Id);
                bool isCanCreate = true;
                foreach (var wall in walls)
                {
                    Segment3 segment3 = new Segment3(wall.V1.P, wall.V2.P);                    
                    // Directions to the two ends are opposite only when the vertex lies strictly
                    // inside this wall; no wall is created then, and combineSideVertex stays set.
                    if ((combineSideVertex.P - segment3.P0).normalized == -(combineSideVertex.P - segment3.P1).normalized)
                    {
                        isCanCreate = false;   
                    }                   
                }
                if (isCanCreate)
                {
                    CreateWallHandler(combineSideVertex.P, _model.modifyVertexVector3);
                    combineSideVertex = null;
                }
                
            }
        }

        _model.ClearModifyData();
    }

    private void CreateWallHandler(Vector3 startPos, Vector3 endPos)
    {
        string id = IDUtils.NewId();
        var v = new Template2<Vector3>(startPos, endPos);
        var b = Singleton<HouseDriver>.Instance.WMgr.Create(id, v.v1, v.v2, 0, VertexEnum.WallPoint);
    }

    //判断该移动是否存在中间顶点
    private bool IfHaveMiddleVertex()
    {
        Vertex firstVertex = HouseHelper.House.FindCurrentLevelVertex(_model.modifyVertexId);
        if (firstVertex == null)
        {
            return false;
        }
        // Gathers vertices within 0.001 of the move path, skipping the moved vertex and any vertex
        // at the target. Moving from (0,0,0) to (4,0,0), a vertex at (2,0,0) is collected because
        // its directions to the two ends differ.
        List <Vertex> weldingVertex = new List<Vertex>();
        Segment3 segment3 = new Segment3(firstVertex.P, _model.modifyVertexVector3);
        Vector3 nDir = (_model.modifyVertexVector3 - firstVertex.P).normalized;
        foreach (Vertex vertex in HouseHelper.House.GetCurrentVertexs())
        {
            if (firstVertex == vertex || vertex.P.EqualsWithEpsilonLower(_model.modifyVertexVector3, 0.001f))
            {
                continue;
            }
            Vector3 p = vertex.P;
            if (segment3.DistanceTo(p) < 0.001f)
            {
                Vector3 vec = p - segment3.P0;
                Vector3 nVec = vec.normalized;
                if (nVec.Equals((p - segment3.P1).normalized) == false && !weldingVertex.Contains(vertex))
                {
                    weldingVertex.Add(vertex);
                }
            }
        }
        Extension.Sort(weldingVertex, nDir);
        // Exactly one crossed vertex is required; none or several return false, and the caller
        // makes a plain move.
        if (weldingVertex.Count == 1)
        {
            combineSideVertex = weldingVertex[0];
            Debug.Log("合并");
            List<WallBase> walls = HouseHelper.House.FindWallListByVertexID(_model.modifyVertexId);
            if (walls.Count == 2)
            {
                Debug.Log("改点偏移");
                Template2<Template2<Vector3>> v = new Template2<Template2<Vector3>>(new Template2<Vector3>(walls[0].V1.P, walls[0].V2.P),
                                                                                     new Template2<Vector3>(walls[1].V1.P,walls[1].V2.P));
                Singleton<HouseDriver>.Instance.WMgr.CombineWall(v.v1.v1, v.v1.v2, v.v2.v1, v.v2.v2);
                //直接修改顶点不起作用，必须先删除顶点才行
                Singleton<HouseDriver>.Instance.VMgr.Delete(_model.modifyVertexId);
            }
            return true;
        }
        return false;
    }

    private void GetIOLineMiddlePoint()
    {
    }
}
