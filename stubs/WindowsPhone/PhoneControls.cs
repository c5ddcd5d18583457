// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): Microsoft.Phone controls: Panorama, Pivot, the application bar.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace Microsoft.Phone.Controls
{
    using System;
    using System.Windows.Controls;

    public class Panorama : ItemsControl
    {
        public object Title { get; set; }
        public object SelectedItem { get { throw null; } }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    public class PanoramaItem : ContentControl { }

    public class Pivot : ItemsControl
    {
        public object Title { get; set; }
        public int SelectedIndex { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;
    }
}

namespace Microsoft.Phone.Shell
{
    using System;
    using System.Collections;

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        IList MenuItems { get; }
    }

    public class ApplicationBarMenuItem
    {
        public bool IsEnabled { get; set; }
    }
}
