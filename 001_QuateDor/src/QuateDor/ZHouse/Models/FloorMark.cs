/*
 * A floor mark that rests on the floor, with its centre y at half its height. Clone builds a
 * default mark from Config.FloorMarkSize and copies id, type, centre, size, axis and any non-empty
 * AlignId.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models.Interface;

namespace QuateDor.ZHouse.Models
{
    public class FloorMark:BoundComponent
    {
        public FloorMark() : this(string.Empty, new Vector3(-100, 0, -100), Config.FloorMarkSize)
        {
        }

        public FloorMark(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.FloorMark)
        {
            
        }
        public override void CenterOffset()
        {
            Center.y = Size.y * 0.5f;
        }

        public override object Clone()
        {
            var spFloorMark = new FloorMark();
            var tmp = string.Copy(Id);
            spFloorMark.Id = tmp;
            spFloorMark.Type = Type;
            spFloorMark.Center = Center;
            spFloorMark.Size = Size;
            if (!string.IsNullOrEmpty(AlignId)) spFloorMark.AlignId = string.Copy(AlignId);
            spFloorMark.Axis = Axis;
            return spFloorMark;
        }
    }
}
