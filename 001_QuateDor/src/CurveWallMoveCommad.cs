using QuateDor.ZHouse.Models;

/// <summary>
/// 弧形墙移动命令：撤销由整屋快照 HouseCommand 完成，此命令只记下被移动的弧形墙
/// </summary>
public class CurveWallMoveCommad : HouseComponentCommand
{
    public CurveWallMoveCommad(CurveWall curveWall) : base(curveWall)
    {
    }
}
