using System.Text;

namespace VelvoLio
{
    static class ExtenionString
    {
        public static byte[] ToByteArrayByUTF8Format(this string str)
        {
            byte[] result = null;
            result = Encoding.UTF8.GetBytes(str);
            return result;
        }

        public static string ToStringByUTF8Format(this byte[] data)
        {
            return Encoding.UTF8.GetString(data, 0, data.Length);
        }
    }
}
