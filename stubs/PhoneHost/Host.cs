// Stand-in for the phone: launches the app as the phone does and turns typed lines into touches and hardware keys; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    /// <summary>The phone's part: creates App, raises Launching, navigates to the manifest's DefaultTask page, then runs
    /// one command at a time (each on the UI thread, followed by pumping the loop until nothing is pending).</summary>
    public class Host
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        readonly TextReader _input;

        public Host(TextWriter output = null, TextReader input = null)
        {
            Output = output ?? Console.Out;
            _input = input;
        }

        public TextWriter Output { get; private set; }
        /// <summary>Answers (ok/cancel) for the next OK/Cancel message boxes; when empty, the next input line answers.</summary>
        public Queue<string> Answers { get; } = new Queue<string>();
        public Application App { get; private set; }
        public PhoneApplicationFrame Frame { get; private set; }
        public PhoneApplicationPage Page { get { return Frame == null ? null : Frame.Content as PhoneApplicationPage; } }
        public bool Closed { get; private set; }
        public int SettleMilliseconds { get; set; } = 5;

        public void Start()
        {
            HostIO.Out = Output;
            HostIO.ReadAnswer = () => Answers.Count > 0 ? Answers.Dequeue() : _input == null ? null : _input.ReadLine();
            UiDispatcher.Reset();
            Closed = false;
            var assembly = Assembly.Load("VoiceRecorderPro");
            var type = assembly.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t));
            try { App = (Application)Activator.CreateInstance(type); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            var root = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .FirstOrDefault(p => typeof(PhoneApplicationFrame).IsAssignableFrom(p.PropertyType));
            Frame = (root == null ? null : root.GetValue(null) as PhoneApplicationFrame) ?? App.RootVisual as PhoneApplicationFrame;
            Ui(() => { if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseLaunching(); });
            string page;
            using (var s = assembly.GetManifestResourceStream("WMAppManifest.xml"))
                page = (string)XDocument.Load(s).Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            Ui(() => Frame.NavigationService.Navigate(new Uri("/" + page.TrimStart('/'), UriKind.Relative)));
            UiDispatcher.RunUntilIdle(SettleMilliseconds);
        }

        /// <summary>Runs one typed line; false once the app has closed.</summary>
        public bool Run(string line)
        {
            if (Closed) return false;
            var w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            UiDispatcher.RunTurn();   // what came due while the phone waited for this line
            FrameworkElement e;
            switch (w[0].ToLowerInvariant())
            {
                case "tap":
                    int n = 1;
                    int last = w.Length > 2 && int.TryParse(w[w.Length - 1], out n) ? w.Length - 1 : w.Length;
                    if (last == w.Length) n = 1;
                    string name = string.Join(" ", w, 1, last - 1);
                    if ((e = Find(name, n, false)) != null) Ui(() => Tap(e));
                    else TapAppBar(name);
                    break;
                case "select":
                    if ((e = Find(w[1], 1)) != null) Ui(() => Select(e, int.Parse(w[2])));
                    break;
                case "type":
                    var t = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    if ((e = Find(t[1], 1)) != null) Ui(() => TypeText(e, t.Length > 2 ? t[2] : ""));
                    break;
                case "key":
                    if ((e = Find(w[1], 1)) != null) Ui(() => PressKey(e, (Key)Enum.Parse(typeof(Key), w[2], true)));
                    break;
                case "drag":
                    if ((e = Find(w[1], 1)) != null) Ui(() => Drag(e, Number(w[2]), Number(w[3])));
                    break;
                case "back": Ui(Back); break;
                case "navigate": Ui(() => Frame.NavigationService.Navigate(new Uri(w[1], UriKind.RelativeOrAbsolute))); break;
                // Only Obscured is raised; no command raises Unobscured, which the phone raises
                // when it is unlocked.
                case "lock": Ui(() => Frame.RaiseObscured(true)); break;
                case "deactivate":
                    Ui(() => Frame.NavigationService.Suspend());
                    Ui(() => { if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseDeactivated(); });
                    break;
                case "activate":
                    Ui(() => { if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseActivated(); });
                    Ui(() => Frame.NavigationService.Resume());
                    break;
                case "wait": UiDispatcher.RunFor(int.Parse(w[1])); return true;
                case "show": Show(); return true;
                case "quit": Ui(Close); return false;
                default: Output.WriteLine("unknown command: " + w[0]); return true;
            }
            if (!Closed) UiDispatcher.RunUntilIdle(SettleMilliseconds);
            return !Closed;
        }

        static void Ui(Action a) { UiDispatcher.Invoke(a); }
        static double Number(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        void Close()
        {
            if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseClosing();
            Closed = true;
            Output.WriteLine("[App closed]");
        }

        void Back()
        {
            var args = new CancelEventArgs();
            if (Page != null) Page.RaiseBackKeyPress(args);
            if (args.Cancel) return;
            if (Frame.NavigationService.CanGoBack) Frame.NavigationService.GoBack();
            else Close();
        }

        // ---- the element tree of the current page -------------------------------------------

        static IEnumerable<DependencyObject> Walk(DependencyObject d)
        {
            yield return d;
            foreach (var c in VisualTreeHelper.GetChildren(d))
                foreach (var x in Walk(c)) yield return x;
        }

        FrameworkElement Find(string name, int n, bool report = true)
        {
            var found = Page == null ? null : Walk(Page).OfType<FrameworkElement>().Where(x => x.Name == name).Skip(n - 1).FirstOrDefault();
            if (found == null && report) Output.WriteLine("no element named " + name + (n > 1 ? " #" + n : ""));
            return found;
        }

        static PropertyInfo Prop(object o, string name)
        {
            return o.GetType().GetProperties(Any).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
        }

        // ---- touches and keys -------------------------------------------------------------------

        /// <summary>Down and up on the hit target, and Click when it is a button.</summary>
        static void Tap(UIElement element)
        {
            // A touch on the phone is hit-tested at the finger's position, but here the target is
            // found by descending from the element to its last visible child until a button is
            // reached, and both events carry the point (0,0).
            DependencyObject d = element;
            while (!(d is ButtonBase))
            {
                var next = VisualTreeHelper.GetChildren(d).OfType<UIElement>().LastOrDefault(c => c.Visibility == Visibility.Visible);
                if (next == null) break;
                d = next;
            }
            var target = (UIElement)d;
            target.RaiseMouseLeftButtonDown(new MouseButtonEventArgs(new Point()));   // a list item selects itself here
            target.RaiseMouseLeftButtonUp(new MouseButtonEventArgs(new Point()));
            var button = target as ButtonBase;
            if (button != null) button.RaiseClick();
        }

        /// <summary>An application bar button or menu item, by its text.</summary>
        void TapAppBar(string text)
        {
            var bar = Page == null ? null : Page.ApplicationBar;
            var items = new List<object>();
            if (bar != null)
                foreach (var list in new[] { "Buttons", "MenuItems" })
                {
                    var p = Prop(bar, list);
                    if (p != null && p.GetValue(bar) is IEnumerable l) items.AddRange(l.Cast<object>());
                }
            var item = items.FirstOrDefault(i => string.Equals(Prop(i, "Text")?.GetValue(i) as string, text, StringComparison.OrdinalIgnoreCase));
            if (item == null) { Output.WriteLine("no element named " + text); return; }
            if (false.Equals(Prop(item, "IsEnabled")?.GetValue(item))) { Output.WriteLine(text + " is disabled"); return; }
            var raise = item.GetType().GetMethod("RaiseClick", Any, null, Type.EmptyTypes, null);
            Ui(() => raise.Invoke(item, null));
        }

        static void Select(FrameworkElement e, int index)
        {
            Prop(e, "SelectedIndex").SetValue(e, index);
            if (e is Selector)
            {
                var container = VisualTreeHelper.GetChildren(e).ElementAtOrDefault(index) as UIElement;
                if (container != null) Tap(container);
            }
        }

        /// <summary>
        /// The text is set in one step, so no KeyDown or KeyUp is raised for each character as the
        /// phone's on-screen keyboard would raise.
        /// </summary>
        static void TypeText(FrameworkElement e, string text)
        {
            if (e is PasswordBox) ((PasswordBox)e).Password = text;
            else Prop(e, "Text").SetValue(e, text);
        }

        static void PressKey(FrameworkElement e, Key key)
        {
            UIElement target = e;
            if (!(e is TextBox || e is PasswordBox))
                target = Walk(e).FirstOrDefault(x => x is TextBox || x is PasswordBox) as UIElement ?? e;
            target.RaiseKeyDown(new KeyEventArgs(key));
            target.RaiseKeyUp(new KeyEventArgs(key));
        }

        /// <summary>Positions are relative to the element's parent canvas.</summary>
        static void Drag(FrameworkElement e, double from, double to)
        {
            var canvas = VisualTreeHelper.GetParent(e);
            while (canvas != null && !(canvas is Canvas)) canvas = VisualTreeHelper.GetParent(canvas);
            double offset = 0;
            for (var d = canvas; d != null; d = VisualTreeHelper.GetParent(d))
                if (d is UIElement) offset += (double)d.GetValue(Canvas.LeftProperty);
            // A drag is one down, a single move and one up, all at vertical position 0, where a
            // finger on the phone gives a stream of moves.
            e.RaiseMouseLeftButtonDown(new MouseButtonEventArgs(new Point { X = offset + from }));
            e.RaiseMouseMove(new MouseEventArgs(new Point { X = offset + to }));
            e.RaiseMouseLeftButtonUp(new MouseButtonEventArgs(new Point { X = offset + to }));
        }

        // ---- show ---------------------------------------------------------------------------

        /// <summary>The page's URI, then one line per named element: type, visibility (Hidden: inside a collapsed element),
        /// text, content, check state, items, value; a user control's elements are indented under it.</summary>
        void Show()
        {
            Output.WriteLine("page " + Frame.NavigationService.CurrentSource);
            if (Page != null) Show(Page, true, "  ");
        }

        void Show(DependencyObject d, bool shown, string indent)
        {
            var e = d as FrameworkElement;
            if (e != null)
            {
                bool visible = e.Visibility == Visibility.Visible;
                if (!string.IsNullOrEmpty(e.Name) && e != Page)
                {
                    var line = indent + e.Name + " " + e.GetType().Name + " " + (!visible ? "Collapsed" : shown ? "Visible" : "Hidden");
                    foreach (var name in new[] { "Title", "Text", "Content", "IsChecked", "Value", "SelectedIndex", "IsEnabled" })
                    {
                        object v;
                        var p = Prop(e, name);
                        try { v = p == null ? null : p.GetValue(e); } catch { continue; }
                        if (v == null || (!(v is string) && !(v is ValueType)) || (name == "IsEnabled" && true.Equals(v))) continue;
                        line += " " + name + "=" + (v is string ? "\"" + v + "\"" : Convert.ToString(v, CultureInfo.InvariantCulture));
                    }
                    IEnumerable items = null;
                    try { items = Prop(e, "Items")?.GetValue(e) as IEnumerable; } catch { }
                    if (items != null) line += " Items=[" + string.Join(", ", items.Cast<object>().Select(Item)) + "]";
                    Output.WriteLine(line);
                }
                shown = shown && visible;
                if (e is UserControl && e != Page) indent += "  ";
            }
            foreach (var c in VisualTreeHelper.GetChildren(d)) Show(c, shown, indent);
        }

        static string Item(object o)
        {
            var content = o is ContentControl ? ((ContentControl)o).Content : o;
            return content is string ? "\"" + content + "\"" : content is FrameworkElement ? content.GetType().Name : Convert.ToString(content, CultureInfo.InvariantCulture);
        }
    }
}
