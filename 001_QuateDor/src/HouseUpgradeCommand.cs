/*
 * PassParam must be called before Execute, because Execute reads the house it stores. Execute can
 * run more than once without piling up DrawPoints.
 */
using QuateDor.ZHouse.Models;

/// <summary>
/// 把 2.1 以前的户型升级为绘制版：每层补一个未放置的绘制点，版本记为 2.1
/// </summary>
public class HouseUpgradeCommand : ICommand
{
    private House house;

    public void PassParam(House house)
    {
        this.house = house;
    }

    public void Execute()
    {
        foreach (Level level in house.Levels)
        {
            // A level that already holds a DrawPoint gets none added, so a repeat run changes only
            // the version.
            if (!level.HouseComponents.Exists(c => c is DrawPoint))
            {
                level.AddComponent(new DrawPoint());
            }
        }
        house.Version = 2.1f;
    }

    public void Undo()
    {
    }
}
