/*
 * Heating-radiator model built as a bounding-box component, placed at (-100, 0, -100) with
 * Config.BarePipeSize until moved. Its center is lifted by half its height, and Clone copies it.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 暖汽片
    /// </summary>
    public class BarePipe : BoundComponent
    {
        #region 构造函数
        public BarePipe()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.BarePipeSize)
        {
        }

        public BarePipe(string id, Vector3 center,
                         Vector3 size)
            : base(id, center, size, ComponentEnum.BarePipe)
        { }
        #endregion

        public override void CenterOffset()
        {
            // Example: a Size.y of 0.6 gives Center.y 0.3, so a box centred there spans heights 0
            // to 0.6.
            Center.y = Size.y * 0.5f;
        }

        public override object Clone()
        {
            // Copies Id, Type, Center, Size, Axis and a non-empty AlignId; other members keep the
            // new instance's defaults.
            BarePipe barePipe = new BarePipe();
            string id = string.Copy(Id);
            barePipe.Id = id;
            barePipe.Type = Type;
            barePipe.Center = Center;
            barePipe.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                barePipe.AlignId = string.Copy(AlignId);
            }
            barePipe.Axis = Axis;
            return barePipe;
        }
    }
}
