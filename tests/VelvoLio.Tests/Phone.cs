/*
 * Hosts the app for one test. It builds the forum server in process on a port the system picks,
 * and sends all of the app's web requests to it by making it the default proxy. It resets the
 * cached user and the view models left by the previous test, then starts App as a phone would. The
 * constructor returns only after the app's startup sync has filled ClientID. The proxy,
 * StorageSettings, ViewModelLocator, Messenger and the static message and toast lists are shared
 * by the whole process, which is why the assembly turns off parallel tests. Dispose stops the
 * server and drops this host's Messenger listeners.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using ForumServer;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Phone.Shell;
using VelvoLio;
using VelvoLio.Model;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelvoLio.Tests
{
    /// <summary>
    /// 测试的宿主：每个测试一个新的 stubs/ForumServer（进程内，空闲回环端口，经代理到达），
    /// 应用与手机上一样启动：new App()、Launching、根框架导航到清单的起始页
    /// </summary>
    public class Phone : IDisposable
    {
        private readonly WebApplication server;
        /// <summary>
        /// MessageBox.Shown and ToastPrompt.Shown collect entries from every test. The counts at
        /// construction let Messages and Toasts skip what earlier tests showed.
        /// </summary>
        private readonly int messages = MessageBox.Shown.Count;
        private readonly int toasts = ToastPrompt.Shown.Count;

        public Phone()
        {
            // Port 0 lets the system choose a free port; after StartAsync, server.Urls holds the
            // address actually bound.
            server = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            // With the server as proxy, requests the app makes to its usual host names, such as
            // the image address in PostingTests, reach this server.
            WebRequest.DefaultWebProxy = new WebProxy(server.Urls.First());
            // A new UserCacheModel drops the previous test's login. Its ClientID stays empty until
            // the startup sync fills it, which the last step waits for.
            StorageSettings.UserCache.Value = new UserCacheModel();
            // 上一个测试留下的视图模型（Clear* 只能在取过之后调用）
            var locator = new ViewModelLocator();
            if (locator.LogRegViewModel != null && locator.FavoLikeViewModel != null && locator.PersonalDataViewModel != null)
            {
                ViewModelLocator.ClearLogRegViewModel();
                ViewModelLocator.ClearFavoLikeViewModel();
                ViewModelLocator.ClearPersonalDataViewModel();
            }

            App = new App();
            // Raising Launching before the first navigation follows the order in which the phone
            // starts an app.
            PhoneApplicationService.Current.RaiseLaunching();
            var manifest = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            // The start page comes from the manifest's DefaultTask NavigationPage value, with "/"
            // put in front to make a relative URI.
            App.RootFrame.Navigate(new Uri("/" + manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value, UriKind.Relative));
            Until(() => !string.IsNullOrEmpty(StorageSettings.UserCache.Value.ClientID), "sync");
        }

        public App App { get; private set; }

        /// <summary>
        /// The server's in-memory data, from its service container; tests read users, threads,
        /// posts and captcha answers from it.
        /// </summary>
        public State State { get { return server.Services.GetRequiredService<State>(); } }

        public LogRegViewModel LogReg { get { return ViewModelLocator.Instance.LogRegViewModel; } }

        public FavoLikeViewModel Favo { get { return ViewModelLocator.Instance.FavoLikeViewModel; } }

        public PersonalDataViewModel Personal { get { return ViewModelLocator.Instance.PersonalDataViewModel; } }

        /// <summary>
        /// OriginalString keeps the query part, so tests compare full addresses such as
        /// "/View/ThemePage.xaml?title=windowsphone".
        /// </summary>
        public string Page { get { return App.RootFrame.CurrentSource.OriginalString; } }

        /// <summary>本测试中显示过的消息框文字</summary>
        public string[] Messages { get { return MessageBox.Shown.Skip(messages).ToArray(); } }

        /// <summary>本测试中显示过的提示条文字</summary>
        public string[] Toasts { get { return ToastPrompt.Shown.Skip(toasts).ToArray(); } }

        /// <summary>等待看得见的结果，有时限</summary>
        public static void Until(Func<bool> condition, string what)
        {
            // Polls every 20 ms on the test thread while the app works asynchronously, and fails
            // the test with what it waited for once 15 seconds pass.
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(15), "timed out waiting for " + what);
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>收到 Messenger 的某个消息后记下其值</summary>
        public Func<bool?> Listen(string token)
        {
            // The closure returns the latest value received, or null before any message. Since
            // this Phone is registered as the recipient, Dispose removes every listener it made.
            bool? value = null;
            Messenger.Default.Register<bool>(this, token, b => value = b);
            return () => value;
        }

        /// <summary>以帐号名登录，等待主页面</summary>
        public void LogIn(string name, string password)
        {
            LogReg.Login(name, password, "0", "");
            Until(() => Page == "/View/MainPage.xaml", "main page");
        }

        /// <summary>
        /// Remaining forced failures per address, keyed by scheme, host and path without the query,
        /// shared by all Phone instances.
        /// </summary>
        private static readonly Dictionary<string, int> failures = new Dictionary<string, int>();

        /// <summary>发往 url 的下 times 个请求连不上（如同断网），之后照常</summary>
        public static void Fail(string url, int times)
        {
            lock (failures) failures[url] = times;
            // RegisterPrefix sends every WebRequest.Create for this prefix through Failing. The
            // registration outlives the count, and once the count is spent requests go through
            // normally.
            WebRequest.RegisterPrefix(url, new Failing());
        }

        private class Failing : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                // The count is looked up by the request's address without its query, so a URL
                // passed to Fail only matches when it has no query itself.
                string url = uri.GetLeftPart(UriPartial.Path);
                lock (failures)
                {
                    int left;
                    if (failures.TryGetValue(url, out left) && left > 0)
                    {
                        failures[url] = left - 1;
                        // A failing request aims at port 1 on the loopback address with the proxy
                        // turned off, so it cannot reach the forum server and the connection
                        // fails.
                        var refused = WebRequest.CreateHttp("http://127.0.0.1:1/");
                        refused.Proxy = null;
                        return refused;
                    }
                }
                // CreateHttp does not look up registered prefixes, so this does not loop back into
                // Failing, and it still uses the default proxy.
                return WebRequest.CreateHttp(uri);
            }
        }

        public void Dispose()
        {
            // Unregister first, so listeners from this test cannot keep taking messages while the
            // server shuts down or in later tests.
            Messenger.Default.Unregister(this);
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
        }
    }
}
