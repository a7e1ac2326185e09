/*
 * Declares Clear and Update contracts and the ProcessEventType event kinds.
 */
namespace IxdaDor
{
    public interface IClear
    {
        void Clear();
    }

    public interface IUpdate
    {
        void Update();
    }

    /// <summary>
    /// Twelve kinds numbered 0 to 11, with the four delete kinds at 0 through 3.
    /// </summary>
    public enum ProcessEventType
    {
        DeleteRoom = 0,
        DeleteWall = 1,
        DeleteComponent = 2,
        DeleteVertex = 3,
        DrawingStart = 4,
        DrawingEnd = 5,
        BuildRoom = 6,
        NewWall = 7,
        WallLengthChange = 8,
        AutoDraw = 9,
        ModifyVertex = 10,
        RefreshWall = 11,
    }
}
