/*
 * Cylinder as a bounded component that stands on the floor and adds no door or wall face area.
 * Clone builds a default instance, then copies identity, placement, size, alignment and axis onto
 * it.
 */
using UnityEngine;
namespace QuateDor.ZHouse.Models
{
    public class Cylinder : BoundComponent, Interface.IArea
    {
        public Cylinder() : this (string.Empty, new Vector3(-100f, 0f, -100f), Config.CylinderSize)
        {

        }
        public Cylinder(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.Cylinder)
        {

        }
        public Cylinder(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {
            
        }
        public override void CenterOffset()
        {
            // The centre sits at half the height so the base rests at y = 0, e.g. a height of 2.4
            // gives 1.2.
            Center.y = Size.y * 0.5f;
        }

        /// <summary>
        /// 计算开门窗产生的面积
        /// </summary>
        /// <returns></returns>
        public float DoorAndWindowArea()
        {
            // Contributes nothing to opening or wall face totals.
            return 0;
        }

        /// <summary>
        /// 计算墙体面积
        /// </summary>
        /// <returns></returns>
        public float WallFaceArea()
        {
            var area = 0f;
            return area;
        }

        public override object Clone()
        {
            // Starts from the default constructor, so each copied field overwrites a default.
            var clone = new Cylinder();
            var tempId = string.Copy(Id);
            clone.Id = tempId;
            clone.Type = Type;
            clone.Center = Center;
            clone.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                clone.AlignId = string.Copy(AlignId);
            }
            clone.Axis = Axis;
            return clone;
        }
    }
}
