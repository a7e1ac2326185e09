/*
 * A gas meter mounted 1.5 above the floor by default, placed through
 * FloatBoundComponent.CenterOffset. Clone copies the offset together with id, type, centre, size,
 * axis and any non-empty AlignId.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class GasMeter : FloatBoundComponent
    {
        public GasMeter() : this(string.Empty, new Vector3(-100, 0, -100), Config.GasMeterSize)
        {
        }

        public GasMeter(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.GasMeter)
        {
            Distance2Floor = 1.5f;
        }

        public override object Clone()
        {
            var spGasMeter = new GasMeter();
            var tmp = string.Copy(Id);
            spGasMeter.Id = tmp;
            spGasMeter.Type = Type;
            spGasMeter.Center = Center;
            spGasMeter.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spGasMeter.AlignId = string.Copy(AlignId);
            spGasMeter.Axis = Axis;
            spGasMeter.Distance2Floor = Distance2Floor;
            return spGasMeter;
        }
    }
}
