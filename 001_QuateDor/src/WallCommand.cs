/*
 * Base for wall commands; the static constructor caches the wall manager once for all subclasses
 * on first use.
 */
using QuateDor.ZHouse.Models;

public class WallCommand : Command
{
    protected static WallManager wMgr;
    static WallCommand()
    {
        wMgr = HouseDriver.Instance.WMgr;
    }
    public WallCommand(WallBase wall) : base(wall)
    {
    }
    public override void Execute()
    {
    }
    public override void Undo()
    {
    }
}
