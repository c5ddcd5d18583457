/*
 * Hosts the identity control used to sign in or register. After a login, it forwards to the page
 * named by the "route" query value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public partial class LoginOrRegisterPage : PhoneApplicationPage
    {
        public LoginOrRegisterPage()
        {
            InitializeComponent();
            ApplicationTitle.Text = App.Info.AppTitle;

            control_identity.LoggedIn += control_identity_LoggedIn;
            control_identity.EnterHit += () =>
                {
                    this.Focus();
                };
        }

        /// <summary>
        /// Without a route key, the page stays where it is after login. For example, ManageSync
        /// opens /loginorregisterpage.xaml?route=/emailrecording.xaml, so a login here then goes on
        /// to /emailrecording.xaml.
        /// </summary>
        void control_identity_LoggedIn()
        {
            if (NavigationContext.QueryString.ContainsKey("route"))
            {
                string url = NavigationContext.QueryString["route"];

                this.NavigationService.Navigate(url);
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Only an open email overlay cancels the press. Otherwise e.Cancel stays false and the
            // default back navigation goes ahead.
            if (control_identity.txt_email.OverlayShowing)
            {
                control_identity.txt_email.CloseOverlay();
                e.Cancel = true;
            }
        }
    }
}
