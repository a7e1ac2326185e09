/*
 * Defines a bound component of type WindowBase that defaults to Config.WindowBaseSize at
 * (-100,0,-100) with Distance2Floor 0.9 and TableBorad 0.1. Clone builds a fresh instance and
 * copies id, type, center, size, axis, TableBorad, floor distance and any non-empty AlignId.
 */
using System;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class WindowBase : FloatBoundComponent
    {
        public float TableBorad;


        public WindowBase() : this(string.Empty, new Vector3(-100, 0, -100), Config.WindowBaseSize) { }
        public WindowBase(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.WindowBase)
        {
            Distance2Floor = 0.9f;
            TableBorad = 0.1f;
        }

        public override object Clone()
        {
            WindowBase result = new WindowBase();
            var v1 = String.Copy(this.Id);
            result.Id = v1;
            result.Type = Type;

            result.Center = this.Center;
            result.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                result.AlignId = string.Copy(AlignId);
            }
            result.Axis = Axis;
            // Both values are copied after construction, so a clone keeps edited values instead of
            // the constructor defaults.
            result.TableBorad = TableBorad;
            result.Distance2Floor = Distance2Floor;
            return result;
        }
    }
}
