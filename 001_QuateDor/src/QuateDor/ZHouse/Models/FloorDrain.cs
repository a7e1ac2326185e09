/*
 * A floor drain that rests on the floor, with its centre y at half its height. Clone builds a
 * default drain and copies id, type, centre, size, axis and any non-empty AlignId.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    ///     地漏
    /// </summary>
    public class FloorDrain:BoundComponent
    {
        public FloorDrain() : this(string.Empty, new Vector3(-100, 0, -100), Config.FloorDrainSize)
        {
        }

        public FloorDrain(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.FloorDrain)
        {
            
        }

        public override void CenterOffset()
        {
            Center.y = Size.y *0.5f;
        }

        public override object Clone()
        {
            // Has no floor offset to copy, unlike the floating components.
            var spFloorDrain = new FloorDrain();
            var tmp = string.Copy(Id);
            spFloorDrain.Id = tmp;
            spFloorDrain.Type = Type;
            spFloorDrain.Center = Center;
            spFloorDrain.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spFloorDrain.AlignId = string.Copy(AlignId);
            spFloorDrain.Axis = Axis;
            return spFloorDrain;
        }
    }
}
