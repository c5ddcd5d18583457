// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Navigation, .Resources, .Threading.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Navigation
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.ExceptionServices;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Xml.Linq;

    /// <summary>The frame's navigation: one per frame, with its journal of (URI, page) for going back.
    /// Navigations run on a later turn of the UI loop, as on the phone.</summary>
    public sealed class NavigationService
    {
        readonly Frame _frame;
        readonly Stack<KeyValuePair<Uri, Page>> _journal = new Stack<KeyValuePair<Uri, Page>>();

        internal NavigationService(Frame frame) { _frame = frame; }

        public Uri CurrentSource { get; private set; }
        public bool CanGoBack { get { return _journal.Count > 0; } }

        public bool Navigate(Uri source)
        {
            UiDispatcher.Post(() => Go(source, NavigationMode.New));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("No entries in back stack to navigate to.");
            UiDispatcher.Post(() => Go(null, NavigationMode.Back));
        }

        void Go(Uri uri, NavigationMode mode)
        {
            if (mode == NavigationMode.Back)
            {
                // If the journal has been emptied between the GoBack call and this later turn, the
                // back navigation is dropped without any event.
                if (_journal.Count == 0) return;
                uri = _journal.Peek().Key;
            }
            var navigating = new NavigatingCancelEventArgs(uri, mode);
            _frame.RaiseNavigating(navigating);
            if (navigating.Cancel) return;
            Page page;
            if (mode == NavigationMode.Back) page = _journal.Pop().Value;
            else
            {
                Type type = PageType(uri);
                if (type == null) { _frame.RaiseNavigationFailed(new NavigationFailedEventArgs(uri, null)); return; }
                try { page = (Page)Activator.CreateInstance(type); }
                catch (Reflection.TargetInvocationException e)
                {
                    _frame.RaiseNavigationFailed(new NavigationFailedEventArgs(uri, e.InnerException));
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    return;
                }
                page.NavigationContext = new NavigationContext(ParseQuery(uri));
            }
            var args = new NavigationEventArgs(uri, mode);
            var old = _frame.Content as Page;
            if (old != null)
            {
                old.NavigatedFrom(args);
                old.RaiseUnloaded();
                if (mode == NavigationMode.New) _journal.Push(new KeyValuePair<Uri, Page>(CurrentSource, old));
            }
            page.NavigationService = this;
            CurrentSource = uri;
            _frame.Content = page;
            page.NavigatedTo(args);
            _frame.RaiseNavigated(args);
            page.RaiseLoaded();
        }

        /// <summary>Deactivation: the page is navigated from (the app goes to the background).</summary>
        internal void Suspend()
        {
            var page = _frame.Content as Page;
            // The NavigationMode is New and the Uri is the page's own; on the phone, deactivation
            // reports an external URI, so code that reads it sees another value here.
            if (page != null) page.NavigatedFrom(new NavigationEventArgs(CurrentSource, NavigationMode.New));
        }

        /// <summary>Activation: the frame returns to its page (mode Back, as on the phone).</summary>
        internal void Resume()
        {
            var page = _frame.Content as Page;
            if (page == null) return;
            var args = new NavigationEventArgs(CurrentSource, NavigationMode.Back);
            _frame.RaiseNavigating(new NavigatingCancelEventArgs(CurrentSource, NavigationMode.Back));
            page.NavigatedTo(args);
            _frame.RaiseNavigated(args);
        }

        /// <summary>The page class of a URI: the app's embedded XAML resource of that path (without regard to case), by its x:Class.</summary>
        static Type PageType(Uri uri)
        {
            string path = uri.OriginalString;
            int q = path.IndexOf('?');
            if (q >= 0) path = path.Substring(0, q);
            int c = path.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            path = c >= 0 ? path.Substring(c + 11) : path.TrimStart('/');
            var assembly = Application.Current.GetType().Assembly;
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            if (name == null) return null;
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                var cls = (string)XDocument.Load(stream).Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
                var type = cls == null ? null : assembly.GetType(cls);
                return type != null && typeof(Page).IsAssignableFrom(type) ? type : null;
            }
        }

        static Dictionary<string, string> ParseQuery(Uri uri)
        {
            var result = new Dictionary<string, string>();
            string s = uri.OriginalString;
            int q = s.IndexOf('?');
            if (q < 0) return result;
            foreach (var pair in s.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                result[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return result;
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> query) { QueryString = query; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(Uri uri, NavigationMode mode) { Uri = uri; NavigationMode = mode; }
        /// <summary>
        /// Uri and NavigationMode are internal in this stub, so app code can't read them; on the
        /// phone both are public.
        /// </summary>
        internal Uri Uri { get; private set; }
        internal NavigationMode NavigationMode { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode) { Uri = uri; NavigationMode = mode; }
        /// <summary>
        /// Uri is internal here, so a Navigating handler can read only NavigationMode and Cancel,
        /// unlike the phone, where Uri is public too.
        /// </summary>
        internal Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public enum NavigationMode
    {
        New = 0,
        Back = 1,
        Forward = 2,   // not referenced by the code (kept for faithful behaviour)
        Refresh = 3,   // not referenced by the code (kept for faithful behaviour)
    }

    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        /// <summary>
        /// Uri and Exception are internal, and there is no Handled property, unlike Silverlight's
        /// NavigationFailedEventArgs, which exposes all three publicly.
        /// </summary>
        internal Uri Uri { get; private set; }
        internal Exception Exception { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace System.Windows.Resources
{
    using System.IO;

    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }   // not referenced by the code (kept for faithful behaviour)
    }
}


namespace System.Windows.Threading
{
    /// <summary>Ticks on the UI loop every Interval until Stop (Interval zero: every turn).</summary>
    public class DispatcherTimer
    {
        public DispatcherTimer() { }
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        /// <summary>
        /// Internal here, so app code can't read it; Silverlight's DispatcherTimer.IsEnabled is
        /// public.
        /// </summary>
        internal bool IsEnabled { get; private set; }
        internal TimeSpan Due;

        public void Start()
        {
            Due = UiDispatcher.Now + Interval;
            if (!IsEnabled) { IsEnabled = true; UiDispatcher.Timers.Add(this); }
        }

        public void Stop()
        {
            IsEnabled = false;
            UiDispatcher.Timers.Remove(this);
        }

        internal void RaiseTick() { var h = Tick; if (h != null) h(this, EventArgs.Empty); }
    }
}

// ============================================================================================
// Microsoft.Phone.*
// ============================================================================================

namespace System.Windows.Controls
{
    using System.Windows.Navigation;

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
    }

    /// <summary>A ContentControl whose Content is the current page.</summary>
    public class Frame : ContentControl
    {
        public Frame() { NavigationService = new NavigationService(this); }
        internal NavigationService NavigationService { get; private set; }
        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;

        internal void RaiseNavigating(NavigatingCancelEventArgs e) { var h = Navigating; if (h != null) h(this, e); }
        internal void RaiseNavigated(NavigationEventArgs e) { var h = Navigated; if (h != null) h(this, e); }
        internal void RaiseNavigationFailed(NavigationFailedEventArgs e)
        {
            // Writes a line to the host output before any handler runs, which the phone does not
            // do.
            HostIO.Print("[NavigationFailed] " + e.Uri + (e.Exception == null ? ": no page" : ": " + e.Exception.Message));
            var h = NavigationFailed;
            if (h != null) h(this, e);
        }
    }
}
