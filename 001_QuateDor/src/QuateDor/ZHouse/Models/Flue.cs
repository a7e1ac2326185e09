/*
 * A flue that rests on the floor, with its centre y at half its height. Clone builds a default
 * flue from Config.FlueSize and copies id, type, centre, size, axis and any non-empty AlignId.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    ///     烟道
    /// </summary>
    public class Flue : BoundComponent
    {
        public Flue() : this(string.Empty, new Vector3(-100, 0, -100), Config.FlueSize)
        {
        }

        public Flue(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.Flue)
        {
            
        }
        public override void CenterOffset()
        {
            Center.y = Size.y * 0.5f;
        }

        public override object Clone()
        {
            var spFlue = new Flue();
            var tmp = string.Copy(Id);
            spFlue.Id = tmp;
            spFlue.Type = Type;
            spFlue.Center = Center;
            spFlue.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spFlue.AlignId = string.Copy(AlignId);
            spFlue.Axis = Axis;
            return spFlue;
        }
    }
}
