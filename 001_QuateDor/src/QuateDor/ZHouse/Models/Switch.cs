/*
 * Models a wall switch as a FloatBoundComponent set 1.4 above the floor by default, with a Clone
 * that copies every field into a newly constructed switch.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Switch : FloatBoundComponent
    {
        public Switch() : this(string.Empty, new Vector3(-100, 0, -100), Config.SwitchSize)
        {

        }

        public Switch(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.Switch)
        {
            Distance2Floor = 1.4f;
        }

        public override object Clone()
        {
            Switch sw = new Switch();

            string id = string.Copy(Id);
            sw.Id = id;
            sw.Type = Type;
            sw.Center = Center;
            sw.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                sw.AlignId = string.Copy(AlignId);
            }
            sw.Axis = Axis;
            // Overwrites the 1.4 from the default constructor, so a cloned switch keeps its
            // current height.
            sw.Distance2Floor = Distance2Floor;
            return sw;
        }
    }
}
