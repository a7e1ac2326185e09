/*
 * Models a radiator as a floating bound component whose distance to the floor defaults to 0.15.
 * That default is set in the constructor body, after the base constructor has run. Clone copies
 * id, type, center, size, alignment, axis and that distance onto a new default instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Radiator : FloatBoundComponent
    {
        public Radiator() : this(string.Empty, new Vector3(-100, 0, -100), Config.RadiatorSize) { }

        public Radiator(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.Radiator) {
            Distance2Floor = 0.15f;
        }

        public override object Clone()
        {
            Radiator newRadiator = new Radiator();
            var newId = string.Copy(Id);
            newRadiator.Id = newId;
            newRadiator.Type = this.Type;
            newRadiator.Center = this.Center;
            newRadiator.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                newRadiator.AlignId = string.Copy(AlignId);
            }
            newRadiator.Axis = this.Axis;
            // Assigned after construction, so it replaces the 0.15 the new instance started with.
            newRadiator.Distance2Floor = this.Distance2Floor;
            return newRadiator;
        }
    }
}
