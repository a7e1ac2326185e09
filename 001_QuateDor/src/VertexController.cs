/*
 * Holds one Vertex model for the controller system. Setting VValue moves the vertex and raises an
 * "UpdateV" event carrying the vertex id.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using UnityEngine.UI;

public class VertexController : IController
{
    protected Vertex v;

    public VertexController()
    {
    }

    #region IController 接口实现
    public string Id
    {
        get => v.Id;
        set => v.Id = value;
    }
    public HouseComponent Model
    {
        get => v;
        // Values that are not a Vertex are ignored.
        set
        {
            Vertex m = value as Vertex;

            if (m != null)
            {
                v = m;
                RefreshData();
            }
        }
    }
    public void Release()
    {
        Id = null;
        v = null;
    }
    public void RefreshData()
    {
    }
    #endregion


    public Vertex V
    {
        get => v;
        set => v = value;
    }

    public Vector3 VValue
    {
        get => v.P;
        set
        {
            v.P = value;
            // Raised after every position change, even if the value is unchanged.
            EventDispatcher.Trigger<string>("UpdateV", v.Id);
        }
    }
}
