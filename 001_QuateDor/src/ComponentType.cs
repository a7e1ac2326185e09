using QuateDor.ZHouse.Models;

/// <summary>
/// 构件分类界限：枚举值大于 99 的是模板表中的家具类构件（平面布置中的物品）
/// </summary>
public static class ComponentType
{
    public const ComponentEnum Map = (ComponentEnum)100;
}

/// <summary>
/// 选中框分色的界限：家具类构件用家具选中色
/// </summary>
public static class L2LType
{
    public const ComponentEnum Furniture = ComponentType.Map;
}
