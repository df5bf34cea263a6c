// 手机运行环境的替身（stand-in）：手机的 System.Net.HttpUtility，交给 System.Net.WebUtility 完成。
namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url)
        {
            return WebUtility.UrlEncode(url);
        }

        public static string UrlDecode(string url)
        {
            return WebUtility.UrlDecode(url);
        }
    }
}
