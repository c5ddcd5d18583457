/*
 * A user control that shows an image with an optional drop shadow and a wait cursor that runs
 * until the image opens, fails, or a caller stops it. The constructor starts the cursor. When an
 * image opens, its handler stops the cursor unless the image is the placeholder resource. When an
 * image fails, its handler swaps in the default bitmap. MakeInactive, LoadDefaultImage and
 * LoadCompleted let the owner stop the cursor directly. ShowDropShaddow toggles the shadow
 * element, and InternalImage exposes the image so callers can set its Source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class DropShadowImage : UserControl
    {
        /// <summary>
        /// Built once per control in the constructor and reused by LoadDefaultImage and the
        /// ImageFailed handler.
        /// </summary>
        private ImageSource _default_image;

        public DropShadowImage()
        {
            InitializeComponent();


            // The default image, loaded from a URI
            _default_image = new BitmapImage(new Uri("/media/images/mic1.png", UriKind.RelativeOrAbsolute));

            Loaded += (a, b) =>
                {
                };
                

            img_image.ImageOpened += (object a, RoutedEventArgs b) =>
                {
                    BitmapImage aa = img_image.Source as BitmapImage;

                    // The wait cursor keeps running when the opened image is this placeholder
                    // resource, so it stays up until the real image arrives.
                    if (aa == null || aa.UriSource == null || aa.UriSource.ToString() !=  "/Quadezo.WindowsPhone.Framework;component/Media/large_mobile_icon.png")
                    {
                        control_waitcursor.Stop(false);
                    }
                };


            img_image.ImageFailed += (a, b) =>
                {
                    LoadDefaultImage();
                    control_waitcursor.Stop(false);
                };

            img_image.Loaded += (a, b) =>
                {
                };

            // Started after all handlers are attached, so an open or a failure on img_image has a
            // running cursor to stop.
            control_waitcursor.Start();

        }

        public void MakeInactive()
        {
            control_waitcursor.Stop(false);

            // Collapses only the image; the shadow element keeps whatever visibility
            // ShowDropShaddow last gave it.
            img_image.Visibility = Visibility.Collapsed;
        }

        public void LoadDefaultImage()
        {
            img_image.Source = _default_image;
            control_waitcursor.Stop(false);
        }

        public void LoadCompleted()
        {
            control_waitcursor.Stop(false);
        }

        bool _showdropshaddow = true;

        /// <summary>
        /// The field starts true, but only the setter changes the shadow's visibility, so the
        /// shadow looks as the XAML declares it until this property is set.
        /// </summary>
        public bool ShowDropShaddow
        {
            get
            {
                return _showdropshaddow;
            }

            set
            {
                _showdropshaddow = value;

                if (_showdropshaddow)
                {
                    img_dropshadow.Visibility = Visibility.Visible;
                }
                else
                {
                    img_dropshadow.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Exposes the inner Image so callers can set Source directly; opening or failing then
        /// drives the handlers wired in the constructor.
        /// </summary>
        [Category("Image")]
        public Image InternalImage
        {
            get
            {
                return img_image;
            }
        }

    }
}
