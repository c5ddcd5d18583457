/*
 * Lets the user change settings for the currently selected recording: relabel it with a preset or
 * custom alias, pin it to the phone's media history with a rendered image, or open the trim and
 * custom-label pages. LoadRow looks up the recording whose ID equals App.Profile.CurrentSoundID
 * and stores it in _current_row, which the tap handlers then read. LoadRow runs on navigation and
 * on several Loaded events, and each run also rebuilds the custom alias entries. An alias tap
 * writes into the shared profile and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace VoiceRecorder
{
    public partial class RecordingOptions : PhoneApplicationPage
    {
        /// <summary>
        /// Set by LoadRow; null until a lookup succeeds and again whenever no recording matches the
        /// current ID.
        /// </summary>
        RecordingInfo _current_row = null;
        
        public RecordingOptions()
        {
            InitializeComponent();
            this.panorama_root.Title = App.Info.AppTitle + " | Recording Options";
            this.Loaded += new RoutedEventHandler(RecordingOptions_Loaded);
            this.list_comonaliases.SelectionChanged += new SelectionChangedEventHandler(list_comonaliases_SelectionChanged);
            this.li_trimmemo.MouseLeftButtonUp += new MouseButtonEventHandler(li_trimmemo_MouseLeftButtonUp);
            this.list_comonaliases.MouseLeftButtonUp += new MouseButtonEventHandler(list_comonaliases_MouseLeftButtonUp);
            this.li_pin.MouseLeftButtonUp += new MouseButtonEventHandler(li_pin_MouseLeftButtonUp);
            this.li_custom.MouseLeftButtonUp += new MouseButtonEventHandler(li_custom_MouseLeftButtonUp);
            
            // Fills the custom entries before the first load; LoadRow rebuilds them again later.
            ListCustomLabels();
        }

        void ListCustomLabels()
        {
            // Each item is paired with its Tag string so that entries added by an earlier call,
            // tagged "custom", can be found and removed first; without this, repeated calls would
            // duplicate them.
            var filterItems = from item in this.list_comonaliases.Items
                              select new { item = item, type = (item as FrameworkElement).Tag as string };
            
            filterItems = filterItems.Where(a => a.type == "custom");
            // ToList captures the matches before removal, so the loop does not enumerate Items
            // while changing it.
            var custom_items = filterItems.Select(a => a.item as ListBoxItem).ToList();

            foreach(ListBoxItem x in custom_items)
               this.list_comonaliases.Items.Remove(x);

            ListBoxItem _newItem;

            foreach (string tag in App.Profile.CustomLabels)
            {
                _newItem = new ListBoxItem();
                _newItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _newItem.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Marks the entry for removal on the next rebuild, and because the tag is not
                // null, the alias handler leaves the recording's description unchanged for it.
                _newItem.Tag = "custom";
                _newItem.Width = 396;
                _newItem.FontSize =(double)this.Resources["PhoneFontSizeExtraLarge"];
                _newItem.FontFamily = new System.Windows.Media.FontFamily("Segoe WP Light");
                _newItem.Content = tag;
                this.list_comonaliases.Items.Add(_newItem);
            }
        }
        
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
        }

        void li_custom_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri("/saverecordingpage.xaml", UriKind.Relative);

            this.NavigationService.Navigate(uri);            
        }

        void li_pin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Writes the alias into control_apicon so the rendered image shows it.
                this.control_apicon.txt_alias.Text = _current_row.Alias;

                WriteableBitmap wb = new WriteableBitmap(this.control_apicon, null);

                var imagestream = new MemoryStream();
                // Encodes the rendered control as a 173 by 173 JPEG at quality 100, then rewinds
                // the stream so it is read from the start.
                wb.SaveJpeg(imagestream, 173, 173, 0, 100);
                imagestream.Seek(0, SeekOrigin.Begin);

                var mediaHistoryItem = new Microsoft.Devices.MediaHistoryItem();
                mediaHistoryItem.ImageStream = imagestream;
                mediaHistoryItem.Source = "";
                mediaHistoryItem.Title = _current_row.Alias;
                // The "vr" context entry carries the recording ID as a string.
                mediaHistoryItem.PlayerContext.Add("vr", _current_row.ID.ToString());

                Microsoft.Devices.MediaHistory.Instance.WriteRecentPlay(mediaHistoryItem);
            }
            catch (Exception me)
            {
                // Any failure while rendering or writing the history item ends up in this single
                // message.
                MessageBox.Show("Could not save document" + me.Message);
            }
        }

        void list_comonaliases_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A tap can arrive when no item is selected, or when no recording was found.
            if (this.list_comonaliases.SelectedItem == null || _current_row == null)
                return;

            ListBoxItem _selected = this.list_comonaliases.SelectedItem as ListBoxItem;
            // The alias text comes from the item's Content.
            string _selected_alias = _selected.Content.ToString();
            string _selected_type = _selected.Tag as string;

            _current_row.Alias = _selected.Content.ToString();

            // A null Tag replaces the description with fixed text; entries tagged "custom" keep
            // the existing one.
            if (_selected_type == null)
                _current_row.Description = "A predefined alias has been used to label this recording.  To enter your own description use the 'Custom' alias type.";

            // The row is an object in the profile's Recordings list, so saving the profile stores
            // the new alias.
            App.Profile.Save();

            this.txt_alias.Text = _current_row.Alias;

            // Reloads the row and rebuilds the custom entries after the change.
            LoadRow();
        }
      
        void li_trimmemo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_current_row == null)
                return;

            // The limit is strict: 15.5 minutes is rejected, while exactly 15 minutes goes on to
            // the trimmer.
            if (_current_row.Duration.TotalMinutes > 15)
            {
                MessageBox.Show("Recordings of this length (> 15 minutes) cannot be edited using the current version " + App.Info.AppTitle + " . You can sync this file to your computer (Requires SyncServer) and edit there.");
                return;
            }

            Uri uri = new Uri("/RecordingTrimmer.xaml", UriKind.Relative);

            this.NavigationService.Navigate(uri);            
        }
        
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            LoadRow();
        }

        void list_comonaliases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
        }

        void RecordingOptions_Loaded(object sender, RoutedEventArgs e)
        {
            LoadRow();
        }

        void LoadRow()
        {
            // FirstOrDefault returns null when no ID matches; if IDs repeat, the first match wins.
            _current_row = (from item in App.Profile.Recordings
                            where item.ID == App.Profile.CurrentSoundID
                            select item).FirstOrDefault();
            
            if (_current_row == null)
            {
                MessageBox.Show("Cannot retrieve current recording.  Use back button to return to the main page.");
                return;
            }

            this.txt_alias.Text = _current_row.Alias;

            ListCustomLabels();

            // Forces a layout pass so the panorama reflects the new alias and the rebuilt list.
            this.panorama_root.UpdateLayout();
        }

        /// <summary>
        /// Each of these Loaded handlers repeats the lookup, so a missing recording shows one
        /// message per failing call.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            LoadRow();
        }

        private void PanoramaItem_Loaded(object sender, RoutedEventArgs e)
        {
            LoadRow();
        }
    }

   
}
