/*
 * Built on DoorBase with type PassDoor. The parameterless constructor places it at (-100, 0, -100)
 * with Config.PassDoorSize.
 */
using System;
using UnityEngine;
using QuateDor.ZHouse.Models;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 门洞数据
    /// </summary>
    public class PassDoor : DoorBase
    {
        public PassDoor():this(string.Empty,new UnityEngine.Vector3(-100f, 0, -100f),Config.PassDoorSize)
        {
        }

        public PassDoor(string id, UnityEngine.Vector3 center, UnityEngine.Vector3 size)
            : this(id, center, size, ComponentEnum.PassDoor)
        {
        }
        /// <summary>
        /// Accepts another ComponentEnum type; Clone keeps whatever type this instance holds.
        /// </summary>
        public PassDoor(string id, UnityEngine.Vector3 center, UnityEngine.Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {
        }

        /// <summary>
        /// PassDoor does not override CenterOffset, unlike InnerWall and MotherGateDoor, so the
        /// DoorBase behavior applies. Clone copies id, type, center, size, align id and axis into a
        /// new instance.
        /// </summary>
        public override object Clone()
        {
            PassDoor innerWall = new PassDoor();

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
