/*
 * Registers the house-editing steps with the ProcessManager: Init adds one instance each of twelve
 * process types, covering room, wall, component and vertex deletion, vertex edits, drawing start
 * and end, wall changes, room building, auto-draw and wall refresh.
 */
using IxdaDor;

public class HouseProcess : ProcessManager
{
    public override void Init()
    {
        Processes.Add(new DeleteRoomProcess());
        Processes.Add(new DeleteWallProcess());
        Processes.Add(new DeleteCompoentProcess());
        Processes.Add(new DeleteVertexProcess());
        Processes.Add(new ModifyVertexProcess());
        Processes.Add(new DrawingStartProcess());
        Processes.Add(new DrawingEndProcess());
        Processes.Add(new WallLengthChange());
        Processes.Add(new BuildRoomProcess());
        Processes.Add(new NewWallProcess());
        Processes.Add(new AutoDrawProcess());
        Processes.Add(new RefreshWallProcess());
    }
}
