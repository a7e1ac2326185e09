/// <summary>
/// 全局模式，
/// </summary>
public enum ViewMode
{
    PLANS2D = 0, // 2D户型设计模式
    MODEL3D = 1, // 3D全景鸟瞰预览模式
    PHOTO_ROAM = 2, // 鸟瞰预览模式 正在点击照片事漫游中
    BUY_SELECT = 3, // 商品选购模式
    WALL_OUTSIDE = 4, // 2/3d外墙编辑
}
