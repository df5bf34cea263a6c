using System;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Info;
using VelvoLio.ViewModel;
using System.Windows.Media.Animation;

namespace VelvoLio.Utility
{
    /// <summary>
    /// 获取收集客户端机器信息的方法
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 获取客户端系统版本
        /// </summary>
        /// <returns>e.g. Microsoft Windows NT 6.1.7600.0</returns>
        public static string GetOsVersion()
        {
            return Environment.OSVersion.ToString();
        }

        /// <summary>
        /// 获取手机屏幕分辨率（宽 x 长 ）
        /// </summary>
        /// <returns>100x100</returns>
        public static string GetPhoneScreen()
        {
            // Fixed value whatever the real screen is, separated by a comma.
            return "480,800";
        }

        /// <summary>
        /// 获取设备唯一标识
        /// </summary>
        /// <returns></returns>
        public static string GetIMEI()
        {
            byte[] deviceId = DeviceExtendedProperties.GetValue("DeviceUniqueId") as byte[];

            string tempStr = "";
            string deviceIdString = "";
            // Each byte becomes exactly three digits, so the result is 3 characters per byte.
            foreach (byte id in deviceId)
            {
                tempStr = id.ToString();
                // Examples: 7 becomes "007", 42 becomes "042", 200 stays "200".
                if (tempStr.Length == 1)    //不足三位，补齐
                    tempStr = "00" + tempStr;
                else if (tempStr.Length == 2)
                    tempStr = "0" + tempStr;
                deviceIdString += tempStr;
            }
            return deviceIdString;
        }

        public static string GetFrom()
        {
            return "windows market store";
        }

        public static string GetMsgStatus()
        {
            return "1";
        }

        public static string GetClientID()
        {
            // Returns an empty string rather than null when no client id is stored.
            if (String.IsNullOrEmpty(StorageSettings.UserCache.Value.ClientID))
                return "";
            else
                return StorageSettings.UserCache.Value.ClientID;
        }

        /// <summary>
        /// 1:手机，2:wifi，3:3G方式上网
        /// </summary>
        /// <returns></returns>
        public static string GetNetType()
        {
            // Always "3", which the summary maps to 3G.
            return "3";
        }
    }
}
