/*
 * Air conditioning unit modelled as a floating bounding-box component whose Distance2Floor starts
 * at zero; Clone copies it into a new instance, including that distance.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 空调
    /// </summary>
    public class AirConditioning : FloatBoundComponent
    {
        #region 构造函数
        public AirConditioning()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.AirConditioningSize)
        {
        }

        public AirConditioning(string id, Vector3 center, Vector3 size)
            : base(id, center, size, ComponentEnum.AirConditioning)
        {
            // Both constructors pass through here, so a default-built instance also starts with
            // Distance2Floor 0.
            Distance2Floor = 0;
        }
        #endregion

        public override object Clone()
        {
            AirConditioning aConditionese = new AirConditioning();
            string id = string.Copy(Id);
            aConditionese.Id = id;
            aConditionese.Type = Type;
            aConditionese.Center = Center;
            aConditionese.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                aConditionese.AlignId = string.Copy(AlignId);
            }
            aConditionese.Axis = Axis;
            // Distance2Floor is copied last so it overrides the zero set by the default
            // constructor.
            aConditionese.Distance2Floor = Distance2Floor;
            return aConditionese;
        }
    }
}
