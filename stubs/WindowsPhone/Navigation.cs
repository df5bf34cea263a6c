// 手机运行环境的替身（stand-in）：页面导航。这里不建页面，框架只记下页面的 URI，如同手机的日志（journal）。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh, Reset }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public class JournalEntry
    {
        public JournalEntry(Uri source)
        {
            Source = source;
        }

        public Uri Source { get; private set; }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame
    {
        // 后退栈，最近的一项在前
        private readonly LinkedList<JournalEntry> backStack = new LinkedList<JournalEntry>();

        public Uri CurrentSource { get; private set; }

        public IEnumerable<JournalEntry> BackStack { get { return backStack.ToList(); } }

        public bool CanGoBack { get { return backStack.Count > 0; } }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Uri source)
        {
            if (source.IsAbsoluteUri || !source.OriginalString.StartsWith("/"))
            {
                var args = new NavigationFailedEventArgs(source, new ArgumentException("页面地址须以 / 开头的相对地址"));
                if (NavigationFailed != null)
                    NavigationFailed(this, args);
                if (!args.Handled)
                    throw args.Exception;
                return false;
            }
            lock (backStack)
            {
                if (CurrentSource != null)
                    backStack.AddFirst(new JournalEntry(CurrentSource));
                CurrentSource = source;
            }
            // Navigated is raised here before Navigate returns, while on the phone navigation
            // completes asynchronously and Navigated follows later; no page is created.
            OnNavigated(NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            lock (backStack)
            {
                if (backStack.Count == 0)
                    throw new InvalidOperationException("没有可以后退的页面");
                CurrentSource = backStack.First.Value.Source;
                backStack.RemoveFirst();
            }
            OnNavigated(NavigationMode.Back);
        }

        public JournalEntry RemoveBackEntry()
        {
            lock (backStack)
            {
                if (backStack.Count == 0)
                    return null;
                JournalEntry entry = backStack.First.Value;
                backStack.RemoveFirst();
                return entry;
            }
        }

        private void OnNavigated(NavigationMode mode)
        {
            Console.WriteLine("[Frame] " + CurrentSource);
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs(CurrentSource, mode));
        }
    }
}
