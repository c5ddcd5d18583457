/*
 * Drives a page that uploads recordings to a sync server and shows progress for each file. On
 * load, the presence of a mode key in the query picks either a sync of the profile's current
 * recording or a sync of all recordings. The sync button then toggles between starting that action
 * and cancelling it. The _syncing flag is shared by the button, the back-key guard and the
 * completion callbacks, and cancelling works by clearing App.Share.ShouldSync. With DeleteOnSync
 * set, the all-recordings sync deletes each recording once it has been uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Quadezo.WindowsPhone.Framework;
using Quadezo.Silverlight.Framework;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Phone.Shell;
using VoiceRecorder.SyncServer;
using System.ServiceModel;

namespace VoiceRecorder
{
    public partial class ShareRecording : PhoneApplicationPage
    {
        /// <summary>
        /// Points at the most recently constructed page.
        /// </summary>
        public static ShareRecording Singleton { get; private set; }

        public ShareRecording()
        {
            InitializeComponent();

            // The wait cursor starts stopped. The sync button starts it.
            control_waitcursor.Stop(false);

            this.Loaded += ShareRecording_Loaded;

            btn_syncserver.Click += () => {

                // During a sync the same button cancels. When DeleteOnSync is on the user must
                // confirm first, and choosing Cancel in that dialog keeps the sync running.
                if (_syncing)
                {
                    //stop sync
                    if (App.Profile.DeleteOnSync && MessageBox.Show("You have " + App.Info.AppTitle + " configured to delete recordings during sync.  If you cancel, you will have no way of recovering recordings that have been removed. Continue?", "Recordings have been deleted!", MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    btn_syncserver.Text = "Sync with server";
                    _syncing = false;

                    
                    grid_syncfeedback.Visibility = System.Windows.Visibility.Collapsed;
                    // The upload stops after the chunk in flight and its completion callback never
                    // runs, so the UI is reset here instead.
                    App.Share.ShouldSync = false;
                    control_waitcursor.Stop(false);
                    MessageBox.Show("Sync cancelled");
                }
                else
                {
                    control_waitcursor.Start();
                    
                    //start sync
                    SyncAction.Invoke();
                }
            };

            // Opens the page for managing server connections.
            li_addserver.Click += (s, e) =>
            {
                this.NavigationService.Navigate("/manageconnection.xaml");
            };

            ShareRecording.Singleton = this;

            // Enter moves focus to the page, away from the address box.
            txt_address.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    this.Focus();
                }
            };
        }
        /// <summary>
        /// Back navigation is refused for as long as _syncing is true.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (_syncing)
            {
                e.Cancel = true;
                MessageBox.Show("Please wait for sync to complete.");
            }
            else
            {
                base.OnBackKeyPress(e);
            }
        }
        /// <summary>
        /// Assigned in the Loaded handler and invoked by the sync button.
        /// </summary>
        Action SyncAction;

        private void PerformSyncItem()
        {
            list_recordings.Items.Clear();
            grid_syncfeedback.Visibility = System.Windows.Visibility.Visible;
            btn_syncserver.Text = "Cancel sync";
            _syncing = true;

            // The UI was switched to the syncing state before this check, so a blank address has
            // to roll it back here.
            if (String.IsNullOrEmpty(txt_address.Text.Trim()))
            {
                control_waitcursor.Stop(false);
                _syncing = false;
                btn_syncserver.Text = "Sync with server";
                MessageBox.Show("Please indicate the name of your sync target first, you can do this in the settings page.");
                return;
            }

            string server_address = String.Format("http://{0}/sync", txt_address.Text.Trim());


            List<RecordingInfo> targets = new List<RecordingInfo>();

            // Only the current recording is sent, and this PartCompleted only lists it and never
            // deletes it.
            targets.Add(_current_row);

            // The progress range is reset on every report, so the bar tracks the file named in
            // that callback.
            Action<String, long, int> ChunkCompleted = (file_name, file_length, bytes_processed) =>
            {
                this.txt_information.Text = "Processing " + file_name;
                this.progress_uploadprogress.Minimum = 0;
                this.progress_uploadprogress.Maximum = file_length;
                this.progress_uploadprogress.Value = bytes_processed;
            };

            Action<String, RecordingInfo> PartCompleted = (file_name, row) =>
            {
                this.list_recordings.Items.Add(file_name);
            };

            App.Share.SyncWithServer(
                targets,
                server_address,
                ChunkCompleted,
                PartCompleted,
                (success) =>
                {
                    if (success)
                    {
                        txt_information.Text = "Sync completed";
                        _syncing = false;
                        btn_syncserver.Text = "Sync with server";
                        control_waitcursor.Stop(false);
                    }
                    else
                    {
                        control_waitcursor.Stop(false);
                        _syncing = false;
                        btn_syncserver.Text = "Sync with server";
                        txt_information.Text = "Sync failed!";
                        // A failure clears the list of files that were reported as done.
                        list_recordings.Items.Clear();
                        MessageBox.Show(String.Format("Could not Sync with server [{0}].  Ensure that the Sync software is running on that machine", txt_address.Text.Trim()));
                    }
                }
            );
        }
        private void PerformSyncAll()
        {
            list_recordings.Items.Clear();
            grid_syncfeedback.Visibility = System.Windows.Visibility.Visible;
            btn_syncserver.Text = "Cancel sync";
            _syncing = true;

            // Unlike the single-item sync, this takes the address saved in the profile rather than
            // the text box.
            var server_address = String.Format("http://{0}/sync", App.Profile.SyncServerAddress.Trim());


            // Recordings are sent oldest first by creation date. ToList makes a separate list, so
            // deletions from the profile during the sync leave the targets intact.
            var targets = App.Profile.Recordings
                .Select(item => new { item, created = DateTime.Parse(item.CreateDate.ToString()) })
                    .OrderBy(a => a.created)
                    .Select(a => a.item)
                    .ToList();

            Action<String, long, int> ChunkCompleted = (file_name, file_length, bytes_processed) =>
            {
                this.txt_information.Text = "Processing " + file_name;
                this.progress_uploadprogress.Minimum = 0;
                this.progress_uploadprogress.Maximum = file_length;
                this.progress_uploadprogress.Value = bytes_processed;
            };

            Action<String, RecordingInfo> PartCompleted = (file_name, row) =>
            {
                // Files appear in the list in upload order, as each one finishes.
                this.list_recordings.Items.Add(file_name);

                // Each recording is deleted only after all its chunks were sent, and PartCompleted
                // runs only while no chunk has failed.
                if (App.Profile.DeleteOnSync)
                {
                    DoDelete(row);
                }

            };

            App.Share.SyncWithServer(
                targets,
                server_address,
                ChunkCompleted,
                PartCompleted,
                (success) =>
                {
                    if (success)
                    {
                        txt_information.Text = "Sync completed";
                        _syncing = false;
                        btn_syncserver.Text = "Sync with server";
                        control_waitcursor.Stop(false);
                    }
                    else
                    {
                        control_waitcursor.Stop(false);
                        _syncing = false;
                        btn_syncserver.Text = "Sync with server";
                        // On failure the list of already synced files stays visible.
                        MessageBox.Show(String.Format("Could not Sync with server [{0}].  Ensure that the Sync software is running on that machine", App.Profile.SyncServerAddress));
                    }
                }
            );
        }

        private RecordingInfo _current_row;
        private String _file_path;
        /// <summary>
        /// True from the start of a sync until its completion callback or a cancel.
        /// </summary>
        bool _syncing;

        
        private void ShareRecording_Loaded(object sender, RoutedEventArgs e)
        {
            // The presence of the mode key, not its value, selects the all-recordings sync.
            if (this.NavigationContext.QueryString.ContainsKey("mode"))
            {
                //perform sync all
                SyncAction = () => {
                    PerformSyncAll();
                };

                this.txt_address.Text = App.Profile.SyncServerAddress;
            }
            else
            {
                //perform single item sync
                SyncAction = () =>
                {
                    PerformSyncItem();
                };

                // Finds the recording whose ID equals the profile's CurrentSoundID. With no match
                // the handler returns before filling the address box.
                _current_row = (from row in App.Profile.Recordings where row.ID == App.Profile.CurrentSoundID select row).FirstOrDefault();
                if (_current_row == null) return;

                _file_path = _current_row.Location;

                this.txt_address.Text = App.Profile.SyncServerAddress;
            }
            
        }

        /// <summary>
        /// Deletes the audio file at Location and the ID-named .raw file if one exists, then
        /// removes the entry from the profile and saves. Exceptions are caught and ignored, and a
        /// failure before Remove leaves the profile entry in place.
        /// </summary>
        private void DoDelete(RecordingInfo item)
        {
            if (item == null)
            {
                return;
            }
            try
            {
                String raw_path = item.ID + ".raw";
                String wav_path = item.Location;
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                storage.DeleteFile(wav_path);
                if (storage.FileExists(raw_path))
                {
                    storage.DeleteFile(raw_path);
                }
                App.Profile.Recordings.Remove(item);
                App.Profile.Save();
            }
            catch (Exception)
            {
            }
        }
    }
}
