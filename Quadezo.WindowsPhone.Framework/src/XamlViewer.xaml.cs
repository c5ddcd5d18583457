/*
 * A user control that renders a XAML string as ad content, or shows a no-feature text when there
 * is none. Setting Xaml parses the string with XamlReader into a UserControl, places it in
 * LayoutRoot, stops the wait cursor and begins the element's loaded_animation storyboard if it has
 * one. A null parse result or a parse exception falls back to NoAd. GetAd clears the content and
 * restarts the cursor while a new string is awaited. A press followed by a release raises Click,
 * but only while _noad is false, that is, after content has rendered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using
 Microsoft.Phone.Controls;
using System.ComponentModel;
using System.Windows.Markup;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class XamlViewer : UserControl
    {
        private UserControl _element;

        string _xaml;
        /// <summary>
        /// Set by a press on the control and cleared when the pointer leaves, so a press that drags
        /// off and comes back does not raise Click on release.
        /// </summary>
        bool _isdown;


        public XamlViewer()
        {
            InitializeComponent();


            Loaded += new RoutedEventHandler(XamlViewer_Loaded);
            MouseLeftButtonDown += new MouseButtonEventHandler(XamlViewer_MouseLeftButtonDown);
            MouseLeftButtonUp += new MouseButtonEventHandler(XamlViewer_MouseLeftButtonUp);
            MouseLeave += new MouseEventHandler(XamlViewer_MouseLeave);

        }

        void XamlViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            _isdown = false;
        }

        void XamlViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isdown && !_noad)
            {
                if (Click != null)
                    Click();
            }
        }

        void XamlViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isdown = true;
        }

        public event Action Click;

        // Xaml
        [Category("Common Properties")]
        public string Xaml
        {
            get
            {
                return _xaml;
            }

            set
            {
                _xaml = value;

                RenderUI();
            }
        }

        // UI
        void RenderUI()
        {
            // A null or empty Xaml leaves the current content, the cursor and _noad unchanged.
            if (!String.IsNullOrEmpty(this.Xaml))
            {
                try
                {
                    // Parse the xaml
                    _element = XamlReader.Load(_xaml) as UserControl;

                    // A root of any type other than UserControl becomes null through the as cast
                    // and is handled like missing content.
                    if (_element != null)
                    {
                        if (_element != LayoutRoot.Child)
                        {
                            txt_nofeature.Visibility = Visibility.Collapsed;

                            LayoutRoot.Child = _element;

                            control_waitcursor.Stop(false);

                            // Start its loaded_animation, if it has one
                            Storyboard loaded_animation = _element.Resources["loaded_animation"] as Storyboard;

                            if (loaded_animation != null)
                                loaded_animation.Begin();

                            _noad = false;
                        }
                    }
                    else
                    {
                        NoAd();
                    }
                }
                catch (Exception ex)
                {
                    // The parse error is shown to the user in a message box before the fallback.
                    MessageBox.Show(ex.Message);

                    // 1-NO feature
                    NoAd();
                }

                control_waitcursor.Stop(false);
            }
        }

        void XamlViewer_Loaded(object sender, RoutedEventArgs e)
        {

        }

        // NO Feature
        public void NoAd()
        {
            control_waitcursor.Stop(false);

            txt_nofeature.Visibility = Visibility.Visible;

            _noad = true;
        }

        // waiting for ad
        public void GetAd()
        {
            txt_nofeature.Visibility = Visibility.Collapsed;
            // Clearing the child also means the next render compares against null, so the new
            // element is always placed.
            LayoutRoot.Child = null;
            control_waitcursor.Start();
        }

        /// <summary>
        /// Starts true so Click stays silent until a XAML string has rendered; NoAd sets it back to
        /// true.
        /// </summary>
        bool _noad = true;

    }
}
