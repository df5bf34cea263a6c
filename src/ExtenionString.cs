/*
 * Extension methods that convert a string to UTF-8 bytes and back, over the whole byte array.
 */
using System.Text;

namespace VelvoLio
{
    static class ExtenionString
    {
        public static byte[] ToByteArrayByUTF8Format(this string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        public static string ToStringByUTF8Format(this byte[] data)
        {
            return Encoding.UTF8.GetString(data, 0, data.Length);
        }
    }
}
