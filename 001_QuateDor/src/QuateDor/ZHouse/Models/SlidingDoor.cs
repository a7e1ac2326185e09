/*
 * Models a sliding door as a DoorBase whose default size comes from Config; Clone builds a fresh
 * door through the default constructor, then overwrites its id, type, center, size, alignment and
 * axis.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class SlidingDoor : DoorBase
    {
        public SlidingDoor() : this(string.Empty, new Vector3(-100, 0, -100), Config.SlidingDoorSize)
        {

        }

        public SlidingDoor(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.SlidingDoor)
        {

        }

        /// <summary>
        /// Accepts any ComponentEnum; Clone copies Type, so a door built with another type keeps
        /// it.
        /// </summary>
        public SlidingDoor(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {
        }

        public override object Clone()
        {
            SlidingDoor door = new SlidingDoor();

            string id = string.Copy(Id);
            door.Id = id;
            door.Type = Type;
            door.Center = Center;
            door.Size = Size;
            if(!string.IsNullOrEmpty(AlignId))
            {
                door.AlignId = string.Copy(AlignId);
            }
            door.Axis = Axis;
            return door;
        }
    }
}
