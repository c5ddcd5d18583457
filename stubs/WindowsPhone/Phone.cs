// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): Microsoft.Phone.*.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace Microsoft.Phone.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Controls;
    using Microsoft.Phone.Shell;

    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PhoneApplicationFrame() { }
        public event EventHandler<ObscuredEventArgs> Obscured;
    }

    public sealed class ObscuredEventArgs : EventArgs
    {
        public bool IsLocked { get { throw null; } }
    }
}

namespace Microsoft.Phone.Shell
{
    using System;
    using System.Collections;

    public sealed class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get { throw null; } }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
    }

    public enum IdleDetectionMode
    {
        Enabled = 0,   // not referenced by the code (kept for faithful behaviour)
        Disabled = 1,
    }

    public sealed class LaunchingEventArgs : EventArgs { }
    public sealed class ActivatedEventArgs : EventArgs { }
    public sealed class DeactivatedEventArgs : EventArgs { }
    public sealed class ClosingEventArgs : EventArgs { }
}

namespace Microsoft.Phone.Tasks
{
    using System;

    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { }
    }

    public sealed class WebBrowserTask
    {
        public string URL { get; set; }
        public void Show() { }
    }

    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string ContentIdentifier { get; set; }
        public void Show() { }
    }

    public enum MarketplaceContentType
    {
        Applications = 1,
        Music = 2,   // not referenced by the code (kept for faithful behaviour)
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { }
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;
        public virtual void Show() { }
    }

    public sealed class EmailAddressChooserTask : ChooserBase<EmailResult> { }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; set; }
    }

    public class EmailResult : TaskEventArgs { }

    public enum TaskResult
    {
        None = 0,   // not referenced by the code (kept for faithful behaviour)
        OK = 1,   // not referenced by the code (kept for faithful behaviour)
        Cancel = 2,   // not referenced by the code (kept for faithful behaviour)
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName) { throw null; }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        public bool IsTrial() { throw null; }
    }
}

