/*
 * Lets the user trim a raw 16-bit mono recording kept in isolated storage, preview the kept span,
 * and save it or join it with another memo as a new library entry. Dragging either handle changes
 * rect_trim's margins. On release, CalculatePercentageTrim turns those margins into fractions cut
 * from the start and the end, and CalculateSoundBuffer reads just the kept whole blocks of the
 * memo's .raw file into sound_buffer. Preview plays sound_buffer while a 300 ms timer walks a
 * cursor across the kept span. Save, append and prepend each run on a BackgroundWorker that writes
 * a .wav and a .raw under a fresh GUID and adds a RecordingInfo to App.Profile before navigating
 * back. sound_buffer is the shared state: it holds the whole file after loading, and only the
 * trimmed span once a handle has been released or a preview started.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using VoiceRecorder;
using System.IO.IsolatedStorage;
using System.ComponentModel;

namespace VoiceRecorder
{
    public partial class RecordingTrimmer : PhoneApplicationPage
    {
        /// <summary>
        /// True while the right handle or the canvas is being dragged; set on button down and
        /// cleared on release, it gates canvas_trimmer_MouseMove.
        /// </summary>
        private bool _trimming;
        /// <summary>
        /// Same role as _trimming for the left handle, gating canvas_trimmer_beginning_MouseMove.
        /// </summary>
        private bool _left_trimming;
        private double _x;
        private double _left_x;
        /// <summary>
        /// Width of rect_trim before any trimming; both fractions are measured against it, so it
        /// must be set before CalculatePercentageTrim runs.
        /// </summary>
        private double _full_width;
        private double _full_width_left;
        private double _trim_width;
        private double _trimwidthleft;
        /// <summary>
        /// Fraction of the recording cut from the end, taken from the right margin; 0 means nothing
        /// is cut.
        /// </summary>
        private double _trim_percentage;
        /// <summary>
        /// Fraction cut from the start, taken from the left margin.
        /// </summary>
        private double _trim_percentageleft;
        /// <summary>
        /// Library entry being trimmed; its ID names the .raw file that is read, and its FileLength
        /// sets how many blocks there are.
        /// </summary>
        private RecordingInfo _current_row;
        /// <summary>
        /// PCM bytes that preview plays and that save, append and prepend write out.
        /// </summary>
        private byte[] sound_buffer;
        /// <summary>
        /// Left and right offsets of rect_trim in pixels; they start at 0 and the drag handlers
        /// raise them to at least 1 before use.
        /// </summary>
        private double _marginleft;
        private double _marginright;
        /// <summary>
        /// Pixels the play cursor moves on each timer tick, set by CalculateSoundBuffer so that the
        /// cursor takes one step per kept block.
        /// </summary>
        private double _cursor_move_distance;

        // Constructor
        public RecordingTrimmer()
        {
            InitializeComponent();

            this.ApplicationTitle.Text = App.Info.AppTitle;

            // The canvas and the right handle share handlers, so a drag that starts on either one
            // moves the end of the trim; the left handle and its canvas are paired the same way
            // below.
            canvas_trimmer.MouseLeftButtonDown += new MouseButtonEventHandler(canvas_trimmer_MouseLeftButtonDown);
            canvas_trimmer.MouseLeftButtonUp += new MouseButtonEventHandler(canvas_trimmer_MouseLeftButtonUp);
            canvas_trimmer.MouseMove += new MouseEventHandler(canvas_trimmer_MouseMove);

            rect_righttrimhandle.MouseLeftButtonDown += new MouseButtonEventHandler(canvas_trimmer_MouseLeftButtonDown);
            rect_righttrimhandle.MouseLeftButtonUp += new MouseButtonEventHandler(canvas_trimmer_MouseLeftButtonUp);
            rect_righttrimhandle.MouseMove += new MouseEventHandler(canvas_trimmer_MouseMove);

            canvas_trimmer_beginning.MouseLeftButtonDown += new MouseButtonEventHandler(canvas_trimmer_beginning_MouseLeftButtonDown);
            canvas_trimmer_beginning.MouseLeftButtonUp += new MouseButtonEventHandler(canvas_trimmer_beginning_MouseLeftButtonUp);
            canvas_trimmer_beginning.MouseMove += new MouseEventHandler(canvas_trimmer_beginning_MouseMove);

            rect_lefthandle.MouseLeftButtonDown += new MouseButtonEventHandler(canvas_trimmer_beginning_MouseLeftButtonDown);
            rect_lefthandle.MouseLeftButtonUp += new MouseButtonEventHandler(canvas_trimmer_beginning_MouseLeftButtonUp);
            rect_lefthandle.MouseMove += new MouseEventHandler(canvas_trimmer_beginning_MouseMove);
            _playtimer = new DispatcherTimer();
            // Each tick either ends the preview once playback has stopped on its own, or shifts
            // the cursor right by shrinking its right margin.
            _playtimer.Tick += new EventHandler((a, b) =>
            {
                if (se.State == Microsoft.Xna.Framework.Audio.SoundState.Stopped)
                { //reset position then.
                    _playtimer.Stop();
                    li_preview.Text = "Preview";
                    _previewing = false;

                }
                else
                {
                    var right = rect_playcursor.Margin;
                    right.Right -= _cursor_move_distance;
                    rect_playcursor.Margin = right;

                }
            });
            // The interval matches the 300 ms per block that the duration sums assume, so the
            // cursor keeps the same pace as those durations.
            _playtimer.Interval = TimeSpan.FromMilliseconds(MainPage.BUFFER_DURATION);
            btn_append.Click += new Action(btn_append_Click);
            btn_prepend.Click += new Action(btn_prepend_Click);
            li_trimmemo.Click += new Action(li_trimmemo_Click);
            li_preview.Click += new Action(li_preview_Click);
            Loaded += new RoutedEventHandler(RecordingTrimmer_Loaded);
            picker_recordings.SelectionChanged += new SelectionChangedEventHandler(picker_recordings_SelectionChanged);

            // Zero fractions mean that a save made before any drag keeps the whole recording.
            _trim_percentage = 0;
            _trim_percentageleft = 0;

           
        }

        /// <summary>
        /// Builds a new memo with the picked target's audio placed before the current sound_buffer;
        /// the length check runs on the UI thread, so a refused target never starts the worker.
        /// </summary>
        private void btn_prepend_Click()
        {
            //Prepend and save as a new file
            ShowWaitCursor();
            

            var selected_item = (RecordingInfo)picker_appendtarget.SelectedItem;
            var append = (from i in App.Profile.Recordings where i.ID == selected_item.ID select i).FirstOrDefault();

            // A memo of 15 minutes and half a second has TotalMinutes just over 15 and is refused.
            if (append.Duration.TotalMinutes > 15)
            {
                MessageBox.Show("The recording you want to prepend is too long.  Recordings of this length (> 15 minutes) cannot be edited using the current version " +
                    App.Info.AppTitle + ". You can sync this file to your computer (Requires SyncServer) and edit there.");
                // The overlay must be hidden on this early exit, since no worker completion will
                // hide it.
                HideWaitCursor();
                return;
            }
            

            var bg = new BackgroundWorker();
            bg.DoWork += new DoWorkEventHandler((a, b) =>
            {
                //Read into Existing memo first, then append it to the currect one
                if (sound_buffer == null) return;
                var iso = IsolatedStorageFile.GetUserStoreForApplication();
                // The target is looked up again inside the worker, and only its ID is used, to
                // find its .raw file.
                var app_append = (from i in App.Profile.Recordings where i.ID == selected_item.ID select i).FirstOrDefault();
                var saveid = app_append .ID;
                var file_append = saveid + ".raw";
                // FileMode.Open throws if the target has no .raw file, unlike the OpenOrCreate
                // used for the current memo.
                var iso_append = iso.OpenFile(file_append, System.IO.FileMode.Open);
                var existing_buffer = new byte[iso_append.Length];
                iso_append.Read(existing_buffer, 0, existing_buffer.Length);
                iso_append.Close();

                var guid = Guid.NewGuid();
                var waveoutfile = guid.ToString() + ".wav";
                var wave = new Quadezo.WindowsPhone.Framework.WaveIO();
                wave.channels = 1;
                wave.BitsPerSample = 16;
                wave.samplerate = 16000;
                // The header is written before any data, so DataLength must equal the total of the
                // two buffers appended next.
                wave.length = sound_buffer.Length + existing_buffer.Length + 32;
                wave.DataLength = sound_buffer.Length + existing_buffer.Length;
                wave.WaveHeaderOUT(waveoutfile);
                // The target is written first and the current clip second, which is what makes
                // this a prepend; the .raw below repeats the same order.
                wave.AppendData(existing_buffer, waveoutfile);
                wave.AppendData(sound_buffer, waveoutfile);

                // A .raw twin under the new GUID lets later trims and joins, which read ID plus
                // .raw, work on the new memo.
                var f = guid.ToString() + ".raw";
                var outw = iso.OpenFile(f, System.IO.FileMode.OpenOrCreate);
                outw.Seek(0, System.IO.SeekOrigin.Begin);
                outw.Write(existing_buffer, 0, existing_buffer.Length);
                outw.Write(sound_buffer, 0, sound_buffer.Length);
                outw.Close();

                //Calculate the time
                int sample_size = Microsoft.Xna.Framework.Audio.Microphone.Default.GetSampleSizeInBytes(Microsoft.Xna.Framework.Audio.Microphone.Default.BufferDuration);
                // sample_size is bytes per microphone buffer, so this gives a block count: 192000
                // bytes at 9600 bytes per block is 20 blocks, and 20 × 300 gives 6000 ms.
                var no_of_blocks = (long)(sound_buffer.Length + existing_buffer.Length) / (long)sample_size;
                var duration = TimeSpan.FromMilliseconds(MainPage.BUFFER_DURATION * no_of_blocks);

                ///only create a new one when we finish writing the current file                    
                RecordingInfo ri = new RecordingInfo();
                ri.ID = guid;
                ri.Alias = DateTime.Now.ToShortTimeString();
                ri.Description = DateTime.Now.ToShortDateString();
                ri.Location = waveoutfile;
                ri.Duration = duration;
                ri.FileLength = sound_buffer.Length + existing_buffer.Length;
                ri.CreateDate = DateTime.Now;
                // The entry is added only after both files are written, so it is listed only once
                // its files exist.
                App.Profile.Recordings.Add(ri);
                App.Profile.Save();
            });
            // Runs back on the UI thread even when DoWork returned early for a null buffer, so the
            // prompt and the navigation back happen either way; a worker error is shown instead.
            bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler((a, b) =>
                {
                    if (b.Error != null)
                    {
                        HideWaitCursor();
                        MessageBox.Show(b.Error.Message);
                        return;
                    }
                    if (App.Profile.PromptPrepend)
                    {
                        MessageBox.Show("Done, a new memo has been added to your recording list.  You can disable this prompt from the settings menu.");
                    }
                    HideWaitCursor();
                    this.NavigationService.GoBack();
                }
                );
            bg.RunWorkerAsync();

        }
        /// <summary>
        /// Mirror of btn_prepend_Click that puts the current clip before the picked target; only
        /// the write order and the prompt flag differ.
        /// </summary>
        private void btn_append_Click()
        {
            //Append and save as a new file
            ShowWaitCursor();
            var selected_item = (RecordingInfo)picker_appendtarget.SelectedItem;
            var append = (from i in App.Profile.Recordings where i.ID == selected_item.ID select i).FirstOrDefault();
            //Limit the duration to prevent crashes
            if (append.Duration.TotalMinutes > 15)
            {
                MessageBox.Show("The recording you want to append is too long.  Recordings of this length (> 15 minutes) cannot be edited using the current version " +
                    App.Info.AppTitle + ". You can sync this file to your computer (Requires SyncServer) and edit there.");
                HideWaitCursor();
                return;
            }
            var bg = new BackgroundWorker();
            bg.DoWork += new DoWorkEventHandler((a, b) =>
            {
                //Read into Existing memo first, then append it to the currect one
                if (sound_buffer == null) return;
                var iso = IsolatedStorageFile.GetUserStoreForApplication();
                var app_append = (from i in App.Profile.Recordings where i.ID == selected_item.ID select i).FirstOrDefault();
                var saveid = app_append.ID;
                var file_append = saveid + ".raw";
                var iso_append = iso.OpenFile(file_append, System.IO.FileMode.Open);
                var existing_buffer = new byte[iso_append.Length];
                iso_append.Read(existing_buffer, 0, existing_buffer.Length);
                iso_append.Close();

                var guid = Guid.NewGuid();
                var waveoutfile = guid.ToString() + ".wav";
                var wave = new Quadezo.WindowsPhone.Framework.WaveIO();
                wave.channels = 1;
                wave.BitsPerSample = 16;
                wave.samplerate = 16000;
                wave.length = sound_buffer.Length + existing_buffer.Length + 32;
                wave.DataLength = sound_buffer.Length + existing_buffer.Length;
                wave.WaveHeaderOUT(waveoutfile);
                // The current clip comes first and the target second, in both the .wav and the
                // .raw.
                wave.AppendData(sound_buffer, waveoutfile);
                wave.AppendData(existing_buffer, waveoutfile);

                var f = guid.ToString() + ".raw";
                var outw = iso.OpenFile(f, System.IO.FileMode.OpenOrCreate);
                outw.Seek(0, System.IO.SeekOrigin.Begin);
                outw.Write(sound_buffer, 0, sound_buffer.Length);
                outw.Write(existing_buffer, 0, existing_buffer.Length);
                outw.Close();

                //Calculate the time
                int sample_size = Microsoft.Xna.Framework.Audio.Microphone.Default.GetSampleSizeInBytes(Microsoft.Xna.Framework.Audio.Microphone.Default.BufferDuration);
                var no_of_blocks = (long)(sound_buffer.Length + existing_buffer.Length) / (long)sample_size;
                var duration = TimeSpan.FromMilliseconds(MainPage.BUFFER_DURATION * no_of_blocks);

                ///only create a new one when we finish writing the current file                    
                RecordingInfo ri = new RecordingInfo();
                ri.ID = guid;
                ri.Alias = DateTime.Now.ToShortTimeString();
                ri.Description = DateTime.Now.ToShortDateString();
                ri.Location = waveoutfile;
                ri.Duration = duration;
                ri.FileLength = sound_buffer.Length + existing_buffer.Length;
                ri.CreateDate = DateTime.Now;
                App.Profile.Recordings.Add(ri);
                App.Profile.Save();
            });
            bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler((a, b) =>
                {
                    if (b.Error != null)
                    {
                        HideWaitCursor();
                        MessageBox.Show(b.Error.Message);
                        return;
                    }
                    // PromptAppend, not PromptPrepend, decides whether the confirmation is shown.
                    if (App.Profile.PromptAppend)
                    {
                        MessageBox.Show("Done, a new memo has been added to your recording list.  You can disable this prompt from the settings menu.");
                    }
                    HideWaitCursor();
                    this.NavigationService.GoBack();
                }
                );
            bg.RunWorkerAsync();
        }

        /// <summary>
        /// Resolves the current memo from CurrentSoundID, records the untrimmed width, fills the
        /// pickers and loads the whole raw file, so preview and save work even if no handle is
        /// moved.
        /// </summary>
        private void RecordingTrimmer_Loaded(object sender, RoutedEventArgs e)
        {
            //Get related sound file
            _current_row = (from item in App.Profile.Recordings where item.ID == App.Profile.CurrentSoundID select item).FirstOrDefault();
            // With no matching memo the pickers stay unbound and sound_buffer stays null, which
            // the worker bodies check for.
            if (_current_row == null) return; //Should not get here

            // Read before any drag changes the margins, so this is the full, untrimmed width.
            _full_width = rect_trim.Width;
            _full_width_left = rect_trim.Width;
            LoadRecordings();

            var id = _current_row.ID;
            var iso = IsolatedStorageFile.GetUserStoreForApplication();
            // OpenOrCreate yields an empty file, and so a zero-length buffer, when the raw file is
            // missing.
            var iso_stream = iso.OpenFile(id + ".raw", System.IO.FileMode.OpenOrCreate);
            sound_buffer = new byte[iso_stream.Length];
            iso_stream.Seek(0, System.IO.SeekOrigin.Begin);
            iso_stream.Read(sound_buffer, 0, sound_buffer.Length);
            iso_stream.Close();
        }

        /// <summary>
        /// Turns rect_trim's margins into the fractions cut from each end: if ActualWidth and
        /// _full_width are 400 and the right margin is 100, _trim_width is 300 and _trim_percentage
        /// is 1 - 300/400 = 0.25.
        /// </summary>
        private void CalculatePercentageTrim()
        {
            _trim_width = rect_trim.ActualWidth - rect_trim.Margin.Right;
            // A negative right margin would make the kept width exceed the full width; clamping
            // keeps _trim_percentage at 0 rather than below it.
            if (_trim_width > _full_width)
            {
                //Too wide, probably due to that the left margin was increased
                _trim_width = _full_width;
            }
            _trim_percentage = 1 - (_trim_width / _full_width);

            // The left side is not clamped: a left margin of 40 on the same 400 gives 360/400 and
            // a start fraction of 0.1.
            _trimwidthleft = rect_trim.ActualWidth - rect_trim.Margin.Left;
            _trim_percentageleft = 1 - (_trimwidthleft / _full_width);
        }

        /// <summary>
        /// Binds both pickers to one list, newest first, selects the current memo in
        /// picker_recordings, and defaults the join target to the newest memo, which may be the
        /// current one.
        /// </summary>
        private void LoadRecordings()
        {
            var recordings = ((from item in App.Profile.Recordings orderby item.CreateDate descending select item).ToList());
            var selected_item = (from item in recordings where item.ID == App.Profile.CurrentSoundID select item).FirstOrDefault();
            picker_recordings.DataContext = recordings;
            picker_appendtarget.DataContext = recordings;
            picker_recordings.SelectedItem = selected_item;
            picker_appendtarget.SelectedIndex = 0;
        }

        #region Page Life Cycle
        //Save Button
        private void li_trimmemo_Click()
        {
            //Use a backgroundworker so that we can show a progress indicator
            ShowWaitCursor();

            // The wait overlay stays up while the worker runs; completion hides it and goes back.
            var bg = new BackgroundWorker();
            bg.DoWork += new DoWorkEventHandler((a, b) =>
            {

                if (sound_buffer != null)
                {
                    int sample_size = Microsoft.Xna.Framework.Audio.Microphone.Default.GetSampleSizeInBytes(Microsoft.Xna.Framework.Audio.Microphone.Default.BufferDuration);

                    long file_length = _current_row.FileLength;
                    // FileLength divided by the bytes per microphone buffer gives a block count:
                    // 96000 bytes at 9600 per block is 10 blocks.
                    var no_of_blocks = file_length / sample_size;
                    // With _trim_percentage 0.2 and _trim_percentageleft 0.1 trim_end and
                    // trim_start are 2 and 1 blocks, leaving 7 blocks, stored as 7 × 300 = 2100 ms.
                    var trim_end = (long)(no_of_blocks * _trim_percentage);
                    

                    var trim_start = (long)(no_of_blocks * _trim_percentageleft);

                    

                    var kept_blocks = (long)(no_of_blocks - trim_end - trim_start);
                    var duration = TimeSpan.FromMilliseconds(MainPage.BUFFER_DURATION * kept_blocks);

                    var guid = Guid.NewGuid();
                    var waveoutfile = guid.ToString() + ".wav";
                    var wave = new Quadezo.WindowsPhone.Framework.WaveIO();
                    wave.channels = 1;
                    wave.BitsPerSample = 16;
                    wave.samplerate = 16000;
                    wave.length = sound_buffer.Length + 32;
                    // The written audio is sound_buffer as it stands, so the cut applies only if
                    // CalculateSoundBuffer has run since loading; the offsets above feed the
                    // duration only.
                    wave.DataLength = sound_buffer.Length;
                    wave.WaveHeaderOUT(waveoutfile);
                    wave.AppendData(sound_buffer, waveoutfile);
                    var iso = IsolatedStorageFile.GetUserStoreForApplication();
                    var f = guid.ToString() + ".raw";
                    var outw = iso.OpenFile(f, System.IO.FileMode.OpenOrCreate);
                    outw.Seek(0, System.IO.SeekOrigin.Begin);

                    outw.Write(sound_buffer, 0, sound_buffer.Length);
                    outw.Close();
                    //nothing fancy, lets just save it as another file

                    ///only create a new one when we finish writing the current file                    
                    RecordingInfo ri = new RecordingInfo();
                    ri.ID = guid;
                    ri.Alias = DateTime.Now.ToShortTimeString();
                    ri.Description = DateTime.Now.ToShortDateString();
                    ri.Location = waveoutfile;
                    ri.Duration = duration;
                    // FileLength is the byte count later divided into blocks when this memo is
                    // itself trimmed.
                    ri.FileLength = sound_buffer.Length;
                    ri.CreateDate = DateTime.Now;
                    App.Profile.Recordings.Add(ri);
                    App.Profile.Save();

                    // Stops any preview that is still playing before the page is left.
                    if (se != null)
                    {
                        se.Stop();
                    }
                }

            });
            bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler((a, b) =>
                {
                    if (b.Error != null)
                    {
                        HideWaitCursor();
                        MessageBox.Show(b.Error.Message);
                        return;
                    }
                    if (App.Profile.PromptTrim)
                    {
                        MessageBox.Show("Done, a new memo has been added to your recording list.  You can disable this prompt from the settings menu.");
                    }
                    HideWaitCursor();
                    this.NavigationService.GoBack();
                }
                );
            bg.RunWorkerAsync();
            
          
        }

        /// <summary>
        /// Playing preview instance; it is replaced on every preview and stopped on save, on stop
        /// and on navigation away.
        /// </summary>
        Microsoft.Xna.Framework.Audio.SoundEffectInstance se;
        private DispatcherTimer _playtimer;
        /// <summary>
        /// Decides whether li_preview starts or stops playback.
        /// </summary>
        private bool _previewing;

        /// <summary>
        /// The first tap recomputes the kept span, rebuilds sound_buffer from it and plays it; the
        /// next tap stops playback.
        /// </summary>
        private void li_preview_Click()
        {
            if (!_previewing)
            {
                try
                {
                    CalculatePercentageTrim();
                    li_preview.Text = "Stop";

                    // Reloading here means the preview always follows the current handle
                    // positions.
                    CalculateSoundBuffer();

                    if (se != null) se = null;
                    // The buffer is played at the microphone's sample rate, in mono.
                    var effect = new SoundEffect(sound_buffer, Microsoft.Xna.Framework.Audio.Microphone.Default.SampleRate, Microsoft.Xna.Framework.Audio.AudioChannels.Mono);
                    se = effect.CreateInstance();
                    se.Play();
                    _playtimer.Start();
                    _previewing = true;
                }
                catch (Exception)
                {
                    // Any failure from the file read or from SoundEffect lands here without
                    // starting the timer.
                    MessageBox.Show("Could not play file");
                }
            }
            else
            {
                //Stop the preview
                StopPreview();
            }
        }
        /// <summary>
        /// Used by the toggle and by both button-down handlers, so grabbing a handle halts
        /// playback; se exists whenever _previewing is true.
        /// </summary>
        private void StopPreview()
        {
            li_preview.Text = "Preview";
            se.Stop();
            _playtimer.Stop();
            _previewing = false;
        }
        //Selection changed, change the source of the current trimming sound.
        private void picker_recordings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // A null selection leaves the current memo unchanged.
            if (picker_recordings.SelectedItem != null)
            {
                var selected_item = (RecordingInfo)picker_recordings.SelectedItem;
                var some_item = (from item in App.Profile.Recordings where item.ID == selected_item.ID select item).FirstOrDefault();
                // A memo over 15 minutes is refused and the previous memo stays current.
                if (some_item.Duration.TotalMinutes > 15)
                {
                    MessageBox.Show("You have items in your library that are too long.  Recordings of this length (> 15 minutes) cannot be edited using the current version " +
                        App.Info.AppTitle + ". You can sync this file to your computer (Requires SyncServer) and edit there.");
                   
                    return;
                }

                // The new memo's audio is read at once, so a save without a drag or a preview
                // writes it.
                App.Profile.CurrentSoundID = selected_item.ID ;
                _current_row = some_item;
                CalculateSoundBuffer();
            }
        }
        #endregion

        /// <summary>
        /// Halts playback so a preview does not keep sounding after the page is left.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (se != null) se.Stop();
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Shown for the length of each background save or join, and hidden in their completion
        /// handlers or when a join is refused.
        /// </summary>
        private void ShowWaitCursor()
        {
            grid_overlay.Visibility = System.Windows.Visibility.Visible;
            progress_trim.IsIndeterminate = true;
        }
        private void HideWaitCursor()
        {
            grid_overlay.Visibility = System.Windows.Visibility.Collapsed;
            progress_trim.IsIndeterminate = false;
        }

        /// <summary>
        /// Moves the left edge of the kept span to the touch point, keeping it at least 1 px from
        /// the canvas edge and 60 px from the right margin.
        /// </summary>
        private void canvas_trimmer_beginning_MouseMove(object sender, MouseEventArgs e)
        {
            if (_left_trimming)
            {
                var pos = e.GetPosition(canvas_trimmer);
                if (_marginleft <= 0)
                {
                    _marginleft = 1;
                }
                // A 480 px canvas with a 100 px right margin gives max_left 320, so a touch at 350
                // is ignored and the handle stays put.
                var max_left = canvas_trimmer.ActualWidth - _marginright - 60;
                if (pos.X <= max_left && pos.X >= 1)
                {
                    _marginleft = pos.X;
                    // rect_trim and grid_playcursor get the same margins, so the cursor track
                    // spans exactly the kept part.
                    rect_trim.Margin = new Thickness(_marginleft, 0, _marginright, 0);
                    grid_playcursor.Margin = new Thickness(_marginleft, 0, _marginright, 0);
                    rect_lefthandle.SetValue(Canvas.LeftProperty, pos.X);
                }
            }
        }

        /// <summary>
        /// Release recomputes both fractions and reloads sound_buffer, so the next save or preview
        /// uses the new start.
        /// </summary>
        private void canvas_trimmer_beginning_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _left_trimming = false;
            CalculatePercentageTrim();
            CalculateSoundBuffer();
        }

        /// <summary>
        /// Starts a left drag, hides the play cursor and stops any preview, so playback does not go
        /// on while the buffer is about to be replaced.
        /// </summary>
        private void canvas_trimmer_beginning_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _left_trimming = true;
            var clip = LayoutInformation.GetLayoutClip(rect_trim);
            _full_width_left = clip.Bounds.Width;
            _left_x = (double)rect_trim.GetValue(Canvas.LeftProperty);
            ResetPlayCursor();
            if (_previewing)
            {
                StopPreview();
            }
        }

        /// <summary>
        /// Moves the right edge of the kept span; the touch must be more than 20 px to the right of
        /// the left margin.
        /// </summary>
        private void canvas_trimmer_MouseMove(object sender, MouseEventArgs e)
        {
            if (_trimming)
            {
                var pos = e.GetPosition(canvas_trimmer);
                // The initial 0 is raised to 1 so the >= 1 test below passes on the first move.
                if (_marginright <= 0)
                {
                    _marginright = 1;
                }
                if (_marginright >= 1 && pos.X > _marginleft + 20)
                {
                    // The right margin is the distance from the touch to the rect's right edge:
                    // with Width 400 and a touch at 300 it becomes 100, and a touch past 399 gives
                    // a margin below 1 that is not applied.
                    _marginright = rect_trim.Width - pos.X;
                    if (_marginright >= 1)
                    {
                        rect_trim.Margin = new Thickness(_marginleft, 0, _marginright, 0);
                        grid_playcursor.Margin = new Thickness(_marginleft, 0, _marginright, 0);
                        rect_righttrimhandle.SetValue(Canvas.LeftProperty, pos.X);
                    }
                }
            }
        }

        private void canvas_trimmer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _trimming = false;
            CalculatePercentageTrim();
            CalculateSoundBuffer();
        }

        /// <summary>
        /// Starts a right drag and refreshes _full_width from rect_trim.Width, which the margins do
        /// not change, before stopping any preview.
        /// </summary>
        private void canvas_trimmer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResetPlayCursor();
            _trimming = true;
            _x = (double)rect_trim.GetValue(Canvas.LeftProperty);
            _full_width = rect_trim.Width;
            if (_previewing)
            {
                StopPreview();
            }
        }

        //Load the part of the current recording that lies between the trim handles
        private void CalculateSoundBuffer()
        {
            // Works in whole microphone blocks, so each slice starts and ends on a block boundary.
            int sample_size = Microsoft.Xna.Framework.Audio.Microphone.Default.GetSampleSizeInBytes(Microsoft.Xna.Framework.Audio.Microphone.Default.BufferDuration);
            long file_length = _current_row.FileLength;
            var no_of_blocks = file_length / sample_size;
            // _trim_percentage cuts from the end and _trim_percentageleft from the start, and both
            // round down to whole blocks.
            var trim_end = (long)(no_of_blocks * _trim_percentage);
            var trim_start = (long)(no_of_blocks * _trim_percentageleft);

            var clip = LayoutInformation.GetLayoutClip(rect_trim);
            // The kept span's width on screen is split into one step per kept block: a 300 px clip
            // over 6 blocks moves 50 px per tick.
            _cursor_move_distance = clip.Bounds.Width / (no_of_blocks - trim_end - trim_start);
            var margin = rect_playcursor.Margin;
            // A right margin equal to the clip width parks the cursor at the left edge, and the
            // cursor then takes its first step at once.
            margin.Right = clip.Bounds.Width;
            rect_playcursor.Margin = margin;
            margin.Right -= _cursor_move_distance;
            rect_playcursor.Margin = margin;
            rect_playcursor.Visibility = System.Windows.Visibility.Visible;

            // With 10 blocks of 9600 bytes, trim_start 2 and trim_end 1, the read seeks to 19200
            // and takes 67200 bytes.
            var start_offset = sample_size * trim_start;
            var length = (no_of_blocks - trim_end - trim_start) * sample_size;
            var id = _current_row.ID;
            var iso = IsolatedStorageFile.GetUserStoreForApplication();
            var iso_stream = iso.OpenFile(id + ".raw", System.IO.FileMode.OpenOrCreate);
            sound_buffer = new byte[length];
            iso_stream.Seek(start_offset, System.IO.SeekOrigin.Begin);
            iso_stream.Read(sound_buffer, 0, sound_buffer.Length);
            iso_stream.Close();
        }

        /// <summary>
        /// Hidden while a handle is dragged; CalculateSoundBuffer shows it again once the span is
        /// known.
        /// </summary>
        private void ResetPlayCursor()
        {
            rect_playcursor.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
