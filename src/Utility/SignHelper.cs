/*
 * Builds signed form bodies for requests by joining key=value parameters with & and appending a
 * sign field. The sign is computed from the raw pairs sorted by key, concatenated without
 * separators, followed by the key, then MD5-hashed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace VelvoLio.Utility
{
    /// <summary>
    /// 请求参数签名
    /// </summary>
    public class SignHelper
    {
        /// <summary>
        /// 签名密钥的占位值：文件中没有服务所需的密钥
        /// </summary>
        static string KEY = "YOUR_SIGN_KEY";

        /// <summary>
        /// 生成带签名的表单：每个值按 UTF-8 表单编码后以 &amp; 连接，末尾加 sign
        /// </summary>
        /// <param name="pairs">"key=value" 形式的原始参数</param>
        public static string GetParaWithSign(List<string> pairs)
        {
            var body = pairs.Select(pair =>
            {
                // A pair without '=' gives index -1, so the whole string is encoded as the value,
                // with an empty key prefix.
                int index = pair.IndexOf('=');
                return pair.Substring(0, index + 1) + HttpUtility.UrlEncode(pair.Substring(index + 1));
            });
            return string.Join("&", body) + "&sign=" + GetSign(pairs);
        }

        /// <summary>
        /// 生成带签名的表单：para 已编码，原样作为表单；签名按 orderarray 中的原始值计算
        /// </summary>
        public static string GetParaWithSign(List<string> para, List<string> orderarray)
        {
            // The signature covers orderarray, so it must hold the same pairs as para, unencoded.
            return string.Join("&", para) + "&sign=" + GetSign(orderarray);
        }

        /// <summary>
        /// 按键排序后原样连接，再接上密钥，取 UTF-8 的 MD5，大写十六进制
        /// </summary>
        private static string GetSign(List<string> pairs)
        {
            // The ordinal sort ignores culture, so B=2 and a=1 join as "B=2a=1" because 'B' sorts
            // before 'a'.
            string joined = string.Concat(pairs.OrderBy(pair => pair.Substring(0, pair.IndexOf('=')), StringComparer.Ordinal)) + KEY;
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(joined)));
        }
    }
}
