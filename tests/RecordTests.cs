/*
 * Drives recording on MainPage with the fake microphone and checks the saved files through
 * AssertSaved, which rebuilds the expected WAV header byte by byte. Bars reads the heights of the
 * level bars, and Field reads private page fields by reflection for values the dump does not show.
 * Pause, lock, quit and restart must still end in a single recording whose first blocks come from
 * the first session and the rest from the second. Dispose runs after each test and clears
 * PHONE_MICROPHONE.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Microsoft.Xna.Framework.Audio;
using VoiceRecorder;
using Xunit;

namespace Tests
{
    /// <summary>Record, pause and resume, dim lights, the trial limit (MainPage).</summary>
    public class RecordTests : IDisposable
    {
        /// <summary>
        /// 9600 bytes is 300 ms at 32000 bytes per second.
        /// </summary>
        const int Block = 9600;

        public void Dispose() { Environment.SetEnvironmentVariable("PHONE_MICROPHONE", null); }

        /// <summary>The single saved recording: ID.wav (44-byte header, 16 kHz 16-bit mono) and ID.raw hold the
        /// expected bytes, a whole number of 300 ms blocks, and the profile entry matches; temp.buffer is gone.</summary>
        static RecordingInfo AssertSaved(Func<int, byte[]> expected)
        {
            // Single also asserts that exactly one recording exists.
            var info = App.Profile.Recordings.Single();
            byte[] raw = AppHarness.Read(info.ID + ".raw"), wav = AppHarness.Read(info.ID + ".wav");
            Assert.True(raw.Length > 0 && raw.Length % Block == 0);
            // expected receives the saved length so callers can build bytes of that size.
            Assert.Equal(expected(raw.Length), raw);
            var header = new MemoryStream();
            var w = new BinaryWriter(header);
            // The standard 44-byte PCM header: RIFF size = data + 36, a 16-byte fmt chunk, format
            // 1, one channel, 16000 Hz, 32000 bytes per second, 2-byte frames, 16 bits, then the
            // data chunk size.
            w.Write("RIFF".ToCharArray()); w.Write(raw.Length + 36); w.Write("WAVEfmt ".ToCharArray()); w.Write(16);
            w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(raw.Length);
            Assert.Equal(header.ToArray().Concat(raw).ToArray(), wav);
            Assert.Equal(info.ID + ".wav", info.Location);
            // 300 ms per block, e.g. 5 blocks give 1500 ms.
            Assert.Equal(TimeSpan.FromMilliseconds(300 * (raw.Length / Block)), info.Duration);
            // FileLength is the data length plus 32, e.g. 48000 gives 48032.
            Assert.Equal(raw.Length + 32, info.FileLength);
            // The buffer used during recording must be gone once the recording is saved.
            Assert.False(AppHarness.Store.FileExists("temp.buffer"));
            return info;
        }

        static double[] Bars(AppHarness app)
        {
            // Reads rect_0 to rect_99 by name; a missing element fails the cast.
            return Enumerable.Range(0, 100).Select(i => ((FrameworkElement)app.Host.Page.FindName("rect_" + i)).Height).ToArray();
        }

        static object Field(AppHarness app, string name)
        {
            // Reads a private instance field by name; a misspelt name gives null and the call
            // throws.
            return app.Host.Page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Host.Page);
        }

        [Fact]
        public void RecordAndStopSavesTheMicrophoneBlocksAsWavAndRaw()
        {
            var pcm = AppHarness.Pcm(30);
            AppHarness.Microphone(pcm);
            var app = new AppHarness();
            DateTime start = DateTime.Now;
            // After 1500 ms the timer shows one second, the button offers to stop, and at least
            // one bar is raised.
            string during = app.Run("tap btn_record", "wait 1500", "show");
            Assert.Contains("txt_duration TextBlock Visible Text=\"00:00:01\"", during);
            Assert.Contains("btn_record NextPrevButton Visible Text=\"Stop Recording\"", during);
            Assert.Contains(Bars(app), h => h > 0);
            string after = app.Run("tap btn_record", "wait 300", "show");
            Assert.Contains("1 Recordings", after);
            var info = AssertSaved(n => pcm.Take(n).ToArray());
            Assert.True(info.Duration >= TimeSpan.FromMilliseconds(1500));
            Assert.InRange(info.CreateDate, start, DateTime.Now);
            // The alias starts, before its first '.', with the short time of the start or of one
            // second later, in case the clock ticks over.
            Assert.Contains(info.Alias.Split('.')[0], new[] { start.ToShortTimeString(), start.AddSeconds(1).ToShortTimeString() });
            // Every bar falls back to zero after stopping.
            Assert.All(Bars(app), h => Assert.Equal(0, h));
        }

        [Fact]
        public void PauseResumeLockAndRestartKeepOneRecording()
        {
            var first = AppHarness.Pcm(30);
            AppHarness.Microphone(first);
            var app = new AppHarness();
            // Pausing stops the microphone but keeps temp.buffer for resuming.
            app.Run("tap btn_record", "wait 700", "tap btn_pause", "wait 700");
            Assert.Equal(MicrophoneState.Stopped, Microphone.Default.State);
            Assert.True(AppHarness.Store.FileExists("temp.buffer"));
            // btn_pause_2 resumes; locking the phone then stops the microphone again and shows the
            // resume button, and still no .wav is written.
            app.Run("tap btn_pause_2", "wait 700");
            string locked = app.Run("lock", "wait 400", "show");
            Assert.Equal(MicrophoneState.Stopped, Microphone.Default.State);
            Assert.Contains("btn_pause_2 Button Visible", locked);
            Assert.Empty(AppHarness.Files("*.wav"));
            app.Run("quit");
            ((IDisposable)Field(app, "_raw_file_buffer")).Dispose();   // on the phone the process ends with its open files

            var second = AppHarness.Pcm(30, seed: 3);
            AppHarness.Microphone(second);
            // The second microphone buffer differs from the first, so saved blocks show which
            // session recorded them.
            app = new AppHarness(fresh: false);
            // After a restart on the kept store, the unfinished recording is offered for resume.
            Assert.Contains("btn_pause_2 Button Visible", app.Run("show"));
            app.Run("tap btn_pause_2");
            // _record_time at resume holds the length kept from the first session.
            var resumedAt = (TimeSpan)Field(app, "_record_time");
            app.Run("wait 700", "tap btn_stoprecord", "wait 300");
            // before counts the leading saved blocks that match the first buffer; the expected
            // bytes are those blocks followed by the start of the second buffer.
            int before = 0;
            AssertSaved(n =>
            {
                var raw = AppHarness.Read(App.Profile.Recordings.Single().ID + ".raw");
                while (before < n / Block && raw.Skip(before * Block).Take(Block).SequenceEqual(first.Skip(before * Block).Take(Block))) before++;
                return first.Take(before * Block).Concat(second.Take(n - before * Block)).ToArray();
            });
            // The first session ran at least 3 blocks, and the final duration grows past the
            // resume point.
            Assert.True(before >= 3 && App.Profile.Recordings.Single().Duration > resumedAt);
            // The resume time equals the kept blocks × 300 ms, e.g. 4 blocks give 1200 ms.
            Assert.Equal(TimeSpan.FromMilliseconds(300 * before), resumedAt);
        }

        [Fact]
        public void DimLightsHidesTheBarsButStoresTheAudio()
        {
            var pcm = AppHarness.Pcm(30);
            AppHarness.Microphone(pcm);
            var app = new AppHarness();
            // Turning on the dim setting sets DimLightsWhileRecording in the profile.
            app.Run("tap settings", "tap chk_dimlightsonrecord", "back");
            Assert.True(App.Profile.DimLightsWhileRecording);
            // While dimmed the overlay shows and no bar moves, yet the audio is still saved.
            Assert.Contains("grid_dimlights Grid Visible", app.Run("tap btn_record", "wait 900", "show"));
            Assert.All(Bars(app), h => Assert.Equal(0, h));
            Assert.Contains("grid_dimlights Grid Collapsed", app.Run("tap grid_dimlights", "wait 300", "show"));
            app.Run("tap btn_stoprecord", "wait 300");
            AssertSaved(n => pcm.Take(n).ToArray());
        }

        [Fact]
        public void TrialStopsTheSixthRecordingUnlessBought()
        {
            AppHarness.Microphone(AppHarness.Pcm(30));
            var app = new AppHarness();
            // Five short takes reach the trial limit.
            for (int i = 0; i < 5; i++) app.Run("tap btn_record", "wait 400", "tap btn_stoprecord", "wait 100");
            Assert.Contains("5 Recordings", app.Run("show"));
            // The filter hides every row, yet the limit still counts all five profile entries;
            // "ok" is issued before the tap and opens the store page.
            string asked = app.Run("select panorama 1", "type txt_filter zzz", "select panorama 0", "ok", "tap btn_record");
            Assert.Contains("You can only make 5 recordings in Trial Mode", asked);
            Assert.Contains("[MarketplaceDetailTask]", asked);
            // Declining starts nothing: still five entries, the microphone stopped and no
            // temp.buffer.
            string declined = app.Run("cancel", "tap btn_record", "wait 400", "show");
            Assert.DoesNotContain("[MarketplaceDetailTask]", declined);
            Assert.Equal(5, App.Profile.Recordings.Count);
            Assert.Equal(MicrophoneState.Stopped, Microphone.Default.State);
            Assert.False(AppHarness.Store.FileExists("temp.buffer"));

            // Reflection flips the private static _is_trial flag; finally sets it back to true so
            // later tests run in trial mode.
            var trial = typeof(Microsoft.Phone.Marketplace.LicenseInformation).GetField("_is_trial", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                trial.SetValue(null, false);
                string paid = app.Run("tap btn_record", "wait 400", "tap btn_stoprecord", "wait 100", "show");
                Assert.DoesNotContain("Trial Mode", paid);
                Assert.Contains("6 Recordings", paid);
            }
            finally { trial.SetValue(null, true); }
        }
    }
}
