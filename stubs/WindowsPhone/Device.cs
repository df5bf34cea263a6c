// 手机运行环境的替身（stand-in）：设备信息与网络状态（Microsoft.Phone.Info、
// Microsoft.Phone.Net.NetworkInformation、Microsoft.Devices）。
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        /// <summary>"DeviceUniqueId"：20 字节，本机每次相同（由机器名算出）</summary>
        public static object GetValue(string propertyName)
        {
            if (propertyName == "DeviceUniqueId")
                return SHA1.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName));
            return null;
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsNetworkAvailable
        {
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}

namespace Microsoft.Devices
{
    public enum DeviceType { Device, Emulator }

    public static class Environment
    {
        /// <summary>
        /// Always Device here, unlike the phone, which reports Emulator when the app runs in the
        /// emulator.
        /// </summary>
        public static DeviceType DeviceType { get { return DeviceType.Device; } }
    }
}
