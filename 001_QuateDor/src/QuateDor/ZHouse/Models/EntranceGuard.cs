/*
 * Wall-mounted entrance guard that floats above the floor at a fixed default height.
 */
using UnityEngine;
namespace QuateDor.ZHouse.Models
{
    public class EntranceGuard : FloatBoundComponent
    {
        public EntranceGuard() : this(string.Empty, new Vector3(-100f, 0f, -100f), Config.EntranceGuardSize)
        {
            
        }
        public EntranceGuard(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.EntranceGuard)
        {
            // The default height above the floor is 1.4.
            Distance2Floor = 1.4f;
        }
        public override object Clone()
        {
            var clone = new EntranceGuard();
            var tempId = string.Copy(Id);
            clone.Id = tempId;
            clone.Type = Type;
            clone.Center = Center;
            clone.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                clone.AlignId = string.Copy(AlignId);
            }
            clone.Axis = Axis;
            // Copied explicitly so a changed height survives cloning; the default constructor
            // alone would reset it to 1.4.
            clone.Distance2Floor = Distance2Floor;
            return clone;
        }
    }
}
