/*
 * Beam seat as a floating bounding-box component that starts with Distance2Floor 2.4 and
 * Config.BeamBaseSize at (-100, 0, -100); Clone copies it.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 梁座
    /// </summary>
    public class BeamBase : FloatBoundComponent
    {
        #region 构造函数
        public BeamBase()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.BeamBaseSize)
        {
        }

        public BeamBase(string id, Vector3 center,
                           Vector3 size)
            : base(id, center, size, ComponentEnum.BeamBase)
        {
            Distance2Floor = 2.4f;
        }
        #endregion

        public override object Clone()
        {
            // Distance2Floor is copied too, so a moved beam seat keeps its height in the copy.
            BeamBase bBase = new BeamBase();
            string id = string.Copy(Id);
            bBase.Id = id;
            bBase.Type = Type;
            bBase.Center = Center;
            bBase.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                bBase.AlignId = string.Copy(AlignId);
            }
            bBase.Axis = Axis;
            bBase.Distance2Floor = Distance2Floor;
            return bBase;
        }
    }
}
