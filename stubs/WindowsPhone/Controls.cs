// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Controls, .Primitives, .Data.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Controls
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Threading;

    public class Control : FrameworkElement
    {
        public Control() { IsEnabled = true; FontSize = 20; }
        /// <summary>
        /// Always reports success and moves no focus in this stub, unlike Silverlight, where Focus
        /// returns false when the control cannot take focus, for example when it is disabled or not
        /// in the visual tree.
        /// </summary>
        public bool Focus() { return true; }
        public bool IsEnabled { get; set; }
        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
    }

    public class UserControl : Control
    {
        UIElement _content;
        public UIElement Content { get { return _content; } set { Orphan(_content); _content = value; Adopt(value); } }
        internal override IEnumerable<UIElement> VisualChildren { get { return _content == null ? base.VisualChildren : new[] { _content }; } }
    }

    public class ContentControl : Control
    {
        object _content;
        /// <summary>An element as content is a child of this control.</summary>
        public object Content { get { return _content; } set { Orphan(_content as UIElement); _content = value; Adopt(value as UIElement); } }
        internal override IEnumerable<UIElement> VisualChildren { get { var e = _content as UIElement; return e == null ? base.VisualChildren : new[] { e }; } }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }
        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.Register("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.Register("RowSpan", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.Register("ColumnSpan", typeof(int), typeof(Grid), null);
        public static int GetRow(UIElement element) { return (int)element.GetValue(RowProperty); }
        public static void SetRow(UIElement element, int value) { element.SetValue(RowProperty, value); }
        public static int GetColumn(UIElement element) { return (int)element.GetValue(ColumnProperty); }
        public static void SetColumn(UIElement element, int value) { element.SetValue(ColumnProperty, value); }
        public static int GetRowSpan(UIElement element) { return (int)element.GetValue(RowSpanProperty); }
        public static void SetRowSpan(UIElement element, int value) { element.SetValue(RowSpanProperty, value); }
        public static int GetColumnSpan(UIElement element) { return (int)element.GetValue(ColumnSpanProperty); }
        public static void SetColumnSpan(UIElement element, int value) { element.SetValue(ColumnSpanProperty, value); }
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition { public GridLength Height { get; set; } }
    public class ColumnDefinition { public GridLength Width { get; set; } }

    public class StackPanel : Panel { }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.Register("Top", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.Register("ZIndex", typeof(int), typeof(Canvas), null);
        public static double GetLeft(UIElement element) { return (double)element.GetValue(LeftProperty); }
        public static void SetLeft(UIElement element, double length) { element.SetValue(LeftProperty, length); }
        public static double GetTop(UIElement element) { return (double)element.GetValue(TopProperty); }
        public static void SetTop(UIElement element, double length) { element.SetValue(TopProperty, length); }
        public static int GetZIndex(UIElement element) { return (int)element.GetValue(ZIndexProperty); }
        public static void SetZIndex(UIElement element, int value) { element.SetValue(ZIndexProperty, value); }
    }

    /// <summary>A panel's children: adding makes the panel their parent.</summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement _owner;
        internal UIElementCollection(UIElement owner) { _owner = owner; }
        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); _owner.Adopt(item); }
        protected override void SetItem(int index, UIElement item) { _owner.Orphan(this[index]); base.SetItem(index, item); _owner.Adopt(item); }
        protected override void RemoveItem(int index) { var e = this[index]; base.RemoveItem(index); _owner.Orphan(e); }
        protected override void ClearItems() { var all = this.ToList(); base.ClearItems(); foreach (var e in all) _owner.Orphan(e); }
    }

    public class Border : FrameworkElement
    {
        UIElement _child;
        public UIElement Child { get { return _child; } set { Orphan(_child); _child = value; Adopt(value); } }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
        internal override IEnumerable<UIElement> VisualChildren { get { return _child == null ? base.VisualChildren : new[] { _child }; } }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public TextBlock() { Text = ""; FontSize = 20; }
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class TextBox : Control
    {
        string _text = "";
        /// <summary>Setting a different text (from code too) raises TextChanged.</summary>
        public string Text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (value == _text) return;
                _text = value;
                var h = TextChanged; if (h != null) h(this, new TextChangedEventArgs());
            }
        }
        public int MaxLength { get; set; }
        public event TextChangedEventHandler TextChanged;
    }

    public sealed class PasswordBox : Control
    {
        public PasswordBox() { Password = ""; }
        public string Password { get; set; }
    }

    public class Button : ButtonBase { }
    public class HyperlinkButton : ButtonBase { public Uri NavigateUri { get; set; } }
    public class CheckBox : ToggleButton { }

    /// <summary>Items (or ItemsSource) realised at once into containers: an element item is its own container; a data item
    /// gets the ItemTemplate's content (or a ContentControl) with the item as DataContext.</summary>
    public class ItemsControl : Control
    {
        readonly List<UIElement> _containers = new List<UIElement>();
        IEnumerable _source;
        DataTemplate _template;
        bool _filling;
        internal int SelectedIdx = -1;
        internal object SelectedObject;

        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; private set; }
        public DataTemplate ItemTemplate { get { return _template; } set { _template = value; Realize(); } }

        public IEnumerable ItemsSource
        {
            get { return _source; }
            set
            {
                var old = _source as INotifyCollectionChanged;
                if (old != null) old.CollectionChanged -= SourceChanged;
                _source = value;
                var n = value as INotifyCollectionChanged;
                if (n != null) n.CollectionChanged += SourceChanged;
                SourceChanged(null, null);
            }
        }

        void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _filling = true;
            try { Items.Clear(); if (_source != null) foreach (var item in _source) Items.Add(item); }
            finally { _filling = false; }
            Realize();
        }

        internal void ItemsChanged() { if (!_filling) Realize(); }
        internal override IEnumerable<UIElement> VisualChildren { get { return _containers; } }
        internal virtual bool SelectsFirst { get { return false; } }

        internal virtual UIElement ContainerFor(object item)
        {
            var el = item as UIElement;
            if (el != null) return el;
            var root = _template == null ? null : _template.LoadContent() as FrameworkElement;
            if (root == null) return new ContentControl { DataContext = item, Content = item };
            root.DataContext = item;
            return root;
        }

        void Realize()
        {
            var old = _containers.ToList();
            _containers.Clear();
            foreach (var item in Items) _containers.Add(ContainerFor(item));
            foreach (var c in old) if (!_containers.Contains(c)) Orphan(c);
            foreach (var c in _containers) if (!old.Contains(c) || c.Parent != this) Adopt(c);
            int index = SelectedObject == null ? -1 : Items.IndexOf(SelectedObject);
            if (SelectedObject != null && index < 0) Select(-1);
            else SelectedIdx = index;
            if (SelectsFirst && SelectedIdx < 0 && Items.Count > 0) { SelectedIdx = 0; SelectedObject = Items[0]; }
        }

        /// <summary>Selects by index (-1: none), raising the selection change; an index out of range changes nothing.</summary>
        internal void Select(int index)
        {
            if (index < -1 || index >= Items.Count) return;
            object item = index < 0 ? null : Items[index];
            if (index == SelectedIdx && Equals(item, SelectedObject)) return;
            var removed = new List<object>();
            if (SelectedObject != null) removed.Add(SelectedObject);
            SelectedIdx = index;
            SelectedObject = item;
            OnSelectionChanged(new SelectionChangedEventArgs(removed, item == null ? new List<object>() : new List<object> { item }));
        }

        internal void SelectContainer(UIElement container) { int i = _containers.IndexOf(container); if (i >= 0) Select(i); }
        internal virtual void OnSelectionChanged(SelectionChangedEventArgs e) { }
    }

    public class ListBox : Selector
    {
        internal override UIElement ContainerFor(object item)
        {
            var li = item as ListBoxItem;
            if (li != null) return li;
            li = new ListBoxItem { DataContext = item };
            li.Content = ItemTemplate == null ? item : ItemTemplate.LoadContent();
            return li;
        }
    }

    public class ListBoxItem : ContentControl { }

    public sealed class ItemCollection : Collection<object>
    {
        readonly ItemsControl _owner;
        internal ItemCollection(ItemsControl owner) { _owner = owner; }
        /// <summary>
        /// Items can be changed here while ItemsSource is set, and the next source change replaces
        /// them. Silverlight instead throws InvalidOperationException when Items is modified while
        /// ItemsSource is in use.
        /// </summary>
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); _owner.ItemsChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); _owner.ItemsChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.ItemsChanged(); }
        protected override void ClearItems() { base.ClearItems(); _owner.ItemsChanged(); }
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public sealed class ScrollViewer : ContentControl { }

    /// <summary>Every source opens: ImageOpened is raised on a later turn of the UI loop.</summary>
    public sealed class Image : FrameworkElement
    {
        ImageSource _source;
        public ImageSource Source
        {
            get { return _source; }
            set
            {
                _source = value;
                if (value != null) UiDispatcher.Post(() => { var h = ImageOpened; if (h != null && _source == value) h(this, new RoutedEventArgs()); });
            }
        }
        public event EventHandler<RoutedEventArgs> ImageOpened;
        /// <summary>
        /// Never raised in this stub, unlike Silverlight, which raises ImageFailed when a source
        /// cannot be downloaded or decoded.
        /// </summary>
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Both lists are dropped in this stub, so these arguments carry no AddedItems or
        /// RemovedItems, unlike Silverlight, which exposes the two lists passed here.
        /// </summary>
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
        /// <summary>A click of an enabled button.</summary>
        internal void RaiseClick() { if (IsEnabled) OnClick(); }
        internal virtual void OnClick() { var h = Click; if (h != null) h(this, new RoutedEventArgs()); }
    }

    public class ToggleButton : ButtonBase
    {
        public ToggleButton() { IsChecked = false; }
        public bool? IsChecked { get; set; }
        internal override void OnClick() { IsChecked = IsChecked != true; base.OnClick(); }
    }

    public abstract class RangeBase : Control
    {
        public RangeBase() { Maximum = 1; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        /// <summary>
        /// Value is kept exactly as set in this stub, with no coercion into Minimum..Maximum,
        /// unlike Silverlight's RangeBase, which keeps Value within that range.
        /// </summary>
        public double Value { get; set; }
    }

    public abstract class Selector : ItemsControl
    {
        /// <summary>The selected data item (an item declared in XAML is its own ListBoxItem).</summary>
        public object SelectedItem
        {
            get { return SelectedObject; }
            set { int i = value == null ? -1 : Items.IndexOf(value); if (value == null || i >= 0) Select(i); }
        }
        public int SelectedIndex { get { return SelectedIdx; } set { Select(value); } }
        public event SelectionChangedEventHandler SelectionChanged;
        internal override void OnSelectionChanged(SelectionChangedEventArgs e) { var h = SelectionChanged; if (h != null) h(this, e); }
    }

    public static class LayoutInformation
    {
        /// <summary>No layout: the clip is the element's own Width x Height.</summary>
        public static Geometry GetLayoutClip(FrameworkElement element) { return new RectGeometry(new Rect(0, 0, element.ActualWidth, element.ActualHeight)); }
    }
}

namespace System.Windows.Data
{
    /// <summary>A binding to the DataContext (the empty path: the DataContext itself).</summary>
    public class Binding
    {
        internal string Path;
        public Binding() { }
        public Binding(string path) { Path = path; }
    }
    public abstract class BindingExpressionBase { }
}
