using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.MobileSDK;

namespace QuateDor.ZHouse.Utils
{
    public class LogUtils
    {
        public LogUtils() { }

        public static void Log(string content)
        {
        }
    }
}
