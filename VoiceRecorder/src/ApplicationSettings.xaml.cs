/*
 * Lets the user edit the settings kept in App.Profile. The Loaded handler copies profile values
 * into the checkboxes and the server address box, and Save copies them back and calls
 * App.Profile.Save. Save runs both on the back key and on navigating away, so edits are written
 * without a separate save button. Pressing Enter in the address box or in the register control
 * moves focus to the page. The add-server link opens the connection management page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public partial class ApplicationSettings : PhoneApplicationPage
    {
        public ApplicationSettings()
        {
            InitializeComponent();
            picot_root.Title = App.Info.AppTitle + " | Settings";
            Loaded += ApplicationSettings_Loaded;
            txt_serveraddress.KeyDown += txt_serveraddress_KeyDown;
            li_addserver.Click +=li_addserver_Click;

            // Moving focus to the page takes it off the register control's text input, which on
            // the phone closes the on-screen keyboard.
            control_register.EnterHit += () =>
                {
                    this.Focus();
                };
            control_register.LoggedIn += control_register_LoggedIn;
        }

        void control_register_LoggedIn()
        {
      
        }

        void li_addserver_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate("/manageconnection.xaml");
        }

        void txt_serveraddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Same focus move as the register control's Enter handler, applied to the server
            // address box.
            if (e.Key == Key.Enter)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Saving here covers every way of leaving the page, including navigation started by the
        /// add-server link.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
           
            Save();
            base.OnNavigatedFrom(e);
        }

        void ApplicationSettings_Loaded(object sender, RoutedEventArgs e)
        {
            this.chk_autostopbackgroundmusic.IsChecked = App.Profile.StopBackgroundMusic;
            this.chk_keeprunning.IsChecked = App.Profile.KeepRunning;
            this.chk_promptappend.IsChecked = App.Profile.PromptAppend;
            this.chk_promptprepend.IsChecked = App.Profile.PromptPrepend;
            this.chk_prompttrim.IsChecked = App.Profile.PromptTrim;
            this.chk_promptdelete.IsChecked = App.Profile.PromptDelete;
            this.chk_nonerror.IsChecked = App.Profile.PromptNonErrors;
            this.chk_autofailover.IsChecked = App.Profile.AutoFailoverToMediaPlayer;
            this.chk_clearaftersync.IsChecked = App.Profile.DeleteOnSync;
            this.txt_serveraddress.Text = App.Profile.SyncServerAddress;
            this.chk_flipui.IsChecked = App.Profile.FlipUI;
            this.chk_dimlightsonrecord.IsChecked = App.Profile.DimLightsWhileRecording;
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Save runs before the overlay check, so the profile is written even when the press
            // only closes the email overlay and the page stays open.
            Save();
            if (control_register.txt_email.OverlayShowing)
            {

                // Cancelling the back press keeps this page on screen; only the overlay closes.
                e.Cancel = true;
                control_register.txt_email.CloseOverlay();
            }
            else
            {
                base.OnBackKeyPress(e);
            }
        }

        /// <summary>
        /// Each checkbox is read through IsChecked.Value, so each must hold true or false rather
        /// than null at this point. The address text is stored exactly as typed.
        /// </summary>
        void Save()
        {
            App.Profile.FlipUI = chk_flipui.IsChecked.Value;
            App.Profile.StopBackgroundMusic = this.chk_autostopbackgroundmusic.IsChecked.Value;
            App.Profile.KeepRunning = this.chk_keeprunning.IsChecked.Value;
            App.Profile.PromptAppend = this.chk_promptappend.IsChecked.Value;
            App.Profile.PromptPrepend = this.chk_promptprepend.IsChecked.Value;
            App.Profile.PromptTrim = this.chk_prompttrim.IsChecked.Value;
            App.Profile.PromptDelete = this.chk_promptdelete.IsChecked.Value;
            App.Profile.PromptNonErrors = this.chk_nonerror.IsChecked.Value;
            App.Profile.AutoFailoverToMediaPlayer = this.chk_autofailover.IsChecked.Value;
            App.Profile.DeleteOnSync = this.chk_clearaftersync.IsChecked.Value;
            App.Profile.SyncServerAddress = txt_serveraddress.Text;
            App.Profile.DimLightsWhileRecording = this.chk_dimlightsonrecord.IsChecked.Value;

            App.Profile.Save();
        }
    }
}
