using System;
using System.Net;
using System.Windows;

namespace VelvoLio.Utility
{
    /// <summary>
    /// 全局导航：在界面线程上操作 App.RootFrame，异常不外抛
    /// </summary>
    public static class GlobalNavigationService
    {
        private static void Safely(Action<Microsoft.Phone.Controls.PhoneApplicationFrame> action)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    action(((App)Application.Current).RootFrame);
                }
                catch (Exception)
                {
                }
            });
        }

        public static void SafelyNavigateTo(string uri)
        {
            Safely(frame => frame.Navigate(new Uri(uri, UriKind.Relative)));
        }

        public static void SafelyBack()
        {
            Safely(frame => frame.GoBack());
        }

        /// <summary>
        /// 移除一条后退记录
        /// </summary>
        public static void SafelyRemoveBackEntry()
        {
            Safely(frame => frame.RemoveBackEntry());
        }

        public static void SafylyToMainPage()
        {
            SafelyNavigateTo("/View/MainPage.xaml");
        }

        public static void SafylyToLogRegPage()
        {
            SafelyNavigateTo("/View/LogRegPage.xaml");
        }

        public static void SafylyToModifyProfilePage()
        {
            SafelyNavigateTo("/View/ModifyProfilePage.xaml");
        }

        public static void SafylyToMyBarPagePage()
        {
            SafelyNavigateTo("/View/MyBarPage.xaml");
        }

        public static void SafylyToFansPage()
        {
            SafelyNavigateTo("/View/FansPage.xaml");
        }

        public static void SafylyToConcernPage()
        {
            SafelyNavigateTo("/View/ConcernPage.xaml");
        }

        public static void SafylyToPersonalDataPage(string name)
        {
            SafelyNavigateTo("/View/PersonalDataPage.xaml?Name=" + HttpUtility.UrlEncode(name));
        }
    }
}
