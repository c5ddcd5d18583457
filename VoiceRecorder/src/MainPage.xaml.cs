/*
 * Drives the voice recorder's main page. Microphone buffers are appended to a temporary file in
 * isolated storage, and on stop a BackgroundWorker copies that file into a new WAV file and a
 * matching raw file, then adds a RecordingInfo entry to App.Profile. Pausing stops the microphone
 * but keeps the temp file, which resume reopens in append mode and MainPage_Loaded treats as a
 * paused session. The page also lists and filters saved recordings and flips into a detail view
 * for one of them. Playback, editing and syncing are handed to other pages, and an ad is refreshed
 * every minute and routed by type when tapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;
using System.Windows.Navigation;
using Quadezo.WindowsPhone.Framework;
using Microsoft.Phone.Tasks;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.ServiceModel;

namespace VoiceRecorder
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region Constants
        /// <summary>
        /// One bar per grid column. The constructor builds exactly this many rectangles and
        /// OnStopRecordingClick resets the same count.
        /// </summary>
        internal const int VISUALIZATION_WIDTH = 100;        //The graph on top is 100 pixels long.
        /// <summary>
        /// Used as a stride, not a rate: Default_BufferReady takes every 96th byte of a buffer for
        /// one bar. With the 9600-byte blocks that Save assumes, 9600 / 96 = 100, exactly one value
        /// per bar.
        /// </summary>
        internal const int SAMPLE_RATE = 96;                 //Right now the sample rate is at 96
        internal const int BAR_WIDTH = 3;
        /// <summary>
        /// Milliseconds per microphone buffer. Each BufferReady adds this much to _record_time, and
        /// resume and CreateWaveFile convert byte counts back to time in units of this value.
        /// </summary>
        internal const int BUFFER_DURATION = 300;            //this is how often we update the micrphone buffer.
        /// <summary>
        /// Temporary capture file in isolated storage. If it exists when the page loads, the page
        /// starts in the paused state.
        /// </summary>
        internal const string TEMP_BUFFER_NAME = "temp.buffer";
        #endregion

        #region Variables
        /// <summary>
        /// Set at the end of MainPage_Loaded. Until then OnBackKeyPress leaves back navigation to
        /// the default behavior.
        /// </summary>
        bool _isloaded = false;
        DispatcherTimer _ad_timer;

        /// <summary>
        /// Type and payload of the current ad, filled by App.ProcessAd. control_adviewer.Click
        /// switches on the type and uses the payload as a page path, marketplace id or web address.
        /// </summary>
        string _ad_type;
        string _ad_data;
        /// <summary>
        /// Sent to RegisterAdClickAsync whenever the ad is tapped.
        /// </summary>
        string _ad_id;
        #region Recording
        DispatcherTimer _dt;                //Used to updates the XNA subsystem

        //Used for playback
        DispatcherTimer _playtimer;		    //Used to fire Playback events
        /// <summary>
        /// Sized in the constructor to hold exactly one BufferDuration of microphone data. It is
        /// reused for every BufferReady and cleared by StartRecording.
        /// </summary>
        byte[] _buffer;                     //used to store recording bytes
        /// <summary>
        /// Elapsed capture time. It advances by BUFFER_DURATION per buffer, is rebuilt from the
        /// temp file size on resume, and is zeroed on a fresh start and after a stop.
        /// </summary>
        TimeSpan _record_time;              //For adding recording time.

        TimeSpan _recorded_item_duration;   //used to store the duration of the currently selected item

        bool _in_recordingcontextmode;      //true if we are setting the recording properties, if not we are in the list mode.
        #endregion
        #region Playback
        bool _playing;                                                  //are we currently playing
        /// <summary>
        /// Open stream on TEMP_BUFFER_NAME. It is created on start, reopened for append on resume
        /// and written by Default_BufferReady. Save closes it and reopens it for reading.
        /// </summary>
        IsolatedStorageFileStream _raw_file_buffer;
        SoundEffectInstance sei;
        /// <summary>
        /// Invoked before leaving the detail view, deleting, restarting or moving to the next
        /// recording. Every call site checks it for null first.
        /// </summary>
        Action replay_action;
        #endregion
        #region Display Items
        /// <summary>
        /// Total number of saved recordings as of the last LoadRecordings. btn_record_Click
        /// compares it with the trial limit.
        /// </summary>
        int _recordings = 0;
        double _rolling_avg = 0;            //rolling average for the recorgin visualization

        /// <summary>
        /// Scale from folded byte value to bar height. A folded value can reach 128, and 128 *
        /// 0.78125 = 100 pixels, the full graph height.
        /// </summary>
        internal static double Visualizaton_Pixel_Size = 0.78125;
        Rectangle[] _rectangles;            //used to display the visualization bar for recording.
        Color _color;
        /// <summary>
        /// Set when a user-started recording begins; the alias is a formatted timestamp that
        /// CreateWaveFile uses to name the saved entry.
        /// </summary>
        Guid _latest_recording_id;
        string _latest_recording_alias;
        #endregion
        int _recording_part_limit;
        #endregion
        /// <summary>
        /// True between a press and a release on the trim canvas, so MouseMove only tracks while
        /// the finger is down.
        /// </summary>
        bool _panning;
        /// <summary>
        /// True while a capture is paused and its temp file kept. btn_pause_Click toggles on it,
        /// and the lock-screen handler checks it.
        /// </summary>
        bool _ispaused;
        /// <summary>
        /// OnStartRecordingClick resets this to 1 for a user-started recording and increments it
        /// for an automatic continuation.
        /// </summary>
        int _part_count = 1;
        /// <summary>
        /// Wires every handler, starts the ad rotation and the XNA update timer, sizes the
        /// microphone buffer and builds the bar graph.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            panorama.Title = App.Info.AppTitle;
            btn_buy.Click += btn_buy_Click;

            //load ad's if any
            _ad_timer = new DispatcherTimer();
            _ad_timer.Interval = TimeSpan.FromMinutes(1);   //select a new advertisement every minute.
            // Each tick requests a fresh ad, then either shows it and remembers its type, payload
            // and id, or clears the viewer.
            _ad_timer.Tick += new EventHandler(delegate(object a, EventArgs b)
            {
                App.ProcessAd((xaml, data, type, ad_id) =>
                {
                    control_adviewer.Xaml = xaml;
                    _ad_data = data;
                    _ad_type = type;
                    this._ad_id = ad_id;
                },

                () =>
                {
                    control_adviewer.NoAd();
                });
            });

            // The same request runs once right away, so the first ad does not wait for the first
            // one-minute tick.
            App.ProcessAd((xaml, data, type, ad_id) =>
            {
                control_adviewer.Xaml = xaml;
                _ad_data = data;
                _ad_type = type;
                this._ad_id = ad_id;
            },

            () =>
            {
                control_adviewer.NoAd();
            });
            control_adviewer.GetAd();
            _ad_timer.Start();

            // When the screen locks during an active, unpaused capture, the pause handler runs as
            // if its button were tapped. This stops the microphone and keeps the temp file so the
            // session can be resumed.
            App.RootFrame.Obscured += new EventHandler<ObscuredEventArgs>(delegate(object a, ObscuredEventArgs b)
            {
                if (b.IsLocked && !_ispaused && Microphone.Default.State == MicrophoneState.Started)
                {
                    this.btn_pause_Click(null, null);
                }
            });

            // Every edit is copied straight to App.EmergencySyncServer, so no separate save step
            // exists for this field.
            txt_syncserver.TextChanged += new System.Windows.Controls.TextChangedEventHandler(delegate(object a, TextChangedEventArgs b)
                {
                    App.EmergencySyncServer = txt_syncserver.Text;
                });

            #region trim controls
            this.canvas_trimmer.MouseLeftButtonUp += new MouseButtonEventHandler(canvas_trimmer_MouseLeftButtonUp);
            this.canvas_trimmer.MouseLeftButtonDown += new MouseButtonEventHandler(canvas_trimmer_MouseLeftButtonDown);
            this.canvas_trimmer.MouseMove += new MouseEventHandler(canvas_trimmer_MouseMove);
#endregion


            // XNA types such as Microphone and SoundEffectInstance need FrameworkDispatcher.Update
            // to be pumped regularly in a Silverlight app. This timer does that for the life of
            // the page.
            _dt = new DispatcherTimer();
            _dt.Tick += new EventHandler(delegate(object a, EventArgs b)
            {
                Microsoft.Xna.Framework.FrameworkDispatcher.Update();
            });
            _dt.Start();

            // The processing animation's completion is where a stop actually saves (see
            // btn_record_Click).
            anime_showprocessingcontext.Completed += new EventHandler(anime_showprocessingcontext_Completed);
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);

            // Record and stop take Action handlers. Both pause buttons share one
            // RoutedEventHandler that toggles pause and resume.
            btn_record.Click += new Action(btn_record_Click);
            btn_pause.Click += new RoutedEventHandler(btn_pause_Click);
            btn_pause_2.Click += new RoutedEventHandler(btn_pause_Click);
            btn_stoprecord.Click += new Action(btn_stoprecord_Click);
            anime_fliptoplay.Completed += new EventHandler(anime_fliptoplay_Completed);
            anime_fliptoplay_reverse.Completed += new EventHandler(anime_fliptoplay_reverse_Completed);

            Microphone.Default.BufferReady += new EventHandler<EventArgs>(Default_BufferReady);

            // BufferDuration must be set before _buffer is sized. GetSampleSizeInBytes converts
            // 300 ms into bytes at the microphone's rate, so each GetData call fills the array
            // exactly.
            Microphone.Default.BufferDuration = TimeSpan.FromMilliseconds(BUFFER_DURATION);
            _buffer = new byte[Microphone.Default.GetSampleSizeInBytes(Microphone.Default.BufferDuration)];

            // Builds the bar graph: each bar sits in its own grid column, starts at zero height
            // and grows down from the top. The name rect_i lets OnStopRecordingClick find it
            // again.
            _rectangles = new Rectangle[VISUALIZATION_WIDTH];
            for (int i = 0; i < VISUALIZATION_WIDTH; i++)
            {
                Rectangle r = new Rectangle();
                r.Name = "rect_" + i;
                r.Margin = new Thickness(0.5, 0, 0.5, 0);
                r.Height = 0;
                r.Fill = new SolidColorBrush(Colors.White);
                r.SetValue(Grid.ColumnProperty, i);
                r.VerticalAlignment = VerticalAlignment.Top;
                r.HorizontalAlignment = HorizontalAlignment.Stretch;
                r.Visibility = Visibility.Visible;
                canvas_visualization.Children.Add(r);

                _rectangles[i] = r;
            }
            // Both branches delete the same way; the only difference is whether the user is asked
            // first when PromptDelete is on. Leaving context mode before the reverse flip means
            // the next back press is no longer cancelled.
            li_deleterecording.Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs b)
                {
                    if (App.Profile.PromptDelete)
                    {
                        if (MessageBox.Show("Really Delete? (You can disable this prompt from the settings menu)", "Are you sure?", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            _in_recordingcontextmode = false;
                            anime_fliptoplay_reverse.Begin();
                            DeleteRecording();
                        }
                    }
                    else
                    {
                        _in_recordingcontextmode = false;
                        anime_fliptoplay_reverse.Begin();
                        DeleteRecording();
                    }
                });
            // Opens the options page for the current sound. OnNavigatedTo refreshes the labels
            // when the user comes back.
            li_editinfo.Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs b)
            {
                var uri = new Uri("/recordingoptions.xaml", UriKind.Relative);
                base.NavigationService.Navigate(uri);
            });



            // The media history entry is written before navigating, so it describes the recording
            // that is about to play.
            li_launchplayer.Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs b)
            {
                WriteToMediaHistory();
                this.NavigationService.Navigate("/playbackpage.xaml");
           });

            li_sendrecording.Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs b)
                {
                    this.NavigationService.Navigate("/managesync.xaml");
                });

            // Restart does nothing unless replay_action is set.
            li_restart.Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs b)
                {
                    if (replay_action != null)
                    {
                        replay_action();
                    }
                });
            // Moves to the recording created next after the current one. Dates are parsed from
            // their string form, the current item is excluded, and the remaining candidates are
            // sorted newest first, so LastOrDefault picks the oldest of them. Example: recordings
            // from 9:00, 10:00 and 11:00 with 9:00 current give [11:00, 10:00], and 10:00 is
            // shown. CurrentSoundID must match a saved recording.
            li_next.Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs b)
                {
                    if (sei != null)
                    {
                        sei.Stop();
                    }
                    if (replay_action != null)
                    {
                        replay_action();
                    }
                    RecordingInfo current = App.Profile.Recordings.Where(row => row.ID == App.Profile.CurrentSoundID).FirstOrDefault();
                    DateTime cd = DateTime.Parse(current.CreateDate.ToString());
                    List<RecordingInfo> list = App.Profile.Recordings.Select(item => new { item = item, created = DateTime.Parse(item.CreateDate.ToString()) }).Where(r => r.created >= cd && r.item.ID != current.ID).OrderByDescending(x=>x.created).Select(r => r.item).ToList();

                    RecordingInfo next = list.LastOrDefault();
                    if (next != null)
                    {
                        ShowRecordingContext(next);
                    }
                    else
                    {
                        // With no newer recording, the user is told only when PromptNonErrors is
                        // on.
                        if (App.Profile.PromptNonErrors)
                        {
                            MessageBox.Show("Last recording reached.  You can disable this prompt from the settings menu.");
                        }
                    }
                });


            // A tap on the list, not SelectionChanged, opens the detail view; the selection
            // handler is empty.
            list_recordings.MouseLeftButtonUp += new MouseButtonEventHandler(list_recordings_MouseLeftButtonUp);
            list_recordings.SelectionChanged += new SelectionChangedEventHandler(list_recordings_SelectionChanged);

            // Navigates to playback only if the current sound id still matches a saved recording.
            btn_playbackcontrols.Click += new Action(delegate
                {
                    RecordingInfo s_item = App.Profile.Recordings.Where(row => row.ID == App.Profile.CurrentSoundID).FirstOrDefault();
                    
                    if (s_item != null)
                    {
                        this.NavigationService.Navigate("/playbackpage.xaml");
                    }
                });
            // Opens the file explorer with mode=catastrophy in its query string.
            btn_rebuilddb.Click += new Action(delegate
                {
                    this.NavigationService.Navigate("/fileexplorer.xaml?mode=catastrophy");
                });
            btn_more.Click += new Action(delegate
                {
                    this.NavigationService.Navigate("/recordingoptions.xaml");
                });

            // Every tap first reports the current ad id. The ad type then chooses the action: an
            // in-app page path, a marketplace app id or a web address. Any other type only reports
            // the click.
            control_adviewer.Click += new Action(delegate
                {
                    Norlalio.VRServiceSoapClient client = new Norlalio.VRServiceSoapClient();
                    client.RegisterAdClickAsync(this._ad_id);
                    switch (_ad_type)
                    {
                        case "internal_link":
                            this.NavigationService.Navigate(this._ad_data);
                            break;

                        case "app_link":
                            MarketplaceDetailTask task = new MarketplaceDetailTask();
                            task.ContentType = MarketplaceContentType.Applications;
                            task.ContentIdentifier = this._ad_data;
                            task.Show();
                            break;

                        case "web_link":
                            WebBrowserTask web_task = new WebBrowserTask();
                            web_task.URL = this._ad_data;
                            web_task.Show();
                            break;
                    }
                    
                });

            // The application bar shows only on the panorama item tagged 0. Any other tag, or no
            // tag, hides it. A tag must parse as an integer.
            this.panorama.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(delegate(object a, SelectionChangedEventArgs b)
                {
                    PanoramaItem item = (PanoramaItem)this.panorama.SelectedItem;
                    if (item.Tag != null)
                    {
                        int num = int.Parse(item.Tag.ToString());
                        if (num == 0)
                        {
                            this.ApplicationBar.IsVisible = true;
                        }
                        else
                        {
                            this.ApplicationBar.IsVisible = false;
                        }
                    }
                    else
                    {
                        this.ApplicationBar.IsVisible = false;
                    }
                });

            // Tapping the dimmed overlay only removes the overlay and its animation. The
            // microphone keeps running and the recording continues.
            grid_dimlights.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object a, MouseButtonEventArgs b)
                {
                    //break out of this mode.
                    anime_recording.Stop();
                    grid_dimlights.Visibility = Visibility.Collapsed;
                    this.ApplicationBar.IsVisible = true;
                });

            //handle search terms
            txt_filter.SetWatermark();
            // Non-empty text reloads the list filtered by alias prefix. The reset event with an
            // empty box restores the full list.
            txt_filter.TextLengthEvent += new Action(delegate
                {
                    if (!string.IsNullOrEmpty(txt_filter.Text))
                    {
                        LoadRecordings(txt_filter.Text);
                    }
                    
                });
            txt_filter.TextLengthResetEvent += new Action(delegate
                {
                    if (txt_filter.Text.Length == 0)
                    {
                        LoadRecordings();
                    }
                });
            // Enter closes the search overlay and moves focus back to the page.
            txt_filter.EnterClickedAction = new Action(delegate { txt_filter.CloseOverlay(); this.Focus(); });
        }

        /// <summary>
        /// Publishes the current recording to the phone's media history. The alias is drawn onto
        /// control_apicon and snapshotted to a 173x173 JPEG at quality 90, used as both the
        /// now-playing item and a recent-play entry. The PlayerContext key "vr" carries the
        /// recording id, the same key MainPage_Loaded reads from the query string. Any failure,
        /// including no current recording, is caught and ignored.
        /// </summary>
        private void WriteToMediaHistory()
        {
            try
            {
                RecordingInfo current = App.Profile.Recordings.Where(row => row.ID == App.Profile.CurrentSoundID).FirstOrDefault();
                control_apicon.txt_alias.Text = current.Alias;
                WriteableBitmap bmp = new WriteableBitmap(control_apicon, null);
                MemoryStream m_stream = new MemoryStream();

                bmp.SaveJpeg(m_stream, 173, 173, 0, 90);
                // The stream is rewound after saving and again before WriteRecentPlay, so each
                // consumer reads the image from its start.
                m_stream.Seek(0, SeekOrigin.Begin);

                Microsoft.Devices.MediaHistoryItem mhi = new Microsoft.Devices.MediaHistoryItem();
                mhi.ImageStream = m_stream;
                mhi.Source = "";
                mhi.Title = current.Alias;
                mhi.PlayerContext.Add("vr", current.ID.ToString());
                Microsoft.Devices.MediaHistory.Instance.NowPlaying = mhi;
                m_stream.Seek(0, SeekOrigin.Begin);
                Microsoft.Devices.MediaHistory.Instance.WriteRecentPlay(mhi);
            }
            catch (Exception ae)
            {
            }
        }

        /// <summary>
        /// Shows the buy button in trial mode, then handles a launch carrying a "vr" id. That id
        /// becomes the current sound and opens the playback page if the recording still exists. A
        /// leftover temp buffer puts the page into the paused state with the resume button visible.
        /// Any exception reveals the error grid, and _isloaded is set either way.
        /// </summary>
        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.IsTrial)
                {
                    this.btn_buy.Visibility = Visibility.Visible;
                }
                this.UpdateLayout();
                if (this.NavigationContext.QueryString.ContainsKey("vr"))
                {
                    Guid g = new Guid(this.NavigationContext.QueryString["vr"]);

                    App.Profile.CurrentSoundID = g;
                    // The key is removed so a later Loaded on this page does not redirect to
                    // playback again.
                    this.NavigationContext.QueryString.Remove("vr");
                    RecordingInfo first = App.Profile.Recordings.Where(item => item.ID == App.Profile.CurrentSoundID).FirstOrDefault();
                    if (first != null)
                    {
                        NavigationService.Navigate("/playbackpage.xaml");
                    }
                    else
                    {
                        MessageBox.Show("The recording no longer exists in your recording library");
                    }
                }

                LoadRecordings();
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                if (iso.FileExists(TEMP_BUFFER_NAME))
                {
                    btn_pause_2.Visibility = Visibility.Visible;
                    _ispaused = true;
                }
                else
                {
                    _ispaused = false;
                }
            }
            catch (Exception ae)
            {
                grid_cataclismic_error.Visibility = Visibility.Visible;
            }



            this._isloaded = true;
        }

        /// <summary>
        /// Rebuilds the recording list newest first, optionally limited to aliases that start with
        /// filter, ignoring case. _recordings gets the total count, while the caption shows the
        /// count after filtering.
        /// </summary>
        private void LoadRecordings(string filter = null)
        {
             List<RecordingInfo> raw = App.Profile.Recordings.ToList();
             if (raw.Count > 0)
             {
                 // Menu items are looked up by position, so the application bar must define at
                 // least four, with resend, sync and clear at indexes 1 to 3.
                 ApplicationBarMenuItem mnu_resend = (this.ApplicationBar.MenuItems[1] as ApplicationBarMenuItem);
                 ApplicationBarMenuItem mnu_sync = (this.ApplicationBar.MenuItems[2] as ApplicationBarMenuItem);
                 ApplicationBarMenuItem mnu_clear = (this.ApplicationBar.MenuItems[3] as ApplicationBarMenuItem);
                 
                 mnu_resend.IsEnabled = true;
                 mnu_sync.IsEnabled = true;
                 mnu_clear.IsEnabled = true;
                 #region Check and remove phantom recordings (entries that have no physical file)
                 // Entries are dropped from App.Profile.Recordings in memory only; nothing here
                 // calls App.Profile.Save.
                 List<RecordingInfo> bad_list = App.Profile.Recordings
                     .Select(item => new { item = item, path = item.Location }).Where(a => !App.FileSystem.FileExists(a.path)).Select(a => a.item).ToList();
                 foreach (RecordingInfo r in bad_list)
                 {
                     App.Profile.Recordings.Remove(r);
                 }
                 #endregion

                 List<RecordingInfo> new_list = null;
                 if (filter == null)
                 {
                     new_list = App.Profile.Recordings
                         .Select(item => new { item = item, created = item.CreateDate })
                         .OrderByDescending(a => a.created)
                         .Select(a => a.item)
                         .ToList();
                 }
                 else
                 {
                     // Case-insensitive prefix match: the filter "mee" keeps "Meeting notes" but
                     // not "Team meeting".
                     new_list = App.Profile.Recordings.Where(item => item.Alias.ToLower().StartsWith(filter.ToLower())).OrderByDescending(item => item.CreateDate).ToList();
                 }

                 int count = new_list.Count();
                 _recordings = App.Profile.Recordings.Count;
                 // An empty filtered result shows the placeholder grid and disables sync and
                 // clear, while resend stays enabled.
                 if (count == 0)
                 {
                     this.grid_hiddenitems.Visibility = Visibility.Visible;
                     this.list_recordings.DataContext = null;
                     mnu_sync.IsEnabled = false;
                     mnu_clear.IsEnabled = false;
                 }
                 else
                 {
                     this.grid_hiddenitems.Visibility = Visibility.Collapsed;
                     this.list_recordings.DataContext = new_list;
                 }
                 this.txt_recordingcount.Text = count + " Recordings";
             }
             else
             {
                 // With no recordings at all, only sync and clear are disabled and the list is
                 // emptied. The placeholder grid's visibility is left as it was.
                 ApplicationBarMenuItem mnu_sync = (this.ApplicationBar.MenuItems[2] as ApplicationBarMenuItem);
                 ApplicationBarMenuItem mnu_clear = (this.ApplicationBar.MenuItems[3] as ApplicationBarMenuItem);
                 mnu_sync.IsEnabled = false;
                 mnu_clear.IsEnabled = false;
                 this.list_recordings.DataContext = null;
                 this.txt_recordingcount.Text = "0 Recordings";
             }
        }
        /// <summary>
        /// Loaded handler for each list item template: fills heading, description and duration from
        /// the bound item. The template must hold TextBlocks with these three names, and its
        /// DataContext must be a RecordingInfo.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grid = (Grid)sender;

            RecordingInfo item = grid.DataContext as RecordingInfo;
            var txt_heading = grid.FindName("txt_heading") as TextBlock;
            var txt_description = grid.FindName("txt_description") as TextBlock;
            var txt_duration = grid.FindName("txt_duration") as TextBlock;


            txt_heading.Text = item.Alias;
            txt_description.Text = item.Description;
            txt_heading.Text = string.Format("{0}", txt_heading.Text);

            TimeSpan dur = item.Duration;

            txt_duration.Text = dur.ToFormatedString(true);
        }
        /// <summary>
        /// Opens the detail view only when the panorama is on the item tagged 1 and nothing is
        /// recording. Otherwise, if PromptNonErrors is on, the user is told why. Opening makes item
        /// the current sound, drops any sound instance, starts the flip animation and puts the trim
        /// handle back at 188 pixels.
        /// </summary>
        private void ShowRecordingContext(RecordingInfo item)
        {
            PanoramaItem panoramaItem = this.panorama.SelectedItem as PanoramaItem;
            int i = int.Parse(panoramaItem.Tag.ToString());
            if (i == 1)
            {
                if (!this.control_recordingindicator.Recording)
                {
                    this.grid_itemdetails.Visibility = Visibility.Visible;
                    this._in_recordingcontextmode = true;
                    _recorded_item_duration = item.Duration;
                    this.txt_playduration.Text = _recorded_item_duration.ToFormatedString(true);
                    this.txt_alias.Text = item.Alias;
                    this.li_next.Visibility = Visibility.Visible;
                    this.txt_description.Text = item.Description;
                    this.txt_recoringname.Text = item.Alias;
                    txt_largealias.Text = this.txt_recoringname.Text;
                    App.Profile.CurrentSoundID = item.ID;
                    sei = null;
                    this.anime_fliptoplay.Begin();

                    this.txt_recoringname.Text = string.Format("{0}", this.txt_recoringname.Text);
                    this.txt_alias.Text = string.Format("{0}", this.txt_alias.Text);

                    rect_righttrimhandle.SetValue(Canvas.LeftProperty, 188D);
                }
                else if (App.Profile.PromptNonErrors)
                {
                    MessageBox.Show("Please stop recording before playing.  You can disable this prompt from the settings menu.");
                }
            }
            else if (App.Profile.PromptNonErrors)
            {
                MessageBox.Show("Please slide over to the recording list to play recordings.  You can disable this prompt from the settings menu.");
            }
        }

        /// <summary>
        /// When the page is shown again, refreshes the detail labels from the current sound so
        /// edits made on the options page appear. The recording-time label is redrawn from
        /// _record_time.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Guid ID = App.Profile.CurrentSoundID;
            RecordingInfo item = App.Profile.Recordings.Where(item2 => item2.ID == ID).FirstOrDefault();
            if (item != null)
            {
                txt_alias.Text = item.Alias;
                txt_recoringname.Text = item.Alias;
                txt_largealias.Text = this.txt_recoringname.Text;
                txt_description.Text = item.Description;
                this.DisplayDuration();
                TimeSpan duration = item.Duration;
                this.txt_playduration.Text = duration.ToFormatedString(true);
            }
        }
        /// <summary>
        /// Runs replay_action, if set, before the page is left.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (this.replay_action != null)
            {
                this.replay_action();
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Back first closes the search overlay if it is open. Otherwise it leaves the detail view
        /// and is cancelled, so the app stays open; outside that view it proceeds normally. Before
        /// loading finishes, back is not intercepted.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (_isloaded)
            {
                if (!txt_filter.OverlayShowing)
                {
                    if (_in_recordingcontextmode)
                    {
                        e.Cancel = true;
                    }
                    this.HideRecordingContext();
                    base.OnBackKeyPress(e);
                }
                else
                {
                    e.Cancel = true;
                    txt_filter.CloseOverlay();
                }
            }
        }


        /// <summary>
        /// Leaves the detail view: plays the reverse flip, reloads the list, hides the Next item
        /// and runs replay_action. It does nothing outside detail mode, so callers can invoke it
        /// unconditionally.
        /// </summary>
        private void HideRecordingContext()
        {
            if (this._in_recordingcontextmode)
            {
                this._in_recordingcontextmode = false;
                this.anime_fliptoplay_reverse.Begin();

                LoadRecordings();
                li_next.Visibility = Visibility.Collapsed;
                if (this.replay_action != null)
                {
                    this.replay_action();
                }
            }
        }

        #region AppMenubar
        private void btn_instructions_Click(object sender, EventArgs e)
        {
            var uri = new Uri("/instructions.xaml", UriKind.Relative);
            NavigationService.Navigate(uri);
        }

        private void btn_settingsmenu_Click(object sender, EventArgs e)
        {
            var uri = new Uri("/applicationsettings.xaml", UriKind.Relative);
            NavigationService.Navigate(uri);
        }

        private void btn_syncall_Click(object sender, EventArgs e)
        {
            var uri = new Uri("/managesync.xaml?mode=all", UriKind.Relative);
            NavigationService.Navigate(uri);
        }

        private void btn_fileexplorer2_Click(object sender, EventArgs e)
        {
            var uri = new Uri("/fileexplorer.xaml", UriKind.Relative);
            NavigationService.Navigate(uri);
        }

        /// <summary>
        /// Deletes every .wav and .raw file, matching the extension regardless of case. Profile
        /// entries are not touched directly; LoadRecordings then drops the ones whose files are
        /// gone.
        /// </summary>
        private void btn_clearalibrary_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("This change cannot be undone.", "Really Clear all?", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                List<string> records = App.FileSystem.GetFileNames()
                    .Where(file => file.ToLower().EndsWith(".wav") || file.ToLower().EndsWith(".raw")).ToList();
                foreach (string record in records)
                {
                    App.FileSystem.DeleteFile(record);
                }
                LoadRecordings();
                HideRecordingContext();
            }
        }

        private void btn_aboutvr_Click(object sender, EventArgs e)
        {
            var uri = new Uri("/aboutpage.xaml", UriKind.Relative);
            NavigationService.Navigate(uri);
        }

        private void btn_feedback_Click(object sender, EventArgs e)
        {
            var uri = new Uri("/feedback.xaml", UriKind.Relative);
            NavigationService.Navigate(uri);
        }

        private void btn_review_Click(object sender, EventArgs e)
        {
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        private void btn_support_Click(object sender, EventArgs e)
        {
            new EmailComposeTask() { To = "support@voicerecorder.example" }.Show();
        }
        #endregion

        #region Button Handlers
        private void btn_buy_Click()
        {
            MarketplaceDetailTask marketPlaceDetailsTask = new MarketplaceDetailTask();
            marketPlaceDetailsTask.Show();

        }

        /// <summary>
        /// While a press is active, maps the touch position to SoundEffectInstance pitch as (x -
        /// w/2) / (w/2), so the centre gives 0 and the edges approach -1 and 1. Example: a
        /// 400-pixel canvas with x = 300 gives 100 / 200 = 0.5. Only positions strictly between 10
        /// and 356 are applied, and the right trim handle follows the finger.
        /// </summary>
        private void canvas_trimmer_MouseMove(object sender, MouseEventArgs e)
        {

            if (_panning)
            {
                Point p = e.GetPosition(canvas_trimmer);
                if (p.X > 10 && p.X < 356)
                {
                    float width = (float)this.canvas_trimmer.ActualWidth / 2;
                    double offset = p.X - width;
                    float pitch = (float)offset;
                    pitch = pitch / width;
                    if (sei != null)
                    {
                        this.sei.Pitch = pitch;
                    }

                    rect_righttrimhandle.SetValue(Canvas.LeftProperty, p.X);
                }
            }
        }

        /// <summary>
        /// Starts tracking and applies the same position-to-pitch mapping at the touch point,
        /// without the 10 to 356 bounds used in MouseMove.
        /// </summary>
        private void canvas_trimmer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._panning = true;
            Point p = e.GetPosition(this.canvas_trimmer);
            float width = (float)this.canvas_trimmer.ActualWidth / 2;
            double offset = p.X - width;
            float pitch = (float)offset;
            pitch = pitch / width;
            if (sei != null)
            {
                this.sei.Pitch = pitch;
            }

            rect_righttrimhandle.SetValue(Canvas.LeftProperty, p.X);
        }
        private void canvas_trimmer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this._panning = false;
        }
        #endregion

        #region Animation Handlers
        /// <summary>
        /// A stop is routed through this animation: btn_record_Click starts it while the microphone
        /// runs. Its completion enables the record button and runs the stop-and-save path.
        /// </summary>
        private void anime_showprocessingcontext_Completed(object sender, EventArgs e)
        {
            this.btn_record.IsEnabled = true;
            OnStopRecordingClick(false);
        }

        private void list_recordings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Goes through btn_record_Click: while recording this starts the stop animation, and with
        /// the microphone already stopped it starts a new recording. The overlay is then hidden.
        /// </summary>
        private void btn_stoprecord_Click()
        {
            btn_record_Click();
            grid_recordoverlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The panorama is disabled while the detail view opens, and anime_fliptoplay_Completed
        /// turns it back on. With nothing selected it is enabled again at once.
        /// </summary>
        private void list_recordings_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.panorama.IsEnabled = false;
            if (this.list_recordings.SelectedItem != null)
            {
                RecordingInfo item = (RecordingInfo)this.list_recordings.SelectedItem;
                this.ShowRecordingContext(item);
            }
            else
            {
                this.panorama.IsEnabled = true;
            }
        }

        /// <summary>
        /// Toggles on _ispaused. Resume reopens the temp file for append and rebuilds _record_time
        /// from its size in whole buffer blocks: 96000 bytes / 9600 per block = 10 blocks = 3000
        /// ms, and integer division drops any partial block. Pause stops the microphone and leaves
        /// the temp file in place, unsaved and with its stream still open, so Save runs only on a
        /// full stop.
        /// </summary>
        private void btn_pause_Click(object sender, RoutedEventArgs e)
        {
            if (_ispaused)
            {
                this.ApplicationBar.IsVisible = false;
                this.btn_pause_2.Visibility = Visibility.Collapsed;
                this.grid_recordoverlay.Visibility = Visibility.Visible;
                this.btn_record.Text = "Stop Recording";
                if (this._raw_file_buffer != null)
                {
                    this._raw_file_buffer.Close();
                }
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                this._raw_file_buffer = iso.OpenFile(TEMP_BUFFER_NAME, FileMode.Append);

                long stream_length = this._raw_file_buffer.Length;
                int block_width = Microphone.Default.GetSampleSizeInBytes(Microphone.Default.BufferDuration);
                long duration = stream_length / block_width;
                this._record_time = TimeSpan.FromMilliseconds(BUFFER_DURATION * duration);

                this.StartRecording();
                _ispaused = false;
            }
            else
            {
                this.ApplicationBar.IsVisible = true;
                this.btn_record.Text = "Start New Recording";
                this.btn_pause_2.Visibility = Visibility.Visible;
                //activate recording controls
                control_recordingindicator.Recording = false;
                App.RecordingDuration = this._record_time;
                Microphone.Default.Stop();
                grid_recordoverlay.Visibility = Visibility.Collapsed;
                this.btn_record.Color2 = Colors.White;
                this.panorama.IsEnabled = true;
                _ispaused = true;
            }
        }
        /// <summary>
        /// Trial users with 5 or more recordings are offered the marketplace and go no further.
        /// Otherwise a stopped microphone starts a fresh recording, which deletes any paused temp
        /// buffer. A running microphone means stop: the processing animation and wait cursor start,
        /// and saving follows when the animation completes.
        /// </summary>
        private void btn_record_Click()
        {

            if (App.IsTrial && this._recordings >= 5)
            {
                if (MessageBox.Show("You can only make 5 recordings in Trial Mode, purchase " + App.Info.AppTitle + "?",
                    "Trial Mode Notification", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketPlaceDetailsTask = new MarketplaceDetailTask();
                    marketPlaceDetailsTask.Show();
                    return;
                }
                else
                {
                    return;
                }
            }

            if (Microphone.Default.State == MicrophoneState.Stopped)
            {
                this._ispaused = false;
                this.btn_pause_2.Visibility = Visibility.Collapsed;
                this.panorama.IsEnabled = false;
                OnStartRecordingClick(false);
            }
            else
            {
                this.anime_showprocessingcontext.Begin();
                this.control_waitcursor.Start();
                this.panorama.IsEnabled = false;
            }
        }

        /// <summary>
        /// auto is false for a user-started recording, which gets a new id, an alias from the
        /// current time and part count 1; true continues as the next part. In both cases the time
        /// is zeroed, any open stream closed and the temp file recreated empty. All of this happens
        /// before the microphone starts, so the first BufferReady writes into a fresh file.
        /// </summary>
        private void OnStartRecordingClick(bool auto)
        {
            if (!auto)
            {
                this._latest_recording_id = Guid.NewGuid();
                this._latest_recording_alias = DateTime.Now.ToFormatedString();
                this._part_count = 1;
            }
            else
            {
                this._part_count++;
            }
            this._record_time = default(TimeSpan);
            this.btn_record.Text = "Stop Recording";
            if (this._raw_file_buffer != null)
            {
                this._raw_file_buffer.Close();
            }
            IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
            if (iso.FileExists(TEMP_BUFFER_NAME))
                iso.DeleteFile(TEMP_BUFFER_NAME);

            this._raw_file_buffer = iso.CreateFile(TEMP_BUFFER_NAME);
            
            this.StartRecording();


            grid_recordoverlay.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Stop path after the processing animation: StopRecording saves in the background, then
        /// the shown time and every bar are reset. Each bar is found by the rect_i name set in the
        /// constructor.
        /// </summary>
        private void OnStopRecordingClick(bool auto)
        {
            this.btn_record.Text = "Start New Recording";
            this.StopRecording(auto);
            this._record_time = default(TimeSpan);
            this.DisplayDuration();
            for (int i = 0; i < MainPage.VISUALIZATION_WIDTH; i++)
            {
                Rectangle r = canvas_visualization.FindName("rect_" + i) as Rectangle;
                r.Height = 0;
            }
        }

        /// <summary>
        /// After the reverse flip, both overlays are hidden and the forward animations stopped,
        /// which releases the values those storyboards were holding.
        /// </summary>
        private void anime_fliptoplay_reverse_Completed(object sender, EventArgs e)
        {
            this._in_recordingcontextmode = false;
            this.grid_playoverlay.Visibility = Visibility.Collapsed;
            this.grid_itemdetails.Visibility = Visibility.Collapsed;
            this.anime_showcontrolsdisabled.Stop();
            this.anime_fliptoplay.Stop();
        }

        /// <summary>
        /// End of the forward flip: the panorama, disabled when the list was tapped, is enabled
        /// again. The play overlay shows only if a list item is still selected.
        /// </summary>
        private void anime_fliptoplay_Completed(object sender, EventArgs e)
        {
            this.panorama.IsEnabled = true;
            if (this.list_recordings.SelectedItem != null)
            {
                this.grid_playoverlay.Visibility = Visibility.Visible;
                this.anime_showcontrolsdisabled.Begin();
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Shows _record_time. It is called for each buffer, after a stop and on returning to the
        /// page.
        /// </summary>
        private void DisplayDuration()
        {
            this.txt_duration.Text = this._record_time.ToFormatedString(true);
        }
        /// <summary>
        /// Deletes the recording that matches CurrentSoundID, then reloads the list; DoDelete
        /// ignores a null match.
        /// </summary>
        private void DeleteRecording()
        {
            
            RecordingInfo item = App.Profile.Recordings.Where(row => row.ID == App.Profile.CurrentSoundID).FirstOrDefault();
            DoDelete(item);
            LoadRecordings();
        }
        /// <summary>
        /// Stops playback through replay_action, then deletes the WAV at item.Location and, if
        /// present, the raw copy named after the id, matching how CreateWaveFile names both files.
        /// The entry is then removed, the profile saved and the current sound cleared to
        /// Guid.Empty; the play timer stops and the play icon returns. Any exception is shown in a
        /// message box, and the steps after it are skipped.
        /// </summary>
        private void DoDelete(RecordingInfo item)
        {
            if (item != null)
            {
                try
                {
                    //determine if the file is currently being played.  Need to stop it.
                    if (this.replay_action != null)
                    {
                        this.replay_action();
                    }


                    string pcm = item.ID + ".raw";
                    string path = item.Location;
                    IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                    iso.DeleteFile(path);
                    if (iso.FileExists(pcm))
                    {
                        iso.DeleteFile(pcm);
                    }
                    App.Profile.Recordings.Remove(item);
                    App.Profile.Save();
                    App.Profile.CurrentSoundID = Guid.Empty;

                    //reset gui controls.
                    if (this._playtimer != null)
                    {
                        this._playtimer.Stop();
                    }
                    sei = null;

                    this.path_pause.Visibility = Visibility.Collapsed;
                    this.path_play.Visibility = Visibility.Visible;
                }
                catch (Exception not_deleted)
                {
                    MessageBox.Show("Could not delete because " + not_deleted.Message);
                }
            }
        }
        #endregion

        #region Threading
        /// <summary>
        /// Handles each microphone buffer, but only while this page is the current navigation
        /// source and the microphone is started. Each buffer adds 300 ms, is written whole to the
        /// temp file and, unless lights are dimmed, drives the bar graph.
        /// </summary>
        private void Default_BufferReady(object sender, EventArgs e)
        {
            if (this.NavigationService.CurrentSource.OriginalString.ToLower() != "/mainpage.xaml")
            {
                return;
            }
            if (Microphone.Default.State == MicrophoneState.Started)
            {
                lock (this)
                {
                    _record_time = _record_time.Add(TimeSpan.FromMilliseconds(BUFFER_DURATION));
                    int i = 0, j = 0;
                    double val = 0;
                    DisplayDuration();

                    Microphone.Default.GetData(_buffer);
                    _raw_file_buffer.Write(_buffer, 0, _buffer.Length);
                    if (!App.Profile.DimLightsWhileRecording)
                    {
                        // Every 96th byte sets one bar, beginning with bar 0. The byte is folded
                        // to its distance from 0 or 256 (200 becomes 56, 30 stays 30) and averaged
                        // with the previous value, so 56 then 30 give 28 then 29. The result is
                        // scaled by Visualizaton_Pixel_Size.
                        foreach (byte bt in _buffer)
                        {
                            Rectangle r = this._rectangles[i];
                            j++;
                            if (j % SAMPLE_RATE == 0)
                            {
                                i++;
                                if (bt >= 128)
                                {
                                    val = 256 - bt;
                                }
                                else
                                {
                                    val = bt;
                                }
                                _rolling_avg = (val + _rolling_avg) / 2;
                                val = _rolling_avg;
                                r.Height = Visualizaton_Pixel_Size * val;
                            }
                        }
                        // The average restarts at zero for each buffer, so one buffer's graph does
                        // not carry into the next.
                        _rolling_avg = 0;
                    }                    
                }
            }
        }
        #endregion

        #region Recording
        /// <summary>
        /// Shared by new and resumed recordings: hides the app bar, shows the dimming overlay if
        /// that setting is on, clears the buffer and starts the microphone. The temp stream must
        /// already be open, because the first BufferReady writes to it.
        /// </summary>
        private void StartRecording()
        {
            this.ApplicationBar.IsVisible = false;
            if (App.Profile.DimLightsWhileRecording)
            {
                this.grid_dimlights.Visibility = Visibility.Visible;
                this.anime_recording.Begin();
            }
            Array.Clear(_buffer, 0, _buffer.Length);

            _color = btn_record.Color2;

            control_recordingindicator.Recording = true;
            Microphone.Default.Start();
        }
        /// <summary>
        /// Copies the recorded time to App.RecordingDuration before stopping the microphone, then
        /// hands the temp file to Save.
        /// </summary>
        private void StopRecording(bool auto)
        {
            this.btn_record.Color2 = Colors.White;

            control_recordingindicator.Recording = false;
            App.RecordingDuration = _record_time;
            Microphone.Default.Stop();
            Save(auto);
        }

        /// <summary>
        /// Closes the write stream and reopens the temp file for reading from the start, split into
        /// 9600-byte chunks. A BackgroundWorker writes the WAV and raw files. Its progress and
        /// completion handlers update the progress bar, reload the list, close both streams and
        /// enable the page again. The panorama stays disabled until completion.
        /// </summary>
        private void Save(bool auto)
        {
            this.panorama.IsEnabled = false;
            this._raw_file_buffer.Close();

            IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
            this._raw_file_buffer = iso.OpenFile(TEMP_BUFFER_NAME, FileMode.Open);
            //convert stream into chunks.
            int file_length = (int)this._raw_file_buffer.Length;
            _raw_file_buffer.Seek(0, SeekOrigin.Begin);
            // 9600 bytes is one 300 ms block of 16 kHz, 16-bit mono audio (16000 x 2 x 0.3), the
            // format CreateWaveFile writes into the header.
            IEnumerable<byte[]> chunks = _raw_file_buffer.ChunkFileAsEnumerable(9600);

            // Passed by ref into CreateWaveFile, so the completion handler, which captures the
            // same variable, can close the raw file opened on the worker.
            IsolatedStorageFileStream raw_file = null;
            this.progess_fileprocess.Minimum = 0;
            this.progess_fileprocess.Maximum = 100;
            this.progess_fileprocess.Value = 2;

            BackgroundWorker bg = new BackgroundWorker();
            bg.WorkerReportsProgress = true;
            bg.ProgressChanged += new ProgressChangedEventHandler(delegate(object a, ProgressChangedEventArgs b)
                {
                    this.progess_fileprocess.Value = b.ProgressPercentage;
                });
            bg.DoWork += new DoWorkEventHandler(delegate(object a, DoWorkEventArgs b)
                {
                    CreateWaveFile(iso, ref raw_file, file_length, chunks, bg);
                });

            bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object a, RunWorkerCompletedEventArgs b) 
                {
                    this.progess_fileprocess.Value = 0;
                    this.LoadRecordings();
                    anime_showprocessingcontext.Stop();
                    control_waitcursor.Stop(false);
                    if (raw_file != null)
                        raw_file.Close();
                    this._raw_file_buffer.Close();
                    // The temp buffer is removed only after the WAV and raw copies exist. Its
                    // presence at load time is what marks a recording as paused, so a failed
                    // save keeps it.
                    if (b.Error == null)
                        iso.DeleteFile(MainPage.TEMP_BUFFER_NAME);
                    this.panorama.IsEnabled = true;
                    this.ApplicationBar.IsVisible = true;
                });

            bg.RunWorkerAsync();
        }
        /// <summary>
        /// Runs inside DoWork, off the UI thread. It writes a WAV header for 16 kHz, 16-bit mono
        /// data of file_length bytes, then appends each chunk to the WAV and to a raw copy,
        /// reporting progress as a percentage of bytes copied. Both files share a new id that also
        /// becomes the recording's ID. Finally it adds a RecordingInfo and saves the profile.
        /// </summary>
        private void CreateWaveFile(IsolatedStorageFile iso, ref IsolatedStorageFileStream raw_file, int file_length, IEnumerable<byte[]> chunks, BackgroundWorker bg)
        {
            Guid id = Guid.NewGuid();
            string wav_path = id + ".wav";

            WaveIO wav = new WaveIO();
            wav.channels = 1;
            wav.BitsPerSample = 16;
            wav.samplerate = 16000;
            // length is the data size plus 32, and the saved entry's FileLength takes this value.
            wav.length = file_length + 32;
            wav.DataLength = file_length;

            wav.WaveHeaderOUT(wav_path);
            // The raw stream is left open here; the completion handler in Save closes it.
            raw_file = iso.OpenFile(id + ".raw", FileMode.Create);
            raw_file.Seek(0, SeekOrigin.Begin);
            int read = 0;
            foreach (byte[] bytes in chunks)
            {
                wav.AppendData(bytes, wav_path);
                raw_file.Write(bytes, 0, bytes.Length);
                read += bytes.Length;

                // Example: after 19200 of 48000 bytes, 19200 / 48000 * 100 = 40 percent.
                double percent = ((double)read/(double)file_length)*100;
                bg.ReportProgress((int)percent);
            }

            // Duration counts whole 9600-byte blocks at 300 ms each: 48000 bytes gives 5 blocks,
            // or 1500 ms, and a trailing partial block adds nothing.
            long duration = file_length / 9600;
            TimeSpan recording_duration = TimeSpan.FromMilliseconds(BUFFER_DURATION * duration);
            // The alias falls back to the current time if none was set when recording started, and
            // Description holds the short date.
            RecordingInfo recording = new RecordingInfo
            {
                ID = id,
                Alias = string.IsNullOrEmpty(this._latest_recording_alias) ? DateTime.Now.ToFormatedString() : this._latest_recording_alias,
                Description = DateTime.Now.ToShortDateString(),
                Location = wav_path,
                Duration = recording_duration,
                FileLength = wav.length,
                CreateDate = DateTime.Now
            };
            App.Profile.Recordings.Add(recording);
            App.Profile.Save();
        }
        #endregion
    }
}
