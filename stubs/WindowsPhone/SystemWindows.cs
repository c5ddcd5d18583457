// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.
// A plain replacement that lets the app run on a machine without the phone; see README.md.
// No rendering and no layout: elements keep the values set on them, hold their children and parent,
// and raise their events when the host or the code makes them happen.

namespace System.Windows
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Resources;

    public class DependencyObject
    {
        Dictionary<DependencyProperty, object> _values;

        public object GetValue(DependencyProperty dp)
        {
            object v;
            return _values != null && _values.TryGetValue(dp, out v) ? v : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            (_values ?? (_values = new Dictionary<DependencyProperty, object>()))[dp] = value;
            if (!Equals(old, value) && dp.Metadata != null && dp.Metadata.Callback != null)
                dp.Metadata.Callback(this, new DependencyPropertyChangedEventArgs { NewValue = value });
        }
    }

    public sealed class DependencyProperty
    {
        internal object DefaultValue;
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { Metadata = typeMetadata, DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null };
        }
    }

    public class PropertyMetadata
    {
        internal PropertyChangedCallback Callback;
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { Callback = propertyChangedCallback; }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs : EventArgs { public object NewValue { get; internal set; } }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public sealed class ExceptionRoutedEventArgs : RoutedEventArgs { }

    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left = 0, Center = 1, Right = 2, Stretch = 3 }
    public enum VerticalAlignment { Top = 0, Center = 1, Bottom = 2, Stretch = 3 }
    public enum TextWrapping { Wrap = 1, NoWrap = 2 }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) : this() { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public override string ToString() { return Left + "," + Top + "," + Right + "," + Bottom; }
    }

    public struct CornerRadius
    {
        internal double[] Radii;
    }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this() { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class UIElement : DependencyObject
    {
        internal UIElement Parent;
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

        /// <summary>The element and its ancestors, as a routed mouse event bubbles: a button handles mouse events itself, so they stop there.</summary>
        IEnumerable<UIElement> Route(bool mouse)
        {
            for (var el = this; el != null && !(mouse && el is ButtonBase); el = el.Parent) yield return el;
        }

        /// <summary>Bubbles; a ListBoxItem selects itself in its list and handles the event (the list's own handlers don't see it).</summary>
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            foreach (var el in Route(true))
            {
                var h = el.MouseLeftButtonDown; if (h != null) h(el, e);
                var item = el as ListBoxItem;
                if (item != null && item.Parent is Selector) { ((Selector)item.Parent).SelectContainer(item); return; }
            }
        }
        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { foreach (var el in Route(true)) { var h = el.MouseLeftButtonUp; if (h != null) h(el, e); } }
        internal void RaiseMouseMove(MouseEventArgs e) { foreach (var el in Route(true)) { var h = el.MouseMove; if (h != null) h(el, e); } }
        internal void RaiseKeyDown(KeyEventArgs e) { foreach (var el in Route(false)) { var h = el.KeyDown; if (h != null) h(el, e); } }
        internal void RaiseKeyUp(KeyEventArgs e) { foreach (var el in Route(false)) { var h = el.KeyUp; if (h != null) h(el, e); } }

        /// <summary>The visual children: Children, Child, Content, realised item containers.</summary>
        internal virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }

        /// <summary>Makes this element the parent of a new child (which inherits the DataContext, and is loaded if this is).</summary>
        internal void Adopt(UIElement child)
        {
            if (child == null) return;
            child.Parent = this;
            var fe = child as FrameworkElement;
            if (fe == null) return;
            fe.DataContextChanged();
            var me = this as FrameworkElement;
            if (me != null && me.IsLoaded) fe.RaiseLoaded();
        }

        internal void Orphan(UIElement child)
        {
            if (child == null || child.Parent != this) return;
            child.Parent = null;
            var fe = child as FrameworkElement;
            if (fe != null) fe.DataContextChanged();
        }
    }

    public class FrameworkElement : UIElement
    {
        [ThreadStatic] static int _pass, _depth;
        int _loadedPass;
        internal bool IsLoaded;
        object _dataContext;
        bool _hasDataContext;
        ResourceDictionary _resources;
        List<KeyValuePair<Action<object>, string>> _bindings;
        /// <summary>The names registered when XAML was loaded into this element (it is then the root of a name scope).</summary>
        internal Dictionary<string, object> NameScope;

        public FrameworkElement() { Width = Height = double.NaN; HorizontalAlignment = HorizontalAlignment.Stretch; VerticalAlignment = VerticalAlignment.Stretch; }

        public double Width { get; set; }
        public double Height { get; set; }
        public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }

        /// <summary>Inherited from the parent unless set here.</summary>
        public object DataContext
        {
            get
            {
                for (UIElement e = this; e != null; e = e.Parent)
                {
                    var fe = e as FrameworkElement;
                    if (fe != null && fe._hasDataContext) return fe._dataContext;
                }
                return null;
            }
            set { _dataContext = value; _hasDataContext = true; DataContextChanged(); }
        }

        public ResourceDictionary Resources
        {
            get { return _resources ?? (_resources = new ResourceDictionary { Owner = this }); }
            set { _resources = value; if (value != null) value.Owner = this; }
        }

        internal ResourceDictionary LocalResources { get { return _resources; } }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event EventHandler LayoutUpdated;

        /// <summary>The object of that name in this element's name scope: the XAML names of the nearest root that XAML
        /// was loaded into, else an element of that Name in its subtree (elements added in code).</summary>
        public object FindName(string name)
        {
            FrameworkElement scope = this;
            while (scope.NameScope == null && scope.Parent is FrameworkElement) scope = (FrameworkElement)scope.Parent;
            object found;
            if (scope.NameScope != null && scope.NameScope.TryGetValue(name, out found)) return found;
            return FindInTree(scope, name);
        }

        static FrameworkElement FindInTree(UIElement e, string name)
        {
            foreach (var c in e.VisualChildren)
            {
                var fe = c as FrameworkElement;
                if (fe != null && fe.Name == name) return fe;
                if (fe != null && fe.NameScope != null) continue;   // another name scope (a user control, an item template)
                var r = FindInTree(c, name);
                if (r != null) return r;
            }
            return null;
        }

        public BindingExpressionBase SetBinding(DependencyProperty dp, Binding binding)
        {
            SetValue(dp, AddBinding(v => SetValue(dp, v), binding.Path));
            return null;
        }

        /// <summary>A binding to the DataContext (path "" = the DataContext itself), re-applied whenever the DataContext
        /// changes; returns the present value.</summary>
        internal object AddBinding(Action<object> set, string path)
        {
            (_bindings ?? (_bindings = new List<KeyValuePair<Action<object>, string>>())).Add(new KeyValuePair<Action<object>, string>(set, path));
            return Evaluate(path);
        }

        object Evaluate(string path)
        {
            object v = DataContext;
            foreach (var part in (path ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (v == null) return null;
                var pi = v.GetType().GetProperty(part);
                v = pi == null ? null : pi.GetValue(v, null);
            }
            return v;
        }

        /// <summary>Re-applies the bindings of this element and of the descendants that inherit its DataContext.</summary>
        internal void DataContextChanged()
        {
            if (_bindings != null) foreach (var b in _bindings.ToList()) b.Key(Evaluate(b.Value));
            foreach (var c in VisualChildren.ToList())
            {
                var fe = c as FrameworkElement;
                if (fe != null && !fe._hasDataContext) fe.DataContextChanged();
            }
        }

        /// <summary>A resource of this element or its ancestors, else of the application (the phone theme included).</summary>
        internal object FindResource(object key)
        {
            object v;
            for (UIElement e = this; e != null; e = e.Parent)
            {
                var fe = e as FrameworkElement;
                if (fe != null && fe._resources != null && fe._resources.TryGetValue(key, out v)) return v;
            }
            return Application.FindResource(key);
        }

        /// <summary>Raises Loaded (then LayoutUpdated) on this element and its whole subtree, each element once per pass.</summary>
        internal void RaiseLoaded()
        {
            if (_depth == 0) _pass++;
            if (_loadedPass == _pass) return;
            _depth++;
            try
            {
                _loadedPass = _pass;
                IsLoaded = true;
                var h = Loaded; if (h != null) h(this, new RoutedEventArgs());
                var l = LayoutUpdated; if (l != null) l(this, EventArgs.Empty);
                foreach (var c in VisualChildren.ToList()) { var fe = c as FrameworkElement; if (fe != null) fe.RaiseLoaded(); }
            }
            finally { _depth--; }
        }

        /// <summary>Raises Unloaded on this element and its whole subtree (the page is navigated from).</summary>
        internal void RaiseUnloaded()
        {
            IsLoaded = false;
            var h = Unloaded; if (h != null) h(this, new RoutedEventArgs());
            foreach (var c in VisualChildren.ToList()) { var fe = c as FrameworkElement; if (fe != null) fe.RaiseUnloaded(); }
        }
    }

    /// <summary>Keyed resources; a missing key looks further in the owner's ancestors and the application (null when not found).</summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        internal FrameworkElement Owner;

        public new object this[object key]
        {
            get
            {
                object v;
                if (TryGetValue(key, out v)) return v;
                return Owner != null ? Owner.FindResource(key) : null;
            }
            set { base[key] = value; }
        }
    }

    public partial class Application
    {
        ResourceDictionary _resources;

        /// <summary>The application's resources, starting with the phone theme.</summary>
        public ResourceDictionary Resources { get { return _resources ?? (_resources = XamlLoader.Theme()); } }

        static ResourceDictionary _theme;
        internal static object FindResource(object key)
        {
            object v;
            var res = Current != null ? Current.Resources : (_theme ?? (_theme = XamlLoader.Theme()));
            return res.TryGetValue(key, out v) ? v : null;
        }

        /// <summary>Loads "/ASSEMBLY;component/PATH.xaml" (an embedded resource of that assembly) into the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var stream = OpenResource(resourceLocator.OriginalString, component.GetType().Assembly);
            if (stream == null) throw new InvalidOperationException("XAML resource not found: " + resourceLocator.OriginalString);
            using (var reader = new StreamReader(stream)) XamlLoader.Load(reader.ReadToEnd(), component);
        }

        /// <summary>A resource packaged with the app: an embedded resource of the app's assembly (or of the one named
        /// by "/ASSEMBLY;component/"), matched by path without regard to case; null when there is none.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var app = Current != null ? Current.GetType().Assembly : Assembly.GetEntryAssembly();
            var stream = OpenResource(uriResource.OriginalString, app);
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        static Stream OpenResource(string uri, Assembly assembly)
        {
            string path = uri.TrimStart('/');
            int c = path.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (c >= 0)
            {
                string name = path.Substring(0, c);
                path = path.Substring(c + 11);
                assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (assembly == null) try { assembly = Assembly.Load(new AssemblyName(name)); } catch (IOException) { return null; }
            }
            if (assembly == null) return null;
            path = path.Replace('\\', '/');
            var res = assembly.GetManifestResourceNames().FirstOrDefault(n => n.Replace('\\', '/').Equals(path, StringComparison.OrdinalIgnoreCase));
            return res == null ? null : assembly.GetManifestResourceStream(res);
        }
    }

    public abstract class FrameworkTemplate : DependencyObject { }

    /// <summary>Keeps its content as XAML text; each LoadContent builds a new copy whose event attributes are hooked to
    /// the root of the XAML that declared the template.</summary>
    public class DataTemplate : FrameworkTemplate
    {
        internal string Xaml;
        internal object EventRoot;
        internal object Outer;

        public DependencyObject LoadContent()
        {
            return Xaml == null ? null : (DependencyObject)XamlLoader.Load(Xaml, null, EventRoot, Outer);
        }
    }
}
