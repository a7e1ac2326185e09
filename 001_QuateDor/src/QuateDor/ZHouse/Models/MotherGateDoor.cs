/*
 * Door model of type MotherGateDoor built on DoorBase. The parameterless constructor uses center
 * (-100, 0, -100) and Config.MotherGateDoorSize, and the four-argument constructor accepts another
 * ComponentEnum type.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class MotherGateDoor : DoorBase
    {
        public MotherGateDoor():this(string.Empty,new Vector3(-100f, 0, -100f),Config.MotherGateDoorSize)
        {
        }

        public MotherGateDoor(string id, Vector3 center, Vector3 size)
            : this(id, center, size, ComponentEnum.MotherGateDoor)
        {
        }

        public MotherGateDoor(string id, Vector3 center, Vector3 size, ComponentEnum type)
            : base(id, center, size, type)
        {
        }

        public override void CenterOffset()
        {
            // Center.y becomes half of the height; for example, a height of 2.1 gives 1.05.
            this.Center.y = this.Size.y*0.5f;
        }

        public override object Clone()
        {
            // Copies id, type, center, size, align id and axis. The type comes from this instance,
            // so a type given to the four-argument constructor survives cloning.
            MotherGateDoor innerWall = new MotherGateDoor();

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
