/*
 * Models a wall socket as a FloatBoundComponent placed 0.3 above the floor by default; Clone
 * builds a new socket and copies its fields across, including Distance2Floor.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Socket : FloatBoundComponent
    {
        public Socket() : this(string.Empty, new Vector3(-100, 0, -100), Config.SocketSize)
        {

        }

        public Socket(string id, Vector3 center, Vector3 size) : base(id, center, size, ComponentEnum.Socket)
        {
            Distance2Floor = 0.3f;
        }

        public override object Clone()
        {
            Socket socket = new Socket();

            string id = string.Copy(Id);
            socket.Id = id;
            socket.Type = Type;
            socket.Center = Center;
            socket.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                socket.AlignId = string.Copy(AlignId);
            }
            socket.Axis = Axis;
            // Restores this socket's height, replacing the 0.3 set by the default constructor.
            socket.Distance2Floor = Distance2Floor;
            return socket;
        }
    }
}
