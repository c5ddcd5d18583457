// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Controls, .Primitives, .Data.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Controls
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Navigation;

    public class Control : FrameworkElement
    {
        public bool Focus() { throw null; }
        public bool IsEnabled { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
    }

    public class UserControl : Control { }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get { throw null; } }
        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty ColumnProperty = null;
    }

    public class StackPanel : Panel { }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = null;
        public static readonly DependencyProperty ZIndexProperty = null;
        public static double GetLeft(UIElement element) { throw null; }
        public static double GetTop(UIElement element) { throw null; }
    }

    public sealed class UIElementCollection
    {
        public void Add(UIElement value) { }
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; }
        public event TextChangedEventHandler TextChanged;
    }

    public sealed class PasswordBox : Control
    {
        public string Password { get; set; }
    }

    public class Button : ButtonBase { }
    public class HyperlinkButton : ButtonBase { }
    public class CheckBox : ToggleButton { }

    public class ItemsControl : Control
    {
        public ItemCollection Items { get { throw null; } }
    }

    public class ListBox : Selector { }

    public class ListBoxItem : ContentControl { }

    public sealed class ItemCollection : IEnumerable<object>
    {
        public void Add(object value) { }
        public bool Remove(object value) { throw null; }
        public void Clear() { }
        public IEnumerator<object> GetEnumerator() { throw null; }
        IEnumerator IEnumerable.GetEnumerator() { throw null; }
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public sealed class ScrollViewer : ContentControl { }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public event EventHandler<RoutedEventArgs> ImageOpened;
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems) { }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public sealed class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
}

namespace System.Windows.Controls.Primitives
{
    using System.Windows.Media;

    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked { get; set; }
    }

    public abstract class RangeBase : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Value { get; set; }
    }

    public abstract class Selector : ItemsControl
    {
        public object SelectedItem { get; set; }
        public int SelectedIndex { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;
    }

    public static class LayoutInformation
    {
        public static Geometry GetLayoutClip(FrameworkElement element) { throw null; }
    }
}

namespace System.Windows.Data
{
    public class Binding
    {
        public Binding() { }
    }
    public abstract class BindingExpressionBase { }
}

