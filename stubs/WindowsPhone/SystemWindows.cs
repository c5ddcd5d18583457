// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows
{
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Resources;

    public class DependencyObject
    {
        public object GetValue(DependencyProperty dp) { throw null; }
        public void SetValue(DependencyProperty dp, object value) { }
    }

    public sealed class DependencyProperty
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) { throw null; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs : EventArgs { }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public sealed class ExceptionRoutedEventArgs : RoutedEventArgs { }

    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1,
    }
    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,   // not referenced by the code (kept for faithful behaviour)
        Right = 2,
        Stretch = 3,
    }
    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,   // not referenced by the code (kept for faithful behaviour)
        Bottom = 2,   // not referenced by the code (kept for faithful behaviour)
        Stretch = 3,   // not referenced by the code (kept for faithful behaviour)
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) { }
        public double Left { get; set; }
        public double Top { get; set; }   // not referenced by the code (kept for faithful behaviour)
        public double Right { get; set; }
        public double Bottom { get; set; }   // not referenced by the code (kept for faithful behaviour)
    }

    public struct CornerRadius { }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }   // not referenced by the code (kept for faithful behaviour)
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { }
        public double X { get; set; }   // not referenced by the code (kept for faithful behaviour)
        public double Y { get; set; }   // not referenced by the code (kept for faithful behaviour)
        public double Width { get; set; }
        public double Height { get; set; }   // not referenced by the code (kept for faithful behaviour)
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public void UpdateLayout() { }
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event MouseEventHandler MouseMove;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double ActualWidth { get { throw null; } }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public object DataContext { get; set; }
        public ResourceDictionary Resources { get; set; }
        public event RoutedEventHandler Loaded;
        public event EventHandler LayoutUpdated;
        public object FindName(string name) { throw null; }
        public BindingExpressionBase SetBinding(DependencyProperty dp, Binding binding) { throw null; }
    }

    public class ResourceDictionary : DependencyObject
    {
        public object this[object key] { get { throw null; } set { } }
        public void Remove(string key) { }
    }

    public partial class Application
    {
        public static void LoadComponent(object component, Uri resourceLocator) { }
        public static StreamResourceInfo GetResourceStream(Uri uriResource) { throw null; }
    }

    public abstract class FrameworkTemplate : DependencyObject { }

    public class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent() { throw null; }
    }

}

// ============================================================================================
// System.Windows.Controls
// ============================================================================================
