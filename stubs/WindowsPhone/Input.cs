// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Input, .Markup.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        public Point GetPosition(UIElement relativeTo) { throw null; }
    }
    public sealed class MouseButtonEventArgs : MouseEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get { throw null; } }
    }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public enum Key
    {
        None = 0,   // not referenced by the code (kept for faithful behaviour)
        Enter = 3,
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        public static object Load(string xaml) { throw null; }
    }
}

