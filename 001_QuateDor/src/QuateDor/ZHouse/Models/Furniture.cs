/*
 * Data model for a placed furniture piece, extending the bound component with a name, a distance
 * to the floor, per-side child size offsets and a mirror-axis flag. CenterOffset derives the
 * vertical centre from the distance to the floor, measuring either up from the floor or down from
 * the wall top depending on the template for the component type.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Furniture : BoundComponent
    {
        public string Name;
        public float Distance2Floor;//墙柱木门窗垫 距离地的距离
        public float ChildSizeUP;//柱子 上偏移和偏下程度
        public float ChildSizeDown;//柱子 上偏移和偏下程度
        public float ChildSizeLeft;//柱子 左偏移和优偏程度
        public float ChildSizeRight;//柱子 左偏移和优偏程度

        /// <summary>
        /// When true the controller's mirror negates the x size; when false it negates the z size.
        /// </summary>
        public bool isMirrorRight = true;

        /// <summary>
        /// The default instance sits at (-100, 0, -100) with the pillar-base size and type.
        /// </summary>
        public Furniture()
            : this(string.Empty, new Vector3(-100f, 0f, -100f), Config3D.PillarBaseSize)
        {
            Distance2Floor = 0f;
        }

        public Furniture(string id, Vector3 center, Vector3 size)
            : this(id, center, size, ComponentEnum.PillarBase)
        {
        }

        /// <summary>
        /// 构件基类
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="center">构件的中点</param>
        /// <param name="size">だとpivotは真ん中の場合、Pilarは一番低い点の中心から作る</param>
        public Furniture(string id, Vector3 center, Vector3 size, ComponentEnum type)
            : base(id, center, size, type)
        {
        }

        public override void CenterOffset()
        {
            // The enum's integer value, as a string, is the key used to look up the template
            // sample.
            int i = (int)Type;
            if (Init.TemplateConfig.GetSampleByComponent_ID(i.ToString(), null) != null)
            {
                if (Init.TemplateConfig.GetSampleByComponent_ID(i.ToString(), null).Is_Top)
                {
                    // Top-mounted types hang from the wall top; for a wall height of 2.8 and a
                    // Distance2Floor of 0.3, Center.y becomes 2.5.
                    Center.y = Singleton<HouseDriver>.Instance.WMgr.LastWallBase().Height - Distance2Floor;
                }
                else
                {
                    Center.y = Distance2Floor;
                }
            }
            else
            {
                // Without a template entry the item is treated as floor-based.
                Center.y = Distance2Floor;
            }
        }


    }
}
