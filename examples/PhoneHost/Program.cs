// 手机的那一部分：创建 App，引发 PhoneApplicationService 的 Launching，把根框架导航到
// WMAppManifest.xml 指定的起始页；然后打印应用所持有的内容，退出时引发 Closing。
// 请求经 http_proxy 到达 stubs/ForumServer。
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Shell;
using VelvoLio;
using VelvoLio.Utility;

class Program
{
    static void Main()
    {
        var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
        string startPage = "/" + manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;

        var app = new App();
        PhoneApplicationService.Current.RaiseLaunching();
        app.RootFrame.Navigate(new Uri(startPage, UriKind.Relative));

        // 等待同步的结果（有时限）
        var clock = Stopwatch.StartNew();
        while (string.IsNullOrEmpty(StorageSettings.UserCache.Value.ClientID) && clock.Elapsed < TimeSpan.FromSeconds(15))
            System.Threading.Thread.Sleep(100);

        var user = StorageSettings.UserCache.Value;
        Console.WriteLine("client id: " + user.ClientID);
        Console.WriteLine("stored user: " + (string.IsNullOrEmpty(user.BDUSS) ? "(none)" : user.UserName + " (" + user.UID + ")"));
        Console.WriteLine("portrait host: " + StorageSettings.HeadImgUrl.Value);
        Console.WriteLine("page: " + app.RootFrame.CurrentSource);
        Console.WriteLine("messages: " + string.Join(" | ", MessageBox.Shown.Concat(ToastPrompt.Shown)));

        PhoneApplicationService.Current.RaiseClosing();
    }
}
