/*
 * Barrel hole model: a bounding-box component placed at (-100, 0, -100) with Config.BarrelHoleSize
 * until moved. Its center is held at height zero, and Clone copies it.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{    /// <summary>
     /// 筒子眼
     /// </summary>
    public class BarrelHole : BoundComponent
    {
        #region 构造函数
        public BarrelHole()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.BarrelHoleSize)
        {
        }

        public BarrelHole(string id, Vector3 center,
                         Vector3 size)
            : base(id, center, size, ComponentEnum.BarrelHole)
        { }
        #endregion

        public override void CenterOffset()
        {
            // The center drops to height zero whatever the hole's size.
            Center.y = 0;
        }

        public override object Clone()
        {
            // Copies Id, Type, Center, Size, Axis and a non-empty AlignId onto a default-built
            // instance.
            BarrelHole barrel = new BarrelHole();
            string id = string.Copy(Id);
            barrel.Id = id;
            barrel.Type = Type;
            barrel.Center = Center;
            barrel.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                barrel.AlignId = string.Copy(AlignId);
            }
            barrel.Axis = Axis;
            return barrel;
        }
    }
}
