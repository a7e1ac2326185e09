/*
 * Base for wall openings, with width Size.x and height Size.y.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{

    public class DoorAndWindow : BoundComponent, Interface.IArea
    {
        public DoorAndWindow(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {
        }
        /// <summary>
        /// 计算开门窗产生的面积
        /// </summary>
        /// <returns></returns>
        public float DoorAndWindowArea()
        {
            return Size.x * Size.y;
        }
        /// <summary>
        /// 计算墙体面积
        /// </summary>
        /// <returns></returns>
        public float WallFaceArea()
        {
            // The negative of the opening area, e.g. 0.9 by 2.1 gives -1.89, so adding it to a
            // face total removes the opening.
            return -Size.x * Size.y;
        }
    }
}
