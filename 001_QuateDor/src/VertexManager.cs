/*
 * Keeps vertex controllers keyed by vertex Id and resolves positions to vertices through the
 * current level's vertex list. Position lookups find the model first and only then the controller,
 * so a vertex can exist without a controller. Deletion goes through Remove, which drops the vertex
 * from the current level before removing its controller.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

/// <summary>
/// 点管理
/// </summary>
public class VertexManager : BaseManager
{
    public VertexManager()
    {

    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public VertexController Create(Vector3 v)
    {
        // Each created vertex gets a new id from IDUtils.
        return Create(new Vertex(IDUtils.NewId(), v));
    }
    public VertexController Create(Vector3 v, VertexEnum vertexEnum)
    {
        return Create(new Vertex(IDUtils.NewId(), v, vertexEnum));
    }
    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="vertex"></param>
    /// <returns></returns>
    public VertexController Create(Vertex vertex)
    {
        return CreateCtrl(vertex) as VertexController;
    }

    /// <summary>
    /// 根据值获取ID
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public string GetIdByValue(Vector3 v)
    {
        Vertex vertex = HouseHelper.House.GetCurrentVertexs().FindByData(v);
        // An empty string means no vertex at that position, and Delete(Vector3) then does nothing.
        return vertex == null ? string.Empty : vertex.Id;
    }
    /// <summary>
    /// 根据iD 获取点
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Vertex GetIdByID(string id)
    {
        Vertex v = HouseHelper.House.GetCurrentVertexs().FindById(id);
        return v;
    }

    /// <summary>
    /// 根据Vector3位置获取点模型数据
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public Vertex GetByValue(Vector3 v)
    {
        Vertex vertex=HouseHelper.House.GetCurrentVertexs().FindByData(v);
        return vertex;
    }
    /// <summary>
    /// 根据值获取
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public VertexController GetCtrlByValue(Vector3 v)
    {
        Vertex vertex = HouseHelper.House.GetCurrentVertexs().FindByData(v);
        // Returns null when no vertex is at v or the vertex has no registered controller.
        if (vertex != null && controllers.ContainsKey(vertex.Id))
        {
            return controllers[vertex.Id] as VertexController;
        }
        return null;
    }

    /// <summary>
    /// 合并点
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    public void Combine(Vertex v1, Vertex v2)
    {
        // Both vertices must be registered. The controller of v1 is moved onto the position of v2
        // and then removed, leaving v2.
        if (controllers.ContainsKey(v1.Id) && controllers.ContainsKey(v2.Id))
        {
            (controllers[v1.Id] as VertexController).VValue = v2.P;
            Delete(v1.Id);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id"></param>
    public void Delete(string id)
    {
        Remove(id);
    }
    /// <summary>
    /// 根据Vector3的值删除
    /// </summary>
    /// <param name="value"></param>
    public void Delete(Vector3 value)
    {
        string id = GetIdByValue(value);
        if (!string.IsNullOrEmpty(id))
        {
            Delete(id);
        }
    }
    /// <summary>
    /// 删除没有用到的数据
    /// </summary>
    public void DeleteVertexWithOutUse()
    {
        List<Vertex> info = HouseHelper.House.GetCurrentVertexs();
        // Walks backward so indices stay valid if deleting shrinks this list. A vertex is deleted
        // when no wall uses it and its id is non-empty.
        for (int i = info.Count - 1; i >= 0; i--)
        {
            if (HouseHelper.House.FindWallListByVertexID(info[i].Id).Count < 1 && !string.IsNullOrEmpty(info[i].Id))
            {
                Delete(info[i].Id);
            }
        }
    }

    protected override void Remove(string id)
    {
        // Unregistered ids are ignored.
        if (controllers.ContainsKey(id))
        {
            VertexController ctrl = controllers[id] as VertexController;
            HouseHelper.House.RemoveVertexToCurrentLevel(ctrl.V);
            base.Remove(id);
        }
    }


    /// <summary>
    /// 绘制顶点
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        foreach (var ctrl in controllers)
        {
            VertexController vertexController= ctrl.Value as VertexController;
            if (vertexController != null)
            {
                // Draws each vertex as a cyan sphere of radius 0.008 at its controller's position.
                Gizmos.DrawSphere(vertexController.VValue, 0.008f);
            }
        }
    }
}
