/*
 * Models a pillar base as a bounded box component that reports zero door-and-window area and zero
 * wall-face area, and rests its center at half its height. Clone rebuilds it from the
 * parameterless constructor.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class PillarBase : BoundComponent, Interface.IArea
    {
        public PillarBase() : this(string.Empty, new Vector3(-100, 0, -100), Config.PillarBaseSize) { }

        public PillarBase(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.PillarBase) { }

        public PillarBase(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type) { }

        public override void CenterOffset()
        {
            // Setting center y to half the height puts the bottom of a box centered on Center at y
            // = 0. For example, a height of 0.6 gives y = 0.3.
            this.Center.y = Size.y * 0.5f;
        }

        public float DoorAndWindowArea()
        {
            return 0;
        }

        public float WallFaceArea()
        {
            float result = 0;
            return result;
        }

        /// <summary>
        /// Copies id, type, center, size, alignment id and axis onto a default instance. When
        /// AlignId is null or empty, the copy keeps whatever the default constructor left.
        /// </summary>
        public override object Clone()
        {
            PillarBase newPillarBase = new PillarBase();
            var newId = string.Copy(Id);
            newPillarBase.Id = newId;
            newPillarBase.Type = this.Type;
            newPillarBase.Center = this.Center;
            newPillarBase.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                newPillarBase.AlignId = string.Copy(AlignId);
            }
            newPillarBase.Axis = this.Axis;
            return newPillarBase;
        }
    }
}
