// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Navigation, .Resources, .Threading.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Navigation
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public sealed class NavigationService
    {
        public bool Navigate(Uri source) { throw null; }
        public void GoBack() { }
        public Uri CurrentSource { get { throw null; } }
    }

    public sealed class NavigationContext
    {
        public IDictionary<string, string> QueryString { get { throw null; } }
    }

    public class NavigationEventArgs : EventArgs { }

    public sealed class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigationMode NavigationMode { get { throw null; } }
    }

    public enum NavigationMode
    {
        New = 0,
        Back = 1,   // not referenced by the code (kept for faithful behaviour)
        Forward = 2,   // not referenced by the code (kept for faithful behaviour)
        Refresh = 3,   // not referenced by the code (kept for faithful behaviour)
    }

    public sealed class NavigationFailedEventArgs : EventArgs { }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace System.Windows.Resources
{
    using System.IO;

    public class StreamResourceInfo
    {
        public Stream Stream { get { throw null; } }
    }
}


namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        public DispatcherTimer() { }
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        public void Start() { }
        public void Stop() { }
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
        public NavigationService NavigationService { get { throw null; } }
        public NavigationContext NavigationContext { get { throw null; } }
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class Frame : ContentControl
    {
        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
    }
}
