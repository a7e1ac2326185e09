/*
 * Models an upper water inlet as a BoundComponent sized from Config; its CenterOffset drops the
 * center to floor level, and Clone copies its fields into a new instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class UpperWaterInlet : BoundComponent
    {
        public UpperWaterInlet() : this(string.Empty, new Vector3(-100, 0, -100), Config.UpperWaterInletSize)
        {

        }

        public UpperWaterInlet(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.UpperWaterInlet)
        {
        }

        public override void CenterOffset()
        {
            //看图 将上水口的中心去掉
            Center.y = 0;
        }

        public override object Clone()
        {
            UpperWaterInlet upperWaterInlet = new UpperWaterInlet();

            string id = string.Copy(Id);
            upperWaterInlet.Id = id;
            upperWaterInlet.Type = Type;
            upperWaterInlet.Center = Center;
            upperWaterInlet.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                upperWaterInlet.AlignId = string.Copy(AlignId);
            }
            upperWaterInlet.Axis = Axis;
            return upperWaterInlet;
        }
    }
}
