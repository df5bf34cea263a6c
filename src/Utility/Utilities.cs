/*
 * Static helpers for a phone app: one shows a toast popup on the UI thread, one reports whether
 * any network is available, and one percent-encodes a string.
 */
using Coding4Fun.Phone.Controls;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Devices;

namespace VelvoLio.Utility
{
    public class Utilities
    {
        public static void ShowToastPrompt(string title, string message)
        {
            // Dispatching lets callers on background threads show the toast; the prompt is built
            // and shown later, so the method returns before it appears.
            Deployment.Current.Dispatcher.BeginInvoke(()=>
                {
                    var tts = new ToastPrompt 
                    { 
                        Title = title, 
                        Message = message, 
                        FontSize = 24, 
                        Background=new SolidColorBrush(Color.FromArgb(255,41,114,219)),
                        Foreground=new SolidColorBrush(Colors.White),
                        
                    };
                    tts.Show();
                });
            
        }

        public static bool CheckNetWorkIsAlivalibe()
        {
            // This returns false whenever the phone or the emulator has no network.
            if (!DeviceNetworkInformation.IsNetworkAvailable)
            {
                return false;
            }
            return true;
        }

        public static string UrlEncode(string str)
        {
            var sb = new StringBuilder();
            var byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for(int i=0;i<byStr.Length;i++)
            {
                // Every UTF-8 byte is escaped, letters included, as two lowercase hex digits: "a
                // é" gives %61%20%c3%a9, and empty input gives an empty string.
                sb.Append(@"%" + Convert.ToString(byStr[i], 16).PadLeft(2, '0'));
            }

            return sb.ToString();
        }

    }
}
