/*
 * Builds short lowercase ids from a fresh Guid; NewId asks for four characters, each picked from a
 * 36-character table of digits and capital letters.
 */
using System;
namespace QuateDor.ZHouse.Utils
{
    public static class IDUtils
    {
        private static readonly string CharStr;
        private static readonly int CharLength;

        static IDUtils()
        {
            CharStr = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            CharLength = CharStr.Length;
        }
        public static string NewId()
        {
            return GenerateUniqueText(4);
        }

        public static string GenerateUniqueText(int num)
        {
            string str = string.Empty;
            char[] uniqueText = new char[num];
            byte[] guid = Guid.NewGuid().ToByteArray();
            for (int i = 0; i < num; i++)
            {

                // Adds Guid bytes i and num+i out of 16, so num must be at most 8; e.g. 200 + 100
                // = 300 and 300 % 36 = 12 selects C, later lowercased.
                uniqueText[i] = CharStr[(guid[i] + guid[num + i]) % CharLength];
            }
            foreach (var item in uniqueText)
            {
                str += item;
            }
            return str.ToLower();
        }
    }
}
