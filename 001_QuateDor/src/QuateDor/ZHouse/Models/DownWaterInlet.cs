/*
 * Floor drain inlet as a bounded component, copied field by field in Clone.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class DownWaterInlet : BoundComponent
    {
        public DownWaterInlet() : this(string.Empty, new Vector3(-100f, 0f, -100f), Config.DownWaterInletSize)
        {
            
        }
        public DownWaterInlet(string id, Vector3 center, Vector3 size) : base(id, center, size,ComponentEnum.DownWaterInlet)
        {
        }
        public override void CenterOffset()
        {
            // The centre height is zero, so the inlet sits in the floor plane instead of being
            // raised by half its size like doors.
            Center.y = 0f;
        }
        public override object Clone()
        {
            // Builds a default instance first, then copies identity, placement, size, alignment
            // and axis.
            var clone = new DownWaterInlet();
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
            return clone;
        }
    }
}
