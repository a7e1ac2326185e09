/*
 * Defines a bound component of type WeakElectricBox that defaults to Config.WeakElectricBoxSize at
 * (-100,0,-100) with Distance2Floor 0.3. Clone builds a fresh instance and copies id, type,
 * center, size, axis, floor distance and any non-empty AlignId.
 */
using System;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class WeakElectricBox : FloatBoundComponent
    {
        public WeakElectricBox() : this(string.Empty, new Vector3(-100, 0, -100), Config.WeakElectricBoxSize) { }

        public WeakElectricBox(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.WeakElectricBox)
        {
            Distance2Floor = 0.3f;
        }

        public override object Clone()
        {
            WeakElectricBox result = new WeakElectricBox();
            var v = String.Copy(this.Id);
            result.Id = v;
            result.Type = Type;

            result.Center = this.Center;
            result.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                result.AlignId = string.Copy(AlignId);
            }
            result.Axis = Axis;
            // Copied after construction, so a clone keeps a changed floor distance instead of the
            // default 0.3.
            result.Distance2Floor = Distance2Floor;
            return result;
        }
    }
}
