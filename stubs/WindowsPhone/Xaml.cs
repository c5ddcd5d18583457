// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): the XAML reader behind Application.LoadComponent,
// XamlReader.Load and DataTemplate.LoadContent, built on Portable.Xaml. A plain replacement; see README.md.

namespace System.Windows.Markup
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;
    using Microsoft.Phone.Shell;
    using Portable.Xaml;
    using Portable.Xaml.Markup;
    using Portable.Xaml.Schema;

    /// <summary>Reads XAML into objects: the presentation namespace maps to the stand-in's System.Windows.* types, a
    /// clr-namespace to that namespace in any loaded assembly (the assembly= part only helps to load it); x:Name goes to
    /// the root's name scope; event attributes are hooked to methods of the root (private ones too); each DataTemplate
    /// keeps its content as XAML text; unknown properties are ignored.</summary>
    internal static class XamlLoader
    {
        internal const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly Schema _schema = new Schema();
        [ThreadStatic] static Context _current;

        internal sealed class Context
        {
            internal object EventRoot;
            internal Context Outer;
            internal readonly Scope Names = new Scope();
            internal readonly List<FrameworkElement> Created = new List<FrameworkElement>();
        }

        internal static object Load(string xaml, object rootInstance) { return Load(xaml, rootInstance, rootInstance, null); }

        internal static object Load(string xaml, object rootInstance, object eventRoot, object outer)
        {
            var doc = XDocument.Parse(xaml);
            foreach (var e in doc.Root.DescendantsAndSelf().ToList()) DropUnknown(e);
            Func<XElement, bool> isTemplate = e => e.Name == XName.Get("DataTemplate", Presentation);
            foreach (var t in doc.Descendants().Where(isTemplate).Where(t => !t.Ancestors().Any(isTemplate)).ToList())
            {
                var content = t.Elements().FirstOrDefault();
                if (content == null) continue;
                var copy = new XElement(content);
                foreach (var ns in content.Ancestors().Attributes().Where(a => a.IsNamespaceDeclaration))
                    if (copy.Attribute(ns.Name) == null) copy.Add(new XAttribute(ns.Name, ns.Value));
                t.RemoveNodes();
                t.SetAttributeValue("Xaml", copy.ToString(SaveOptions.DisableFormatting));
            }
            var context = new Context { EventRoot = eventRoot, Outer = outer as Context };
            var previous = _current;
            _current = context;
            try
            {
                var writer = new XamlObjectWriter(_schema, new XamlObjectWriterSettings
                {
                    RootObjectInstance = rootInstance,
                    ExternalNameScope = context.Names,
                    RegisterNamesOnExternalNamescope = true,
                    BeforePropertiesHandler = (s, e) =>
                    {
                        if (e.Instance == null) return;
                        if (context.EventRoot == null) context.EventRoot = e.Instance;
                        var fe = e.Instance as FrameworkElement;
                        if (fe != null) context.Created.Add(fe);
                    },
                });
                using (var reader = new XamlXmlReader(new StringReader(doc.ToString(SaveOptions.DisableFormatting)), _schema))
                    while (reader.Read()) writer.WriteNode(reader);
                writer.Close();
                var root = writer.Result as FrameworkElement;
                if (root != null) root.NameScope = context.Names.Map;
                return writer.Result;
            }
            finally { _current = previous; }
        }

        /// <summary>Removes the attributes and property elements that name no property of a known type (the phone-only
        /// SupportedOrientations, InputScope, Style... and whatever this stand-in does not keep).</summary>
        static void DropUnknown(XElement e)
        {
            // A member that no resolvable type defines is removed here without a word, unlike the
            // Silverlight XAML parser, which raises a XamlParseException for an unknown attribute
            // or property element; members of types the schema cannot resolve are left in place.
            Func<string, string, string, bool> unknown = (ns, owner, member) =>
            {
                var type = _schema.GetXamlType(new XamlTypeName(ns, owner));
                return type != null && !type.IsUnknown && type.GetMember(member) == null && type.GetAttachableMember(member) == null;
            };
            int dot = e.Name.LocalName.IndexOf('.');
            if (dot > 0)
            {
                if (unknown(e.Name.NamespaceName, e.Name.LocalName.Substring(0, dot), e.Name.LocalName.Substring(dot + 1))) e.Remove();
                return;
            }
            foreach (var a in e.Attributes().ToList())
            {
                string name = a.Name.LocalName;
                dot = name.IndexOf('.');
                if (a.IsNamespaceDeclaration || (a.Name.Namespace != XNamespace.None && dot < 0)) continue;
                if (dot < 0 ? unknown(e.Name.NamespaceName, e.Name.LocalName, name)
                    : unknown(a.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace().NamespaceName : a.Name.NamespaceName, name.Substring(0, dot), name.Substring(dot + 1)))
                    a.Remove();
            }
        }

        /// <summary>{StaticResource}: resources of the elements read so far (innermost last), then of the root and its
        /// ancestors, then of the application and its theme.</summary>
        static object FindResource(object key)
        {
            object v;
            for (var c = _current; c != null; c = c.Outer)
                for (int i = c.Created.Count - 1; i >= 0; i--)
                    if (c.Created[i].LocalResources != null && c.Created[i].LocalResources.TryGetValue(key, out v)) return v;
            for (var c = _current; c != null; c = c.Outer)
                if (c.EventRoot is FrameworkElement) return ((FrameworkElement)c.EventRoot).FindResource(key);
            return Application.FindResource(key);
        }

        static void HookEvent(object target, EventInfo ev, string handler)
        {
            var root = _current.EventRoot;
            for (var t = root.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != handler) continue;
                    var d = Delegate.CreateDelegate(ev.EventHandlerType, root, m, false);
                    if (d != null) { ev.AddEventHandler(target, d); return; }
                }
            throw new XamlObjectWriterException("No handler " + root.GetType().Name + "." + handler + " for event " + ev.Name);
        }

        /// <summary>The phone theme's resources (dark theme, blue accent).</summary>
        internal static ResourceDictionary Theme()
        {
            // These values are fixed, so the stub always gives the dark theme and the blue accent,
            // unlike the phone, whose Phone…Color and Phone…Brush resources follow the theme and
            // accent the user has chosen in Settings.
            var d = new ResourceDictionary();
            var sizes = new[] { "Small", "18.667", "Normal", "20", "Medium", "22.667", "MediumLarge", "25.333", "Large", "32", "ExtraLarge", "42.667", "ExtraExtraLarge", "72", "Huge", "186.667" };
            for (int i = 0; i < sizes.Length; i += 2) d["PhoneFontSize" + sizes[i]] = double.Parse(sizes[i + 1], CultureInfo.InvariantCulture);
            foreach (var f in new[] { "Normal", "Light", "SemiLight", "Semibold", "SemiBold" })
                d["PhoneFontFamily" + f] = new FontFamily(f == "Normal" ? "Segoe WP" : "Segoe WP " + f);
            var colors = new[] { "Foreground", "#FFFFFFFF", "Background", "#FF000000", "Accent", "#FF1BA1E2", "Subtle", "#99FFFFFF", "Chrome", "#FF1F1F1F",
                "ContrastBackground", "#FFFFFFFF", "ContrastForeground", "#FF000000", "Disabled", "#66FFFFFF", "Border", "#BFFFFFFF",
                "TextBox", "#BFFFFFFF", "Inactive", "#33FFFFFF", "Semitransparent", "#AA000000" };
            for (int i = 0; i < colors.Length; i += 2)
            {
                d["Phone" + colors[i] + "Color"] = Convert(colors[i + 1], typeof(Color));
                d["Phone" + colors[i] + "Brush"] = Convert(colors[i + 1], typeof(SolidColorBrush));
            }
            return d;
        }

        static bool Converts(Type t)
        {
            return t == typeof(double) || t == typeof(bool?) || t == typeof(Thickness) || t == typeof(CornerRadius) || t == typeof(Point)
                || t == typeof(Uri) || t == typeof(FontFamily) || t == typeof(GridLength) || t == typeof(Color) || t == typeof(Brush)
                || t == typeof(SolidColorBrush) || t == typeof(ImageSource) || t == typeof(BitmapImage);
        }

        /// <summary>Attribute text to a value: double ("Auto" = NaN), Thickness, CornerRadius, Point, Uri, FontFamily,
        /// GridLength, Color or brush ("#AARRGGBB", "#RRGGBB", a name of Colors), image source (a BitmapImage of the Uri).</summary>
        internal static object Convert(string s, Type t)
        {
            s = s.Trim();
            var inv = CultureInfo.InvariantCulture;
            bool auto = s.Equals("Auto", StringComparison.OrdinalIgnoreCase);
            var n = t == typeof(Thickness) || t == typeof(CornerRadius) || t == typeof(Point)
                ? s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, inv)).ToArray() : null;
            if (t == typeof(double)) return auto ? double.NaN : double.Parse(s, inv);
            if (t == typeof(bool?)) return bool.Parse(s);
            if (t == typeof(Thickness)) return n.Length == 1 ? new Thickness(n[0], n[0], n[0], n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            if (t == typeof(CornerRadius)) return new CornerRadius { Radii = n };
            if (t == typeof(Point)) return new Point(n[0], n[1]);
            if (t == typeof(Uri)) return new Uri(s, s.Contains("://") ? UriKind.Absolute : UriKind.Relative);
            if (t == typeof(FontFamily)) return new FontFamily(s);
            if (t == typeof(GridLength))
                return auto ? new GridLength { Unit = "Auto", Value = 1 } : !s.EndsWith("*") ? new GridLength { Value = double.Parse(s, inv) }
                    : new GridLength { Unit = "*", Value = s == "*" ? 1 : double.Parse(s.TrimEnd('*'), inv) };
            if (t == typeof(ImageSource) || t == typeof(BitmapImage)) return new BitmapImage((Uri)Convert(s, typeof(Uri)));
            Color color;
            if (s.StartsWith("#"))
            {
                uint v = uint.Parse(s.Substring(1), NumberStyles.HexNumber, inv) | (s.Length == 7 ? 0xFF000000 : 0);
                color = Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            else
            {
                var p = typeof(Colors).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (p == null) throw new FormatException("Unknown color " + s);
                color = (Color)p.GetValue(null, null);
            }
            return t == typeof(Color) ? (object)color : new SolidColorBrush(color);
        }

        /// <summary>The names of one XAML text; a duplicate name keeps the first object. x:Name also sets an element's Name.</summary>
        internal sealed class Scope : INameScope
        {
            internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
            public object FindName(string name) { object o; return Map.TryGetValue(name, out o) ? o : null; }
            public void UnregisterName(string name) { Map.Remove(name); }
            public void RegisterName(string name, object scopedElement)
            {
                // A second object with a name already in the scope is kept out of the map without
                // an error, unlike Silverlight, which fails the load when one name scope gets the
                // same x:Name twice.
                if (!Map.ContainsKey(name)) Map.Add(name, scopedElement);
                var fe = scopedElement as FrameworkElement;
                if (fe != null && fe.Name == null) fe.Name = name;
            }
        }

        sealed class Schema : XamlSchemaContext
        {
            static readonly string[] Namespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media",
                "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows.Shapes" };
            readonly ConcurrentDictionary<Type, XamlType> _types = new ConcurrentDictionary<Type, XamlType>();

            public override XamlType GetXamlType(Type type) { return _types.GetOrAdd(type, t => new XType(t, this)); }

            protected override XamlType GetXamlType(string xamlNamespace, string name, params XamlType[] typeArguments)
            {
                Type type = null;
                if (xamlNamespace == Presentation)
                {
                    var own = typeof(XamlLoader).Assembly;
                    type = name.StartsWith("StaticResource") ? typeof(StaticResourceExtension) : name.StartsWith("Binding") ? typeof(BindingExtension)
                        : Namespaces.Select(n => own.GetType(n + "." + name)).FirstOrDefault(x => x != null);
                }
                else if (xamlNamespace.StartsWith("clr-namespace:"))
                {
                    var parts = xamlNamespace.Substring(14).Split(';');
                    string full = parts[0] + "." + name;
                    // Every assembly loaded in the AppDomain is searched before the assembly= part
                    // is tried, unlike Silverlight, which looks for a clr-namespace without
                    // assembly= only in the assembly that holds the XAML.
                    type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full)).FirstOrDefault(x => x != null);
                    var assembly = parts.Skip(1).FirstOrDefault(p => p.StartsWith("assembly="));
                    if (type == null && assembly != null)
                        try { type = Assembly.Load(new AssemblyName(assembly.Substring(9))).GetType(full); } catch (IOException) { }
                }
                return type != null ? GetXamlType(type) : xamlNamespace.StartsWith("clr-namespace:") ? null : base.GetXamlType(xamlNamespace, name, typeArguments);
            }
        }

        sealed class XType : XamlType
        {
            /// <summary>
            /// TextBlock takes its element content as Text in this stub, unlike Silverlight, whose
            /// TextBlock takes its content as Inlines (Run and LineBreak elements).
            /// </summary>
            static readonly Dictionary<Type, string> ContentProperties = new Dictionary<Type, string> {
                { typeof(Panel), "Children" }, { typeof(Border), "Child" }, { typeof(ContentControl), "Content" }, { typeof(UserControl), "Content" },
                { typeof(ItemsControl), "Items" }, { typeof(TextBlock), "Text" }, { typeof(GradientBrush), "GradientStops" }, { typeof(ApplicationBar), "Buttons" } };

            public XType(Type type, XamlSchemaContext context) : base(type, context) { }

            protected override bool LookupIsPublic() { return true; }

            protected override XamlMember LookupContentProperty()
            {
                string name;
                for (var t = UnderlyingType; t != null; t = t.BaseType)
                    if (ContentProperties.TryGetValue(t, out name)) return GetMember(name);
                return base.LookupContentProperty();
            }

            protected override XamlMember LookupAliasedProperty(XamlDirective directive)
            {
                return directive == XamlLanguage.Name && typeof(FrameworkElement).IsAssignableFrom(UnderlyingType) ? GetMember("Name") : base.LookupAliasedProperty(directive);
            }

            protected override XamlMember LookupMember(string name, bool skipReadOnlyCheck)
            {
                if (UnderlyingType == typeof(DataTemplate) && name == "Xaml")
                    return new XMember(name, this, (o, v) => { var t = (DataTemplate)o; t.Xaml = (string)v; t.EventRoot = _current.EventRoot; t.Outer = _current; });
                var m = base.LookupMember(name, skipReadOnlyCheck);
                if (m != null && m.IsEvent) { var ev = (EventInfo)m.UnderlyingMember; return new XMember(name, this, (o, v) => HookEvent(o, ev, (string)v)); }
                return m;
            }

            protected override XamlValueConverter<TypeConverter> LookupTypeConverter()
            {
                return Converts(UnderlyingType) ? new XamlValueConverter<TypeConverter>(typeof(Converter<>).MakeGenericType(UnderlyingType), this) : base.LookupTypeConverter();
            }

            protected override XamlTypeInvoker LookupInvoker() { return UnderlyingType == typeof(ResourceDictionary) ? new ResourceInvoker(this) : base.LookupInvoker(); }
        }

        /// <summary>An event attribute (hooked to the root's method) or a template's XAML text.</summary>
        sealed class XMember : XamlMember
        {
            readonly Action<object, object> _set;
            public XMember(string name, XamlType declaringType, Action<object, object> set) : base(name, declaringType, false) { _set = set; }
            protected override XamlType LookupType() { return XamlLanguage.Object; }
            protected override bool LookupIsUnknown() { return false; }
            protected override bool LookupIsEvent() { return false; }
            protected override bool LookupIsReadOnly() { return false; }
            protected override bool LookupIsReadPublic() { return true; }
            protected override bool LookupIsWritePublic() { return true; }
            protected override XamlValueConverter<TypeConverter> LookupTypeConverter() { return null; }
            protected override XamlMemberInvoker LookupInvoker() { return new Invoker(_set); }

            sealed class Invoker : XamlMemberInvoker
            {
                readonly Action<object, object> _set;
                public Invoker(Action<object, object> set) { _set = set; }
                public override object GetValue(object instance) { return null; }
                public override void SetValue(object instance, object value) { _set(instance, value); }
            }
        }

        /// <summary>An entry without x:Key is keyed by its x:Name.</summary>
        sealed class ResourceInvoker : XamlTypeInvoker
        {
            public ResourceInvoker(XamlType type) : base(type) { }
            public override void AddToDictionary(object instance, object key, object item)
            {
                if (key == null) key = _current.Names.Map.FirstOrDefault(kv => kv.Value == item).Key;
                ((ResourceDictionary)instance)[key] = item;
            }
        }

        sealed class Converter<T> : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return sourceType == typeof(string); }
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) { return Convert((string)value, typeof(T)); }
        }

        internal sealed class StaticResourceExtension : MarkupExtension
        {
            public StaticResourceExtension() { }
            public StaticResourceExtension(string resourceKey) { ResourceKey = resourceKey; }
            public string ResourceKey { get; set; }

            public override object ProvideValue(IServiceProvider serviceProvider)
            {
                var value = FindResource(ResourceKey);
                if (value == null) throw new XamlObjectWriterException("No resource " + ResourceKey);
                return value;
            }
        }

        /// <summary>{Binding} / {Binding Path}: the element's DataContext (or that property of it), kept up to date.</summary>
        internal sealed class BindingExtension : MarkupExtension
        {
            public BindingExtension() { }
            public BindingExtension(string path) { Path = path; }
            /// <summary>
            /// Only a path is kept in this stub, unlike Silverlight's Binding, which also has Mode,
            /// Converter, ConverterParameter, ElementName, Source and RelativeSource.
            /// </summary>
            public string Path { get; set; }

            public override object ProvideValue(IServiceProvider serviceProvider)
            {
                var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
                var fe = target.TargetObject as FrameworkElement;
                var pi = target.TargetProperty as PropertyInfo;
                if (fe == null || pi == null) return null;
                Func<object, object> fit = v => pi.PropertyType == typeof(string) && v != null ? v.ToString() : v;
                return fit(fe.AddBinding(v => pi.SetValue(fe, fit(v), null), Path));
            }
        }
    }
}
