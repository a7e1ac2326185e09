/*
 * Models a square landmark as a BoundComponent sized from Config, whose CenterOffset lifts it to
 * stand on the floor and whose Clone copies its fields into a new instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class SquareLandMark : BoundComponent
    {
        public SquareLandMark() : this(string.Empty, new Vector3(-100, 0, -100), Config.SquareLandMarkSize)
        {

        }

        public SquareLandMark(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.SquareLandMark)
        {
        }

        public override void CenterOffset()
        {
            // Half the height puts the bottom face at y = 0; for example a size.y of 2 gives a
            // center y of 1.
            Center.y = Size.y * 0.5f;
        }

        public override object Clone()
        {
            SquareLandMark landMark = new SquareLandMark();

            string id = string.Copy(Id);
            landMark.Id = id;
            landMark.Type = Type;
            landMark.Center = Center;
            landMark.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                landMark.AlignId = string.Copy(AlignId);
            }
            landMark.Axis = Axis;
            return landMark;
        }
    }
}
