/*
 * Prepares playback of the profile's current recording. It makes sure a raw copy named after the
 * recording's ID exists, creating it from the recording's WAV when it is missing, and then hands
 * that file to a SoundPlayer whose buffer length is MainPage.BUFFER_DURATION. The player's Elapsed
 * reports drive the progress bar and the elapsed text, the buttons drive the player, and leaving
 * the page stops it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public partial class PlaybackPage : PhoneApplicationPage
    {
        SoundPlayer _player;

        /// <summary>
        /// Plays the current recording's raw copy, ID.raw, through the framework's SoundPlayer. A
        /// recording converted from the old library has only its WAV, so its samples are copied out
        /// to ID.raw first.
        /// </summary>
        public PlaybackPage()
        {
            InitializeComponent();
            this.ApplicationTitle.Text = App.Info.AppTitle + " | Playback";

            string raw = App.Profile.CurrentSoundID + ".raw";
            // The copy is made only on the first visit; later visits find ID.raw and play it
            // directly.
            if (!App.FileSystem.FileExists(raw))
            {
                RecordingInfo current = App.Profile.Recordings.Where(row => row.ID == App.Profile.CurrentSoundID).FirstOrDefault();
                using (var wav = App.FileSystem.OpenFile(current.Location, FileMode.Open))
                using (var pcm = App.FileSystem.OpenFile(raw, FileMode.Create))
                {
                    // Reading starts after the first 44 bytes, the size of a standard WAV header,
                    // and goes on in 4096-byte chunks.
                    wav.Seek(44, SeekOrigin.Begin);
                    foreach (var chunk in wav.ChunkFileAsEnumerable(4096))
                        pcm.Write(chunk, 0, chunk.Length);
                }
            }
            _player = new SoundPlayer(raw, TimeSpan.FromMilliseconds(MainPage.BUFFER_DURATION));
            _player.Elapsed += (length, played) =>
            {
                this.progress_playback.Maximum = length;
                this.progress_playback.Value = played;
                // Elapsed time is the buffer length times played over SampleSize; with a 100 ms
                // buffer, SampleSize 3200 and played 16000, that is 100 × 16000 / 3200 = 500 ms.
                this.txt_elapsed.Text = TimeSpan.FromMilliseconds(_player.BufferDuration.TotalMilliseconds * played / _player.SampleSize).ToFormatedString(true);
            };

            // SoundPlayer's Stop, Pause and skips need a Play first, so they only act once playing.
            this.btn_play.Click += (a, b) => _player.Play();
            this.btn_pause.Click += (a, b) => { if (_player.PlayState == PlayStateEnum.Playing) _player.Pause(); };
            this.btn_stop.Click += (a, b) => { if (_player.PlayState != PlayStateEnum.Stopped) _player.Stop(); };
            this.btn_skipforward.Click += (a, b) => { if (_player.PlayState != PlayStateEnum.Stopped) _player.SkipForward(); };
            this.btn_skipbackwards.Click += (a, b) => { if (_player.PlayState != PlayStateEnum.Stopped) _player.SkipBackwards(); };
        }

        /// <summary>
        /// Leaving the page stops a playing or paused player, under the same guard as the Stop
        /// button.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (_player.PlayState != PlayStateEnum.Stopped)
                _player.Stop();
            base.OnNavigatedFrom(e);
        }
    }
}
