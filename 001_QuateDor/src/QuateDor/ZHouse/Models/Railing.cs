/*
 * Models a railing as a bound component that rests its center at half its height and counts as an
 * opening. Its opening area is width times height, and it removes a wall-height strip of its width
 * from the wall face. Clone copies its fields onto a default instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Railing : BoundComponent, Interface.IArea
    {
        public Railing() : this(string.Empty, new Vector3(-100, 0, -100), Config.RailingSize) { }

        public Railing(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.Railing) { }

        public override void CenterOffset()
        {
            this.Center.y = Size.y * 0.5f;
        }

        public float DoorAndWindowArea()
        {
            return Size.x * Size.y;
        }

        public float WallFaceArea()
        {
            // Negative, and uses the full wall height rather than the railing's own height. A
            // railing 2 wide gives -2 × Config.WALL_HEIGHT.
            return -Size.x * Config.WALL_HEIGHT;
        }

        public override object Clone()
        {
            Railing newRailing = new Railing();
            var newId = string.Copy(Id);
            newRailing.Id = newId;
            newRailing.Type = this.Type;
            newRailing.Center = this.Center;
            newRailing.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                newRailing.AlignId = string.Copy(AlignId);
            }
            newRailing.Axis = this.Axis;
            return newRailing;
        }
    }
}
