// 手机控件库的替身（stand-in）：Coding4Fun 的 ToastPrompt 与 Telerik 的 InteractionEffectManager，
// 只含本应用编译文件调用到的成员。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Coding4Fun.Phone.Controls
{
    /// <summary>
    /// 提示条：把标题与消息打印到标准输出，并留下供宿主读取
    /// </summary>
    public class ToastPrompt
    {
        private static readonly List<string> shown = new List<string>();

        /// <summary>已显示过的提示消息（宿主与测试读取）</summary>
        public static List<string> Shown
        {
            get { lock (shown) return shown.ToList(); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public double FontSize { get; set; }

        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        /// <summary>
        /// The real ToastPrompt shows an on-screen popup; this stub only records Message and prints
        /// it, ignoring brushes and font size.
        /// </summary>
        public void Show()
        {
            lock (shown) shown.Add(Message);
            Console.WriteLine("[Toast] " + (string.IsNullOrEmpty(Title) ? "" : Title + ": ") + Message);
        }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadDataBoundListBoxItem { }

    public static class InteractionEffectManager
    {
        private static readonly List<Type> allowedTypes = new List<Type>();

        public static List<Type> AllowedTypes { get { return allowedTypes; } }
    }
}
