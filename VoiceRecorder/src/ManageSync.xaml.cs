/*
 * Offers the sync choices, which are sharing to the local computer and sending by email, and
 * blocks both in trial mode with an offer to open the app's marketplace page. The Loaded handler
 * picks the share target from the query string. Email also needs a signed-in user, and otherwise
 * goes through the login page with a route back to the email page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Quadezo.WindowsPhone.Framework;
using Microsoft.Phone.Shell;

namespace VoiceRecorder
{
    public partial class ManageSync : PhoneApplicationPage
    {
        /// <summary>
        /// Stays empty until the Loaded handler sets it. The local computer button navigates to
        /// whatever it holds.
        /// </summary>
        private string _synctarget = "";
        public ManageSync()
        {
            InitializeComponent();
            ApplicationTitle.Text = App.Info.AppTitle;
            Loaded += ManageSync_Loaded;
            btn_sendemail.Click += btn_sendemail_Click;
            btn_localcomputer.Click += btn_localcomputer_Click;
        }

        void btn_localcomputer_Click()
        {
            // In trial mode, OK on the prompt opens the marketplace detail page, and Cancel does
            // nothing.
            if (App.IsTrial)
            {
                if (MessageBox.Show(String.Format("You can only make recordings in Trial Mode, purchase {0}?", App.Info.AppTitle), "Trial Mode Notification", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask detailstask = new MarketplaceDetailTask();
                    detailstask.Show();
                }
            }
            else
            {
                this.NavigationService.Navigate(_synctarget);
            }
        }

        void btn_sendemail_Click()
        {
            if (App.IsTrial)
            {
                if (MessageBox.Show(String.Format("You can only make recordings in Trial Mode, purchase {0}?", App.Info.AppTitle), "Trial Mode Notification", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask detailstask = new MarketplaceDetailTask();
                    detailstask.Show();
                }
            }
            else
            {
                // A null App.Profile.User sends the user to log in first. The route parameter then
                // carries them to the email page after login.
                if (App.Profile.User != null)
                {
                    this.NavigationService.Navigate("/emailrecording.xaml");
                }
                else
                {
                    this.NavigationService.Navigate("/loginorregisterpage.xaml?route=/emailrecording.xaml");
                }
            }
        }

        void ManageSync_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the presence of the "mode" key matters, not its value. With it, the target adds
            // mode=all and the email button is hidden.
            if (NavigationContext.QueryString.ContainsKey("mode"))
            {
                _synctarget = "/sharerecording.xaml?mode=all";

                btn_sendemail.Visibility = Visibility.Collapsed;
            }
            else
            {
                _synctarget = "/sharerecording.xaml";
            }
        }
    }
}
