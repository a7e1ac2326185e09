/*
 * Offers a static Log method whose body does nothing with content.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;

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
