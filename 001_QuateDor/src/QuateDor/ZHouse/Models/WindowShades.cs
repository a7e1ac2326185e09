/*
 * Defines a bound component of type WindowShades that defaults to Config.WindowShadesSize at
 * (-100,0,-100) with Distance2Floor 0.6 and TableBorad 0.1. Clone builds a fresh instance and
 * copies id, type, center, size, axis, TableBorad, floor distance and any non-empty AlignId.
 */
using System;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class WindowShades : FloatBoundComponent
    {
        public float TableBorad;

        public WindowShades() : this(string.Empty, new Vector3(-100, 0, -100), Config.WindowShadesSize) { }

        public WindowShades(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.WindowShades)
        {
            Distance2Floor = 0.6f;
            TableBorad = 0.1f;
        }

        public override object Clone()
        {
            WindowShades result = new WindowShades();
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
            // the constructor defaults 0.1 and 0.6.
            result.TableBorad = TableBorad;
            result.Distance2Floor = Distance2Floor;
            return result;
        }
    }
}
