/*
 * Air conditioner model: a bounding-box component created at (-100, 0, -100) with
 * Config.AirConditionerSize until placed. Its center height is forced to zero, and Clone copies
 * it.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 空调
    /// </summary>
    public class AirConditioner : BoundComponent, IArea
    {
        #region 构造函数
        public AirConditioner()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.AirConditionerSize)
        {
        }

        public AirConditioner(string id, Vector3 center, Vector3 size)
            : this(id, center, size, ComponentEnum.AirConditioner)
        { }

        public AirConditioner(string id, Vector3 center, Vector3 size, ComponentEnum type)
            : base(id, center, size, type)
        {
        }
        #endregion

        public override void CenterOffset()
        {
            // Whatever height the center had, it is placed at y = 0.
            Center.y = 0;
        }

        public float DoorAndWindowArea()
        {
            float areaSum = 0;
            return areaSum;
        }


        public float WallFaceArea()
        {
            float areaSum = 0;
			
            return areaSum;
        }

        public override object Clone()
        {
            // Starts from the default constructor, then copies Id, Type, Center, Size, Axis and
            // AlignId. string.Copy throws on a null Id, and an empty AlignId is left at its
            // default.
            AirConditioner aConditionese = new AirConditioner();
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
            return aConditionese;
        }
    }

}
