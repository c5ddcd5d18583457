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
        internal void RaiseBackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PhoneApplicationFrame() { }
        public event EventHandler<ObscuredEventArgs> Obscured;
        internal void RaiseObscured(bool isLocked) { var h = Obscured; if (h != null) h(this, new ObscuredEventArgs(isLocked)); }
    }

    public sealed class ObscuredEventArgs : EventArgs
    {
        internal ObscuredEventArgs(bool isLocked) { IsLocked = isLocked; }
        public bool IsLocked { get; private set; }
    }
}

namespace Microsoft.Phone.Shell
{
    using System;

    /// <summary>Declared in App.xaml's ApplicationLifetimeObjects; the host raises its lifetime events.</summary>
    public sealed class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; internal set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() { var h = Launching; if (h != null) h(this, new LaunchingEventArgs()); }
        internal void RaiseActivated() { var h = Activated; if (h != null) h(this, new ActivatedEventArgs()); }
        internal void RaiseDeactivated() { var h = Deactivated; if (h != null) h(this, new DeactivatedEventArgs()); }
        internal void RaiseClosing() { var h = Closing; if (h != null) h(this, new ClosingEventArgs()); }
    }

    public enum IdleDetectionMode
    {
        Enabled = 0,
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
    using System.Windows;
    using System.Windows.Threading;

    // The tasks print what the phone would show.
    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { HostIO.Print("[EmailComposeTask] To=" + To + " Subject=" + Subject + " Body=" + Body); }
    }

    public sealed class WebBrowserTask
    {
        public string URL { get; set; }
        public void Show() { HostIO.Print("[WebBrowserTask] URL=" + URL); }
    }

    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string ContentIdentifier { get; set; }
        public void Show() { HostIO.Print("[MarketplaceDetailTask] ContentType=" + ContentType + " ContentIdentifier=" + ContentIdentifier); }
    }

    public enum MarketplaceContentType
    {
        Applications = 1,
        Music = 2,   // not referenced by the code (kept for faithful behaviour)
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { HostIO.Print("[MarketplaceReviewTask]"); }
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;
        public virtual void Show() { }
        internal void RaiseCompleted(TTaskEventArgs e) { var h = Completed; if (h != null) h(this, e); }
    }

    /// <summary>The phone has no contacts here: the chooser completes, cancelled, on a later turn.</summary>
    public sealed class EmailAddressChooserTask : ChooserBase<EmailResult>
    {
        public override void Show()
        {
            HostIO.Print("[EmailAddressChooserTask]");
            UiDispatcher.Post(() => RaiseCompleted(new EmailResult { TaskResult = TaskResult.Cancel }));
        }
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; set; }
    }

    public class EmailResult : TaskEventArgs { }

    public enum TaskResult
    {
        None = 0,   // not referenced by the code (kept for faithful behaviour)
        OK = 1,   // not referenced by the code (kept for faithful behaviour)
        Cancel = 2,
    }
}

namespace Microsoft.Phone.Info
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public static class DeviceExtendedProperties
    {
        /// <summary>"DeviceUniqueId": 20 bytes, the SHA-1 of the machine's name.</summary>
        public static object GetValue(string propertyName)
        {
            if (propertyName == "DeviceUniqueId") return SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
            return null;
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        // The store answers "trial" (unpaid); only tests set it to paid, by reflection.
        private static bool _is_trial = true;
        public bool IsTrial() { return _is_trial; }
    }
}
