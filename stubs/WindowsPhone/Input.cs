// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Input, .Markup.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Input
{
    using System.Windows.Controls;

    public class MouseEventArgs : RoutedEventArgs
    {
        readonly Point _position;
        internal MouseEventArgs(Point position) { _position = position; }

        /// <summary>The position less the Canvas.Left/Top offsets of relativeTo and its ancestors (no layout).</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            double x = _position.X, y = _position.Y;
            for (var e = relativeTo; e != null; e = e.Parent) { x -= Canvas.GetLeft(e); y -= Canvas.GetTop(e); }
            return new Point(x, y);
        }
    }
    public sealed class MouseButtonEventArgs : MouseEventArgs { internal MouseButtonEventArgs(Point position) : base(position) { } }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; private set; }
    }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public enum Key
    {
        None = 0,
        Enter = 3,
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        /// <summary>Builds the objects of a XAML text (ads from the server).</summary>
        public static object Load(string xaml) { return XamlLoader.Load(xaml, null); }
    }
}
