/*
 * Inner wall stored as a BoundComponent of type InnerWall. The parameterless constructor places it
 * at (-100, 0, -100) with Config.InnerWallSize, and Clone copies each field into a fresh instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class InnerWall : BoundComponent
    {
        public InnerWall()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.InnerWallSize)
        {
        }

        public InnerWall(string id, Vector3 center, Vector3 size)
            : base(id, center, size, ComponentEnum.InnerWall)
        {
        }

        public override void CenterOffset()
        {
            // Sets the center height to half of Size.y; for example, Size.y 2.8 gives Center.y
            // 1.4.
            this.Center.y = this.Size.y * 0.5f;
        }

        public override object Clone()
        {
            InnerWall innerWall = new InnerWall();

            var id = string.Copy(this.Id);
            innerWall.Id = id;
            innerWall.Type = this.Type;
            innerWall.Center = this.Center;
            innerWall.Size = this.Size;
            if (!string.IsNullOrEmpty(this.AlignId))
            {
                innerWall.AlignId = string.Copy(this.AlignId);
            }
            innerWall.Axis = this.Axis;

            return innerWall;
        }
    }
}
