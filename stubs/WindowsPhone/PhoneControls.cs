// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): Microsoft.Phone controls: Panorama, Pivot, the application bar.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace Microsoft.Phone.Controls
{
    using System;
    using System.Windows.Controls;

    /// <summary>Items are PanoramaItems; the first is selected once there are items.</summary>
    public class Panorama : ItemsControl
    {
        public object Title { get; set; }
        public object SelectedItem { get { return SelectedObject; } }
        public int SelectedIndex { get { return SelectedIdx; } internal set { Select(value); } }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        internal override bool SelectsFirst { get { return true; } }
        internal override void OnSelectionChanged(SelectionChangedEventArgs e) { var h = SelectionChanged; if (h != null) h(this, e); }
    }

    public class PanoramaItem : ContentControl { public object Header { get; set; } }

    /// <summary>Items are PivotItems; the first is selected once there are items.</summary>
    public class Pivot : ItemsControl
    {
        public object Title { get; set; }
        public object SelectedItem { get { return SelectedObject; } set { int i = Items.IndexOf(value); if (i >= 0) Select(i); } }
        public int SelectedIndex { get { return SelectedIdx; } set { Select(value); } }
        public event SelectionChangedEventHandler SelectionChanged;
        internal override bool SelectsFirst { get { return true; } }
        internal override void OnSelectionChanged(SelectionChangedEventArgs e) { var h = SelectionChanged; if (h != null) h(this, e); }
    }

    public class PivotItem : ContentControl { public object Header { get; set; } }
}

namespace Microsoft.Phone.Shell
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar() { IsVisible = IsMenuEnabled = true; }
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        /// <summary>
        /// Any number of objects can be added here; the phone's application bar holds at most four
        /// icon buttons and rejects more.
        /// </summary>
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public ApplicationBarIconButton() { IsEnabled = true; }
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public event EventHandler Click;
        internal void RaiseClick() { var h = Click; if (h != null && IsEnabled) h(this, EventArgs.Empty); }
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public event EventHandler Click;
        internal void RaiseClick() { var h = Click; if (h != null && IsEnabled) h(this, EventArgs.Empty); }
    }

    /// <summary>The phone's status bar: only its attached IsVisible, kept on the element.</summary>
    public static class SystemTray
    {
        static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(SystemTray), null);
        public static bool GetIsVisible(DependencyObject element) { return (bool)element.GetValue(IsVisibleProperty); }
        public static void SetIsVisible(DependencyObject element, bool isVisible) { element.SetValue(IsVisibleProperty, isVisible); }
    }
}
