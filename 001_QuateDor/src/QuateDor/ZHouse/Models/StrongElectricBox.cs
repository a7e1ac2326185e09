/*
 * Models a StrongElectricBox as a FloatBoundComponent whose Distance2Floor defaults to 1.5; Clone
 * copies its id, type, geometry, alignment, axis and height into a new instance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class StrongElectricBox : FloatBoundComponent
    {
        public StrongElectricBox() : this(string.Empty, new Vector3(-100, 0, -100), Config.StrongElectricBoxSize)
        {

        }

        public StrongElectricBox(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.StrongElectricBox)
        {
            Distance2Floor = 1.5f;
        }

        public override object Clone()
        {
            StrongElectricBox eBox = new StrongElectricBox();

            string id = string.Copy(Id);
            eBox.Id = id;
            eBox.Type = Type;
            eBox.Center = Center;
            eBox.Size = Size;
            // Copied only when non-empty; otherwise the clone keeps whatever AlignId the default
            // constructor gave it.
            if (!string.IsNullOrEmpty(AlignId))
            {
                eBox.AlignId = string.Copy(AlignId);
            }
            eBox.Axis = Axis;
            eBox.Distance2Floor = Distance2Floor;
            return eBox;
        }
    }
}
