// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Media, .Imaging, .Shapes.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows
{
    /// <summary>A row height or column width ("Auto", "*", "2*", pixels); kept, never laid out.</summary>
    public struct GridLength
    {
        internal double Value;
        internal string Unit;
    }
}

namespace System.Windows.Media
{
    using System.Collections.Generic;
    using System.Linq;

    public abstract class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public abstract class GradientBrush : Brush
    {
        public List<GradientStop> GradientStops { get; } = new List<GradientStop>();
    }

    public sealed class LinearGradientBrush : GradientBrush { }

    public sealed class GradientStop : DependencyObject
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
        public override string ToString() { return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2"); }
    }

    public sealed class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
    }

    public abstract class ImageSource : DependencyObject { }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            var e = reference as UIElement;
            return e == null ? null : e.Parent;
        }

        /// <summary>The visual children: Children, Child, Content, realised item containers, Pivot/Panorama items.</summary>
        internal static IEnumerable<DependencyObject> GetChildren(DependencyObject d)
        {
            var e = d as UIElement;
            return e == null ? Enumerable.Empty<DependencyObject>() : e.VisualChildren.Cast<DependencyObject>();
        }
    }

    public abstract class Geometry : DependencyObject
    {
        public Rect Bounds { get; internal set; }
    }

    internal sealed class RectGeometry : Geometry { internal RectGeometry(Rect bounds) { Bounds = bounds; } }

    public abstract class Transform : DependencyObject { }
}

namespace System.Windows.Media.Imaging
{
    using System.IO;

    public abstract class BitmapSource : ImageSource { }

    public sealed class BitmapImage : BitmapSource
    {
        /// <summary>
        /// Only the Uri is stored here; nothing is fetched or decoded and no image events exist,
        /// unlike Silverlight, where the BitmapImage loads its source and reports ImageOpened or
        /// ImageFailed.
        /// </summary>
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    /// <summary>Renders nothing: the element is only kept.</summary>
    public sealed class WriteableBitmap : BitmapSource
    {
        internal readonly UIElement Element;
        /// <summary>
        /// The transform argument is dropped and no pixels are made, whereas Silverlight renders
        /// the element, with that transform, into the bitmap.
        /// </summary>
        public WriteableBitmap(UIElement element, Transform transform) { Element = element; }
    }

    public static class Extensions
    {
        /// <summary>Writes a valid baseline JPEG of the target size, all mid grey (nothing is rendered), and leaves the stream at its end.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var b = new MemoryStream();
            Action<byte[]> put = x => b.Write(x, 0, x.Length);
            put(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            b.Write(new byte[] { 0xFF, 0xDB, 0, 67, 0 }, 0, 5);
            for (int i = 0; i < 64; i++) b.WriteByte(1);
            put(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(targetHeight >> 8), (byte)targetHeight, (byte)(targetWidth >> 8), (byte)targetWidth, 1, 1, 0x11, 0 });
            foreach (byte table in new byte[] { 0x00, 0x10 })   // DC and AC tables with one 1-bit code: DC difference 0, end of block
            {
                put(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 });
                b.Write(new byte[15], 0, 15);
                b.WriteByte(0);
            }
            put(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            long bits = 2L * ((targetWidth + 7) / 8) * ((targetHeight + 7) / 8);   // each 8x8 block: "0" (DC) "0" (EOB)
            b.Write(new byte[bits / 8], 0, (int)(bits / 8));
            if (bits % 8 != 0) b.WriteByte((byte)(0xFF >> (int)(bits % 8)));   // pad with 1 bits
            put(new byte[] { 0xFF, 0xD9 });
            b.Position = 0;
            b.CopyTo(targetStream);
        }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        /// <summary>
        /// Defaults to 0 here, while a Silverlight shape's StrokeThickness defaults to 1, so a
        /// shape with a Stroke and no thickness set reads back differently.
        /// </summary>
        public double StrokeThickness { get; set; }
    }
    public sealed class Rectangle : Shape { }
    public sealed class Ellipse : Shape { }
    /// <summary>
    /// A plain string here, kept as written; Silverlight's Path.Data is a Geometry, into which XAML
    /// path markup is parsed.
    /// </summary>
    public sealed class Path : Shape { public string Data { get; set; } }
}
