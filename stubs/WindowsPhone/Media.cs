// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Media, .Animation, .Imaging, .Shapes.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Media
{
    public abstract class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { }
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }

    public sealed class Colors
    {
        public static Color White { get { throw null; } }
        public static Color Green { get { throw null; } }
        public static Color Blue { get { throw null; } }
        public static Color LightGray { get { throw null; } }
        public static Color DarkGray { get { throw null; } }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { }
    }

    public abstract class ImageSource : DependencyObject { }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) { throw null; }
    }

    public sealed class GradientStop : DependencyObject
    {
        public Color Color { get; set; }
    }

    public abstract class Geometry : DependencyObject
    {
        public Rect Bounds { get { throw null; } }
    }

    public abstract class Transform : DependencyObject { }
}

namespace System.Windows.Media.Imaging
{
    using System.IO;

    public abstract class BitmapSource : ImageSource { }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource) { }
        public Uri UriSource { get; set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(UIElement element, Transform transform) { }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality) { }
    }
}


namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
    public sealed class Rectangle : Shape { }
    public sealed class Ellipse : Shape { }
    public sealed class Path : Shape { }
}

