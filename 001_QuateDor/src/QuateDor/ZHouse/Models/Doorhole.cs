/*
 * Door opening with Type Doorhole that otherwise behaves as DoorBase, including a Clone that
 * returns a DoorBase.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Doorhole : DoorBase
    {
        public Doorhole() : this(string.Empty, new Vector3(-100f, 0f, -100f), Config.DoorSize)
        {

        }

        public Doorhole(string id, Vector3 center, Vector3 size) : base(id, center, size,ComponentEnum.Doorhole)
        {
        }
    }
}
