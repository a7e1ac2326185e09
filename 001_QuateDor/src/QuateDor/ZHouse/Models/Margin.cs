/*
 * Stores a measured span between two points together with its direction. distance is the length
 * between from and to, computed at construction and recomputed by CalDistance after either end
 * changes; for example, (0,0,0) to (3,0,4) gives 5.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Margin
    {
        public Vector3 from;//起点
        public Vector3 to; //终点
        public float distance;
        public Vector3 direction; //方向

        public Margin(Vector3 from, Vector3 to, Vector3 direction)
        {
            this.from = from;
            this.to = to;
            this.direction = direction;
            distance = Vector3.Magnitude(from - to);
        }

        public void CalDistance()
        {
            distance = Vector3.Magnitude(from - to);
        }

        public void DebugMargin()
        {
        }
    }
}
