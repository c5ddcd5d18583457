// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): the application object, its lifetime and MessageBox.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    public partial class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        /// <summary>App.xaml's lifetime objects (the PhoneApplicationService).</summary>
        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        /// <summary>True when a handler marked the exception handled.</summary>
        internal bool RaiseUnhandledException(Exception e)
        {
            var h = UnhandledException;
            if (h == null) return false;
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = e };
            h(this, args);
            return args.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>What the phone shows goes to the host's output; answers come from the host's input.</summary>
    internal static class HostIO
    {
        internal static TextWriter Out = Console.Out;
        internal static Func<string> ReadAnswer;
        internal static void Print(string line) { Out.WriteLine(line); }
    }

    /// <summary>Prints caption and text; with OK and Cancel the host's next input line (ok/cancel) answers.</summary>
    public sealed class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { return Show(messageBoxText, null, MessageBoxButton.OK); }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            HostIO.Print("[MessageBox] " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText
                + (button == MessageBoxButton.OKCancel ? " [ok/cancel]" : ""));
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            string answer = HostIO.ReadAnswer == null ? null : HostIO.ReadAnswer();
            return answer != null && answer.Trim().Equals("ok", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
    }
    public enum MessageBoxResult
    {
        None = 0,   // not referenced by the code (kept for faithful behaviour)
        OK = 1,
        Cancel = 2,
        Yes = 6,   // not referenced by the code (kept for faithful behaviour)
        No = 7,   // not referenced by the code (kept for faithful behaviour)
    }
}
