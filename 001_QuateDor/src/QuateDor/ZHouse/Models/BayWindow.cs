/*
 * Bay window as a floating bounding-box component that starts with Distance2Floor 0.6 and
 * Config.BayWindowSize at (-100, 0, -100); Clone copies it.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 飘窗
    /// </summary>
    public class BayWindow : FloatBoundComponent
    {
        public BayWindow()
            : this(string.Empty, new Vector3(-100f, 0, -100f), Config.BayWindowSize)
        {
        }

        public BayWindow(string id, Vector3 center,
                     Vector3 size)
            : base(id, center, size, ComponentEnum.BayWindow)
        {
            Distance2Floor = 0.6f;
        }

        public override object Clone(){
            // Besides the members every component clone copies, this one also carries
            // SizezOfWallDepend and Distance2Floor.
            BayWindow bayWindow = new BayWindow();
            string id = string.Copy(Id);
            bayWindow.Id = id;
            bayWindow.Type = Type;
            bayWindow.SizezOfWallDepend = SizezOfWallDepend;
            bayWindow.Center = Center;
            bayWindow.Size = Size;
            if(!string.IsNullOrEmpty(AlignId))
            {
                bayWindow.AlignId = string.Copy(AlignId);
            }
            bayWindow.Axis = Axis;
            bayWindow.Distance2Floor = Distance2Floor;
            return bayWindow;
        }

    }
}
