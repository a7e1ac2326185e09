/*
 * Defines a circular wall mark as a floating rectangular component of kind CircularWallMark. By
 * default it uses Config.CircularWallMarkSize, center (-100,0,-100) and Distance2Floor 1.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 圆形墙体标记点
    /// </summary>
    public class CircularWallMark : FloatBoundComponent
    {
        public CircularWallMark() : this(string.Empty, new Vector3(-100, 0, -100),
            Config.CircularWallMarkSize)
        {
        }

        public CircularWallMark(string id, Vector3 center, Vector3 size)
            : base(id, center, size, ComponentEnum.CircularWallMark)
        {
            Distance2Floor = 1f;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy starts from the parameterless constructor and then takes the id, type,
            // center, size, alignment, axis and Distance2Floor from this mark.
            var component = new CircularWallMark();
            var _tempId = string.Copy(Id);
            component.Id = _tempId;
            component.Type = Type;
            component.Center = Center;
            component.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                component.AlignId = string.Copy(AlignId);
            }

            component.Axis = Axis;
            component.Distance2Floor = Distance2Floor;
            return component;
        }
    }
}
