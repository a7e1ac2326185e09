/*
 * Named point that marks a drawing position, with an optional alignment id.
 */
using UnityEngine;
namespace QuateDor.ZHouse.Models
{
    public class DrawPoint : HouseComponent
    {
        public string AlignId;
        public Vector3 Center;

        public DrawPoint() : this(Config3D.UnInitVector3)
        {

        }
        /// <summary>
        /// A point built from a position alone carries the id "----".
        /// </summary>
        public DrawPoint(Vector3 center) : this("----", center)
        {

        }



        public DrawPoint(string id, Vector3 center) : this(id, center, ComponentEnum.DrawPoint)
        {
        }
        public DrawPoint(string id, Vector3 center, ComponentEnum type) : base(id, type)
        {
            Center = center;
        }
        public override object Clone()
        {
            var clone = new DrawPoint();
            // An empty id is not copied, so the clone keeps the "----" from its default
            // constructor.
            if (!string.IsNullOrEmpty(Id))
            {
                clone.Id = string.Copy(Id);
            }
            clone.Type = Type;
            if (!string.IsNullOrEmpty(AlignId))
            {
                clone.AlignId = string.Copy(AlignId);
            }
            clone.Center = Center;
            return clone;
        }

        public void ResetInit()
        {
            // Returns the point to the shared initial drawing position held by HouseDrawingModel.
            Center = HouseDrawingModel.InitDrawPoint;
        }
    }
}
