/*
 * Sends the current recording by email. It uploads the recording through App.Share, shows progress
 * during the upload, then opens the phone's email composer with a link built from the signed-in
 * user's email and the recording ID. On load the recording is found by matching
 * App.Profile.CurrentSoundID; if none matches, the page hides itself and goes to the main page.
 * The page stores itself in the static Singleton on load, and the send, cancel and completion code
 * drive the progress grid and wait cursor through it. Leaving the page or pressing cancel calls
 * CancelEmailSync, and Back is refused while App.Share reports busy.
 */
using Microsoft.Phone.Tasks;
using VoiceRecorder.Norlalio;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Net.NetworkInformation;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public partial class EmailRecording : PhoneApplicationPage
    {
        /// <summary>
        /// Recording being sent, looked up on load; li_send_Click reads its Duration and ID.
        /// </summary>
        RecordingInfo _current_row;
        private void EmailRecording_Loaded(object sender, RoutedEventArgs e)
        {
            this._current_row = App.Profile.Recordings.Where(row => row.ID == App.Profile.CurrentSoundID).FirstOrDefault();
            if (this._current_row == null)
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
                this.NavigationService.Navigate("/mainpage.xaml"); //only way to get here if app resumed and sound was saved (and app killed)
            }
            // Set even when the page is redirecting away, so Singleton refers to the most recently
            // loaded instance.
            EmailRecording.Singleton = this;
        }

        public static EmailRecording Singleton { get; private set; }
        public EmailRecording()
        {
            InitializeComponent();
            this.ApplicationTitle.Text = App.Info.AppTitle;

            this.Loaded += EmailRecording_Loaded;
            this.li_send.Click += li_send_Click;
            this.btn_cancel.Click += btn_cancel_Click;
        }

        void btn_cancel_Click()
        {
            // Asks App.Share to stop the upload and resets the progress UI straight away rather
            // than waiting for a callback.
            App.Share.CancelEmailSync();
            EmailRecording.Singleton.progress_bar.IsIndeterminate = false;
            EmailRecording.Singleton.grid_progress.Visibility = System.Windows.Visibility.Collapsed;
            EmailRecording.Singleton.control_waitcursor.Stop(false);
        }

        private void txt_to_KeyUp(object sender, KeyEventArgs e)
        {
            // Moving focus to the page takes it off the text box when Enter is pressed.
            if (e.Key == Key.Enter)
                this.Focus();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Stops any upload still running whenever the page is left, whatever the navigation.
            App.Share.CancelEmailSync();
            base.OnNavigatedFrom(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Back is refused while App.Share is busy, so the user has to wait for the upload or
            // cancel it first.
            if (App.Share.IsBusy)
            {
                MessageBox.Show("Allow processing to complete before navigating away");
                e.Cancel = true;
                return;
            }
            base.OnBackKeyPress(e);
        }


        private void li_send_Click()
        {
            try
            {
                // Checked before any UI changes, so a tap while offline leaves the page as it was.
                bool is_net_available = NetworkInterface.GetIsNetworkAvailable();
                if (!is_net_available)
                {
                    MessageBox.Show("Oops, looks like the network is presently not available.  Please try again after you are connected to the internet.");
                    return;
                }

                // A duration of 00:15:30 is 15.5 minutes and is refused, while exactly 15:00 is
                // allowed.
                if (this._current_row.Duration.TotalMinutes > 15)
                {
                    MessageBox.Show("Recordings of this length (> 15 minutes) cannot be sent over email using the current version Pocket Recorder. ");
                    return;
                }

                // The progress grid is shown before the upload starts; the progress callback sets
                // its range on each report.
                EmailRecording.Singleton.progress_bar.IsIndeterminate = false;
                EmailRecording.Singleton.grid_progress.Visibility = System.Windows.Visibility.Visible;
                EmailRecording.Singleton.control_waitcursor.Start("ready...");

                App.Share.SyncWithEmail(_current_row,
                (file_length, completed_length) =>
                {
                    this.progress_bar.Minimum = 0;
                    this.progress_bar.Maximum = file_length;
                    this.progress_bar.Value = completed_length;
                    // The percentage is floored and capped at 100: 512 of 2048 bytes gives 25%,
                    // and 2100 of 2048 gives floor(102.5) = 102, which is shown as 100%.
                    double completed = Math.Floor((double)completed_length / (double)file_length * 100.0);
                    if (completed > 100.0)
                        completed = 100.0;
                    this.txt_percentagecompleted.Text = completed + "%";
                    EmailRecording.Singleton.control_waitcursor.Label = "uploading...";
                    return;
                },
                success =>
                {
                    // The progress UI is reset on both success and failure before the result is
                    // checked.
                    this.progress_bar.IsIndeterminate = false;
                    this.grid_progress.Visibility = System.Windows.Visibility.Collapsed;

                    EmailRecording.Singleton.progress_bar.IsIndeterminate = false;
                    EmailRecording.Singleton.grid_progress.Visibility = System.Windows.Visibility.Collapsed;
                    EmailRecording.Singleton.control_waitcursor.Stop(false);
                    EmailRecording.Singleton.progress_bar.Value = 0;
                    if (success)
                    {
                        // Only a successful upload opens the composer; the body links to the
                        // recording by the user's email and recording ID, so App.Profile.User has
                        // to be set by then.
                        EmailComposeTask ect = new EmailComposeTask()
                        {
                            Subject = "Recording using Pocket Recorder for Windows Phone 7",
                            Body = "http://www.norlalio.com/pocketrecorder/recordings/" + App.Profile.User.Email + "/" + this._current_row.ID.ToString()
                        };
                        ect.Show();
                        return;
                    }
                    MessageBox.Show("Could not send recording, please try again later");

                }
                );
            }
            catch (Exception ex)
            {
                // Errors thrown while starting the upload, such as a missing recording, end up
                // here; errors inside the callbacks do not.
                MessageBox.Show("Could not send recording, please try again later: " + ex.Message);
            }
        }

        private void li_selectcontact_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the platform's email address chooser; any exception from creating or showing
            // it is swallowed.
            try
            {
                EmailAddressChooserTask ct = new EmailAddressChooserTask();
                ct.Completed += (object s, EmailResult ev) =>
                    {
                        var result = ev.TaskResult;
                    };
                ct.Show();
            }
            catch (Exception)
            {
            }
        }
        

    }
}
