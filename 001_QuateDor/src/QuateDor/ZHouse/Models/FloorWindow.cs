/*
 * A floor window mounted 0.15 above the floor, with a TableBorad value of 0.1 by default. Clone
 * copies both of these together with the id, type, centre, size, axis and any non-empty AlignId.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class FloorWindow : FloatBoundComponent
    {
        public float TableBorad;

        public FloorWindow() : this(string.Empty, new Vector3(-100, 0, -100), Config.FloorWindowSize)
        {
        }

        public FloorWindow(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.FloorWindow)
        {
            Distance2Floor = 0.15f;
            TableBorad = 0.1f;
        }


        public override object Clone()
        {
            // The default constructor sets Distance2Floor and TableBorad first; both are then
            // overwritten with this instance's values.
            var spFloorWindow = new FloorWindow();
            var tmp = string.Copy(Id);
            spFloorWindow.Id = tmp;
            spFloorWindow.Type = Type;
            spFloorWindow.Center = Center;
            spFloorWindow.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spFloorWindow.AlignId = string.Copy(AlignId);
            spFloorWindow.Axis = Axis;
            spFloorWindow.TableBorad = TableBorad;
            spFloorWindow.Distance2Floor = Distance2Floor;
            return spFloorWindow;
        }
    }
}
