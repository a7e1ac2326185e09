/*
 * Models a sliding window as a FloatBoundComponent that starts 0.9 above the floor with a
 * TableBorad of 0.1; Clone copies every field, including both heights.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class SlidingWindow : FloatBoundComponent
    {
        // 订做窗的窗户边界和窑窗台离地面的距离
        public float TableBorad;

        public SlidingWindow() : this(string.Empty, new Vector3(-100, 0, -100), Config.SlidingWindowSize)
        {

        }

        public SlidingWindow(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.SlidingWindow)
        {
            Distance2Floor = 0.9f;
            TableBorad = 0.1f;
        }

        public override object Clone()
        {
            // The default constructor sets 0.9 and 0.1 here, and the lines below overwrite them
            // with this window's current values.
            SlidingWindow window = new SlidingWindow();

            string id = string.Copy(Id);
            window.Id = id;
            window.Type = Type;
            window.Center = Center;
            window.Size = Size;
            // AlignId is copied only when set; otherwise the clone keeps what the default
            // constructor left.
            if(!string.IsNullOrEmpty(AlignId))
            {
                window.AlignId = string.Copy(AlignId);
            }
            window.Axis = Axis;
            window.TableBorad = TableBorad;
            window.Distance2Floor = Distance2Floor;
            return window;
        }
    }
}
