using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;

namespace VelvoLio.Utility
{
    /// <summary>
    /// Every method is static and builds a new request for each call, so no state is shared between
    /// calls.
    /// </summary>
    class WebHelper
    {
        #region 2014/7/1 电台异步网络编程
        /// <summary>
        /// 采用webClient的方法进行下载，最简洁的网络下载方法
        /// </summary>
        /// <param name="uri">下载地址</param>
        /// <returns>解析后获得的数据</returns>
        public static async Task<string> GetDataByWebClient(string uri)
        {
            // Each call creates its own WebClient, so parallel downloads do not share a client.
            WebClient client = new WebClient();
            return await client.DownloadStringTaskAsync(new Uri(uri));
        }

        /// <summary>
        /// 异步httpWeb连接。连接不稳定，经常出现连接失败。如果下载为图片，一定要设置缓冲区，不然下载字节数超过缓冲区即下载完成。
        /// </summary>
        /// <param name="uri">uri</param>
        /// <returns></returns>
        public async static Task<byte[]> GetData(string uri)
        {
            byte[] data = null;
            HttpWebRequest request = System.Net.WebRequest.Create(uri) as HttpWebRequest;
            // WebRequest.Create gives back a non-HTTP request for other URI schemes, so the cast
            // fails and the method throws instead of going on.
            if (request == null)
            {
                throw new ArgumentException("创建连接失败，请检查网络连接或URL");
            }
            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            using (var stream = Buffer(response))
            {
                // The buffer is sized from the stream's reported Length, so the returned array has
                // exactly that many bytes.
                data = new byte[stream.Length];//设置缓冲区大小，网络异常时无法获取stream的长度。
                stream.Read(data, 0, data.Length);
            }
            return data;
        }

        /// <summary>
        /// 异步httpWeb连接。连接不稳定，经常出现连接失败。如果下载为图片，一定要设置缓冲区，不然下载字节数超过缓冲区即下载完成。
        /// </summary>
        /// <param name="uri">uri</param>
        /// <param name="data">需要post发送的数据</param>
        /// <returns></returns>
        public async static Task<byte[]> GetData(string uri, byte[] data)
        {
            byte[] address = null;
            HttpWebRequest request = System.Net.WebRequest.Create(uri) as HttpWebRequest;
            if (request == null)
            {
                throw new ArgumentException("创建连接失败，请检查网络连接或URL");
            }
            request.Method = "POST"; //请求方式
            request.Accept = "*/*";//接受
            request.ContentType = "application/x-www-form-urlencoded";//内容类型
            Stream requestStream = await request.GetRequestStreamAsync();//以异步方式获取要写入 Internet 资源的 System.IO.Stream。
            // The whole data array is sent as the form body, so data must not be null; an empty
            // array sends an empty body.
            requestStream.Write(data, 0, data.Length);//上传数据。要上传的数据先放在 request 的 rquestStream 中，当执行到 rquest.GetResponse() 的话会向服务器发出请求。
            // Closing the request stream finishes the POST body, so it has to happen before the
            // response is requested.
            requestStream.Close();
            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            //异步返回执行的结果数据
            if (response != null)
            {
                using (var stream = Buffer(response))
                {
                    address = new byte[stream.Length];//设置缓冲区大小，网络异常时无法获取stream的长度。
                    stream.Read(address, 0, address.Length);
                }
            }
            // The result stays null when the response is not an HttpWebResponse.
            return address;
        }

        /// <summary>
        /// 2014/7/1 电台获取下载流
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public async static Task<Stream> GetStream(string uri)
        {
            HttpWebRequest request = System.Net.WebRequest.Create(uri) as HttpWebRequest;
            if (request == null)
            {
                throw new ArgumentException("创建连接失败，请检查网络连接或URL");
            }
            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            // The buffered copy is returned open, so the caller owns it and must dispose it.
            return Buffer(response);
        }

        /// <summary>
        /// 2014/7/1 电台获取POST下载流
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public async static Task<Stream> GetStreamByPost(string uri, byte[] data)
        {
            Stream st = null;
            HttpWebRequest request = System.Net.WebRequest.Create(uri) as HttpWebRequest;
            if (request == null)
            {
                throw new ArgumentException("创建连接失败，请检查网络连接或URL");
            }
            request.Method = "POST"; //请求方式
            request.Accept = "*/*";//接受
            request.ContentType = "application/x-www-form-urlencoded";//内容类型
            Stream requestStream = await request.GetRequestStreamAsync();//获取请求流
            requestStream.Write(data, 0, data.Length);
            // The body has to be fully written and closed here, before GetResponseAsync sends the
            // request and waits for the reply.
            requestStream.Close();
            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            if (response != null)
            {
                st = Buffer(response);
                // The buffered copy is rewound to its start before it is handed back, so the
                // caller reads from the first byte.
                st.Position = 0;
            }
            return st;
        }
        #endregion

        /// <summary>
        /// 手机会缓冲响应，调用者读取 Length、设置 Position；这里把响应流复制到 MemoryStream，效果相同
        /// </summary>
        private static Stream Buffer(WebResponse response)
        {
            var buffer = new MemoryStream();
            using (var stream = response.GetResponseStream())
            {
                stream.CopyTo(buffer);
            }
            buffer.Position = 0;
            return buffer;
        }
    }
}
