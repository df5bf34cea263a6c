/*
 * Holds request parameters as ready-made key=value strings, plus a network error message.
 */
using VelvoLio.Utility;

//请求参数
namespace VelvoLio.Constans
{
    public class Parameters
    {
        public Parameters()
        { }

        public static string ClientType = "_client_type=3";
        public static string ClientVersion = "_client_version=wp1.0.0";
        /// <summary>
        /// Device values and the stored avatar URL are read once, at class initialization, so later
        /// changes to them are not picked up.
        /// </summary>
        public static string ClientID = "_client_id=" + DeviceInfo.GetClientID();
        public static string NetType = "net_type=" + DeviceInfo.GetNetType();
        public static string IMEI = "_phone_imei=" + DeviceInfo.GetIMEI();

        //头像地址
        public static string PhotoUrl = StorageSettings.HeadImgUrl.Value; 

        //网络错误提示
        public static string ErrorMsg = "网络异常，请检查网络";
    }
}
