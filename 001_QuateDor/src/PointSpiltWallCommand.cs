/*
 * Splits the wall from p1 to p2 at a point through the wall manager. The three-argument
 * constructor leaves the vertex kind at None, which Execute replaces with VertexEnum.WallPoint.
 * The four-argument constructor passes its kind on unchanged.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class PointSpiltWallCommand : ICommand
{
    private Vector3 point;
    private Vector3 p1;
    private Vector3 p2;
    private VertexEnum vertexEnum = VertexEnum.None;
    public PointSpiltWallCommand(Vector3 p1,Vector3 p2, Vector3 point){
        this.p1 = p1;
        this.p2 = p2;
        this.point = point;
    }
    public PointSpiltWallCommand(Vector3 p1, Vector3 p2, Vector3 point, VertexEnum vertexEnum)
    {
        this.p1 = p1;
        this.p2 = p2;
        this.point = point;
        this.vertexEnum = vertexEnum;
    }
    public void Execute()
    {
        if(vertexEnum ==VertexEnum.None){
            Singleton<HouseDriver>.Instance.WMgr.SpilteWall(p1,p2,point,VertexEnum.WallPoint);
        }else{
            Singleton<HouseDriver>.Instance.WMgr.SpilteWall(p1, p2, point,vertexEnum);
        }
    }

    public void Undo()
    {
    }
}
