/*
 * A door-or-window component mounted at a height. CenterOffset places its centre at half its
 * height plus Distance2Floor; for example, size.y 0.5 with Distance2Floor 1.5 gives centre y =
 * 1.75.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class FloatBoundComponent : DoorAndWindow
    {
        public float Distance2Floor;

        public FloatBoundComponent(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size,
            type)
        {
            Distance2Floor = 0;
        }

        public override void CenterOffset()
        {
            Center.y = Size.y * 0.5f + Distance2Floor;
        }
    }
}
