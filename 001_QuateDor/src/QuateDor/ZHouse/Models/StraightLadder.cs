/*
 * Models a straight ladder as a BoundComponent that also implements IArea; it rests on the floor
 * through CenterOffset, reports zero for both area queries, and clones by copying its fields into
 * a default-constructed ladder.
 */
using System;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class StraightLadder : BoundComponent, IArea
    {
        public StraightLadder() : this(string.Empty, new Vector3(-100, 0, -100), Config.StraightLadderSize)
        {

        }

        public StraightLadder(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.StraightLadder)
        {
        }

        public StraightLadder(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {
        }

        public override void CenterOffset()
        {
            // For a size.y of 3 the center y becomes 1.5, so the ladder spans y 0 to 3.
            Center.y = Size.y * 0.5f;
        }

        /// <summary>
        /// Always returns 0, as does WallFaceArea below.
        /// </summary>
        public float DoorAndWindowArea()
        {
            float area = 0f;
            return area;
        }

        public float WallFaceArea()
        {
            float area = 0f;

            return area;
        }

        public override object Clone()
        {
            StraightLadder door = new StraightLadder();

            string id = string.Copy(Id);
            door.Id = id;
            // Copying Type keeps a ComponentEnum passed to the four-argument constructor.
            door.Type = Type;
            door.Center = Center;
            door.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                door.AlignId = string.Copy(AlignId);
            }
            door.Axis = Axis;
            return door;
        }
    }
}
