/*
 * A floor opening that rests on the floor, with its centre y at half its height. It implements
 * IArea, but both of its areas are always 0. The four-argument constructor lets a caller pick
 * another ComponentEnum. Clone starts from a default GroundHole and then copies Type along with
 * the other fields.
 */
using UnityEngine;
using UnityEngine.Rendering;
using QuateDor.ZHouse.Models.Interface;

namespace QuateDor.ZHouse.Models
{
    public class GroundHole : BoundComponent, IArea
    {
        public GroundHole() : this(string.Empty, new Vector3(-100, 0, -100), Config.GroundHoleSize)
        {
        }

        public GroundHole(string id, Vector3 center, Vector3 size) : this(id, center, size, ComponentEnum.GroundHole)
        {
            
        }

        public GroundHole(string id, Vector3 center, Vector3 size, ComponentEnum type) : base(id, center, size, type)
        {
        }
        public override void CenterOffset()
        {
            Center.y = Size.y * 0.5f;
        }
        
        
        /// <summary>
        /// Always 0: a hole adds no door or window area and no wall-face area.
        /// </summary>
        public float DoorAndWindowArea()
        {
            return 0f;
        }

        public float WallFaceArea()
        {
            var area = 0f;
            return area;
        }

        

        public override object Clone()
        {
            var spGround = new GroundHole();
            var tmp = string.Copy(Id);
            spGround.Id = tmp;
            spGround.Type = Type;
            spGround.Center = Center;
            spGround.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spGround.AlignId = string.Copy(AlignId);
            spGround.Axis = Axis;
            return spGround;
        }
    }
}
