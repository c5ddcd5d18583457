/*
 * Lets the user rename and describe the current recording and saves the change to the profile. On
 * load, the recording that matches App.Profile.CurrentSoundID fills the two text boxes; if none
 * matches, the page hides and goes to the main page. Saving writes both fields back, adds the name
 * as a custom label if it is new, saves the profile and navigates back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using VoiceRecorder.Norlalio;
using Microsoft.Phone.BackgroundAudio;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Phone.Tasks;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public partial class SaveRecordingPage : PhoneApplicationPage
    {
        RecordingInfo _current_row;
        public SaveRecordingPage()
        {
            InitializeComponent();
            this.ApplicationTitle.Text = App.Info.AppTitle;
            this.btn_save.Click += btn_save_Click;
            this.txt_filename.KeyDown += new System.Windows.Input.KeyEventHandler(txt_filename_KeyDown);
            this.txt_description.KeyDown += new System.Windows.Input.KeyEventHandler(txt_filename_KeyDown);
            this.Loaded += SaveRecordingPage_Loaded;
        }

        void SaveRecordingPage_Loaded(object sender, RoutedEventArgs e)
        {
            this._current_row = App.Profile.Recordings.Where(item => item.ID == App.Profile.CurrentSoundID).FirstOrDefault();
            if (this._current_row == null)
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
                this.NavigationService.Navigate("/mainpage.xaml"); //only way to get here if app resumed and sound was saved (and app killed)
                return;
            }

            // The description is shown as its ToString value and the name as the recording's
            // alias.
            this.txt_description.Text = this._current_row.Description.ToString();
            this.txt_filename.Text = _current_row.Alias;
        }

        /// <summary>
        /// Shared by both text boxes: Enter moves focus to the page, taking it off the box.
        /// </summary>
        void txt_filename_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
 	        if(e.Key == System.Windows.Input.Key.Enter)
                this.Focus();
        }

        void btn_save_Click()
        {
            // The row is looked up again by CurrentSoundID instead of reusing _current_row; if
            // none is found, nothing is saved but the page still goes back.
            RecordingInfo row = App.Profile.Recordings.Where(item => item.ID == App.Profile.CurrentSoundID).FirstOrDefault();
            if(row != null)
            {
                row.Alias = this.txt_filename.Text;
                row.Description = txt_description.Text;
                // Labels are compared trimmed and lower-cased, so " Meeting " matches an existing
                // "meeting" and adds nothing; a new alias is added exactly as typed, untrimmed.
                string label = App.Profile.CustomLabels.Where(item => item.ToLower().Trim() == row.Alias.ToLower().Trim()).FirstOrDefault();
                if(label == null)
                    App.Profile.CustomLabels.Add(row.Alias);

                App.Profile.Save();
            }

            this.NavigationService.GoBack();
        }
    }
}
