/*
 * A floor component that sits 2 above floor level through FloatBoundComponent.CenterOffset. Clone
 * copies each field by hand into a new default Floor.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Floor : FloatBoundComponent
    {
        /// <summary>
        /// The default instance starts at (-100, 0, -100) with Config.FloorSize until its fields
        /// are overwritten.
        /// </summary>
        public Floor() : this(string.Empty, new Vector3(-100, 0, -100), Config.FloorSize)
        {
        }

        public Floor(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.Floor)
        {
            Distance2Floor = 2;
        }


        public override object Clone()
        {
            // Builds a default floor, then overwrites id, type, height offset, centre, size and
            // axis. AlignId is copied only when set; otherwise the default instance's value stays.
            var spFloor = new Floor();
            var tmp = string.Copy(Id);
            spFloor.Id = tmp;
            spFloor.Type = Type;
            spFloor.Distance2Floor = Distance2Floor;
            spFloor.Center = Center;
            spFloor.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spFloor.AlignId = string.Copy(AlignId);
            spFloor.Axis = Axis;
            return spFloor;
        }
    }
}
