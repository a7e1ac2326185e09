/*
 * Models a rolling shutter door as a DoorBase. Its constructors chain from the parameterless one,
 * which uses Config.RollingShutterDoorSize at (-100, 0, -100), down to the four-argument form that
 * hands the type to DoorBase. Clone copies its fields onto a default instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class RollingShutterDoor : DoorBase
    {
        public RollingShutterDoor() : this(string.Empty, new Vector3(-100, 0, -100), Config.RollingShutterDoorSize) { }

        public RollingShutterDoor(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.RollingShutterDoor) { }

        /// <summary>
        /// Lets a caller pass a different ComponentEnum while reusing this class. Clone copies Type
        /// from the source, so that choice survives copying.
        /// </summary>
        public RollingShutterDoor(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type) { }

        public override object Clone()
        {
            RollingShutterDoor newRollingShutterDoor = new RollingShutterDoor();
            var newId = string.Copy(Id);
            newRollingShutterDoor.Id = newId;
            newRollingShutterDoor.Type = this.Type;
            newRollingShutterDoor.Center = this.Center;
            newRollingShutterDoor.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                newRollingShutterDoor.AlignId = string.Copy(AlignId);
            }
            newRollingShutterDoor.Axis = this.Axis;
            return newRollingShutterDoor;
        }
    }
}
