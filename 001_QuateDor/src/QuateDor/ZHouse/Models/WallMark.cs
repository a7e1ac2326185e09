/*
 * Defines a bound component of type WallMark that defaults to Config.WallMarkSize at (-100,0,-100)
 * with Distance2Floor 1. Clone builds a fresh instance and copies id, type, center, size, axis,
 * floor distance and any non-empty AlignId.
 */
namespace QuateDor.ZHouse.Models
{
    public class WallMark : FloatBoundComponent
    {
        public WallMark() : this(string.Empty, new UnityEngine.Vector3(-100, 0, -100), Config.WallMarkSize) { }

        public WallMark(string id, UnityEngine.Vector3 center, UnityEngine.Vector3 size) : base(id, center, size, ComponentEnum.WallMark)
        {
            Distance2Floor = 1f;
        }

        public override object Clone()
        {
            WallMark result = new WallMark();
            string v = string.Copy(this.Id);
            result.Id = v;
            result.Type = Type;

            result.Center = this.Center;
            result.Size = this.Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                result.AlignId = string.Copy(AlignId);
            }

            result.Axis = Axis;
            // Copied after construction, so a clone keeps a changed floor distance instead of the
            // default 1.
            result.Distance2Floor = Distance2Floor;
            return result;
        }

    }
}
