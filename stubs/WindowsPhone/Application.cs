// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): the application object, its lifetime and MessageBox.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows
{
    public partial class Application
    {
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public sealed class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { throw null; }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) { throw null; }
    }

    public enum MessageBoxButton
    {
        OK = 0,   // not referenced by the code (kept for faithful behaviour)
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
