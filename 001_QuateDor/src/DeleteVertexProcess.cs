/*
 * Removes vertices that no wall ends at. It first gathers the positions of unmatched vertices,
 * then has the vertex manager map each position back to an id and deletes it.
 */
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using UnityEngine;
using System.Collections.Generic;

public class DeleteVertexProcess : IxdaDor.BaseProcess
{
    public DeleteVertexProcess() : base(IxdaDor.ProcessEventType.DeleteVertex)
    {
    }

    public override void Process()
    {
        // 本身没有墙的 vertex 删除
        var l_walls = HouseHelper.House.GetCurrentWalls();
        var l_vertexes = HouseHelper.House.GetCurrentVertexs();
        var l_deleteIDs = new List<Vector3>();
        foreach (var l_vertex in l_vertexes)
        {
            // A vertex counts as used if either end of any wall lies within 0.001 of its position.
            var l_wall = l_walls.Find(w => w.V1.P.EqualsWithEpsilonLower(l_vertex.P, 0.001f) || w.V2.P.EqualsWithEpsilonLower(l_vertex.P, 0.001f));
            if (l_wall == null)
                l_deleteIDs.Add(l_vertex.P);
        }
        foreach (var p in l_deleteIDs)
        {
            var id = Singleton<HouseDriver>.Instance.VMgr.GetIdByValue(p);
            Singleton<HouseDriver>.Instance.VMgr.Delete(id);
            Debug.Log("删除残余点" + id);
        }
    }
}
