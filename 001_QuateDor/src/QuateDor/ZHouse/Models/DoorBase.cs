/*
 * Door opening that stands on the floor. By default it is placed off-plan at (-100, 0, -100) with
 * Config.DoorSize, and Clone copies it field by field.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class DoorBase : DoorAndWindow
    {
        public DoorBase() : this (string.Empty, new Vector3(-100f, 0f, -100f), Config.DoorSize )
        {
            
        }
        public DoorBase(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.DoorBase)
        {

        }
        public DoorBase(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {

        }
        public override void CenterOffset()
        {
            // Half the height puts the door's bottom at y = 0.
            Center.y = Size.y * 0.5f;
        }
        public override object Clone()
        {
            // Subclasses that do not override Clone get a DoorBase instance back, with their own
            // Type copied.
            var clone = new DoorBase();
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
