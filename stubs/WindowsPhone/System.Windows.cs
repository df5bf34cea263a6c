// 手机运行环境的替身（stand-in）：Silverlight for Windows Phone 的 System.Windows 部分，
// 只含本应用编译文件调用到的类型与成员，做最朴素的事。手机上由系统提供，这里不重建界面运行时。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    /// <summary>
    /// 消息框：把文字打印到标准输出（如同手机显示），并留下供宿主读取，总是回答 OK
    /// </summary>
    public static class MessageBox
    {
        private static readonly List<string> shown = new List<string>();

        /// <summary>已显示过的消息文字（宿主与测试读取）</summary>
        public static List<string> Shown
        {
            get { lock (shown) return shown.ToList(); }
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            lock (shown) shown.Add(messageBoxText);
            Console.WriteLine("[MessageBox] " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    public class Dispatcher
    {
        /// <summary>手机上排到界面线程执行；这里没有界面线程，直接执行</summary>
        public void BeginInvoke(Action a)
        {
            a();
        }
    }

    public class Deployment
    {
        private static readonly Deployment current = new Deployment();
        private readonly Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current { get { return current; } }

        public Dispatcher Dispatcher { get { return dispatcher; } }
    }

    /// <summary>
    /// 资源字典：按键取值，没有该键时为 null（与手机相同）
    /// </summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }

    public class Settings
    {
        /// <summary>
        /// Only stored in this stub; on the phone, true shows the frame-rate counters on screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        private readonly Settings settings = new Settings();

        public Settings Settings { get { return settings; } }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class Application
    {
        private readonly ResourceDictionary resources = new ResourceDictionary();
        private readonly SilverlightHost host = new SilverlightHost();
        private readonly List<object> lifetimeObjects = new List<object>();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get { return resources; } }

        public SilverlightHost Host { get { return host; } }

        public List<object> ApplicationLifetimeObjects { get { return lifetimeObjects; } }

        /// <summary>
        /// Only stored in this stub; on the phone, setting it puts that element on screen.
        /// </summary>
        public object RootVisual { get; set; }

        /// <summary>
        /// Nothing in this stub raises this event, while on the phone it fires for exceptions that
        /// app code does not catch.
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// 手机的标记步骤：读取嵌入的 App.xaml，按 x:Key 建立 Application.Resources 的每一项，
        /// 建立 ApplicationLifetimeObjects 的每个对象，并把名为事件的属性挂到 App 同名的方法上
        /// </summary>
        protected void InitializeComponent()
        {
            Assembly assembly = GetType().Assembly;
            XDocument doc;
            using (Stream stream = assembly.GetManifestResourceStream("App.xaml"))
            {
                doc = XDocument.Load(stream);
            }
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (XElement section in doc.Root.Elements())
            {
                string name = section.Name.LocalName;
                foreach (XElement element in section.Elements())
                {
                    object item = Create(element, assembly);
                    if (name == "Application.Resources")
                        resources[(string)element.Attribute(x + "Key")] = item;
                    else if (name == "Application.ApplicationLifetimeObjects")
                        lifetimeObjects.Add(item);
                }
            }
        }

        /// <summary>
        /// 由 xmlns 的 clr-namespace 找到类型并建立对象；事件属性挂到 App 的方法，其余属性按属性赋值
        /// </summary>
        private object Create(XElement element, Assembly assembly)
        {
            string ns = element.Name.NamespaceName;
            string clrNamespace = ns.Split(';')[0].Replace("clr-namespace:", "");
            string typeName = clrNamespace + "." + element.Name.LocalName;
            Type type = assembly.GetType(typeName) ?? typeof(Application).Assembly.GetType(typeName);
            object item = Activator.CreateInstance(type);
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None))
            {
                EventInfo eventInfo = type.GetEvent(attribute.Name.LocalName);
                if (eventInfo != null)
                {
                    MethodInfo handler = GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    eventInfo.AddEventHandler(item, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
                }
                else
                {
                    PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                    property.SetValue(item, Convert.ChangeType(attribute.Value, property.PropertyType));
                }
            }
            return item;
        }
    }
}

namespace System.Windows.Ink { }

namespace System.Windows.Media.Animation { }

namespace System.Windows.Controls
{
    public class StackPanel { }

    public class Image { }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource { }
}
