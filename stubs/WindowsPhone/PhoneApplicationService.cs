// 手机运行环境的替身（stand-in）：Microsoft.Phone.Shell 的应用生命周期服务。
// 手机在启动、激活、停用、关闭时引发这些事件；这里由宿主调用 Raise* 引发。
using System;
using System.IO.IsolatedStorage;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved { get; private set; }
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        /// <summary>
        /// Only stored in this stub; on the phone, Disabled keeps the screen from locking after
        /// user inactivity.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        public void RaiseActivated(bool isApplicationInstancePreserved)
        {
            if (Activated != null)
                Activated(this, new ActivatedEventArgs(isApplicationInstancePreserved));
        }

        /// <summary>停用后，与手机一样保存应用设置</summary>
        public void RaiseDeactivated()
        {
            if (Deactivated != null)
                Deactivated(this, new DeactivatedEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        /// <summary>关闭后，与手机一样保存应用设置</summary>
        public void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
