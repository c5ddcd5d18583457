/*
 * Covers the recording options page, the custom alias page, pinning to the music hub, and the
 * trimmer's trim, preview, append, prepend and 15-minute limit. Record feeds known PCM to the fake
 * microphone and records just long enough to get every block, asserting the saved .raw equals it.
 * Options opens the options page for one list row; Newest returns the last profile entry's .raw
 * after checking that its .wav holds the same bytes after the 44-byte header. Cut slices whole
 * blocks, so expected results are written as block ranges of A and B.
 */
using System;
using System.IO;
using System.Linq;
using VoiceRecorder;
using Xunit;

namespace Tests
{
    /// <summary>Recording options, custom alias, pin, trim with preview, append and prepend.</summary>
    public class OptionsTests
    {
        /// <summary>
        /// 9600 bytes is 300 ms of 16 kHz 16-bit mono audio (32000 bytes per second).
        /// </summary>
        const int Block = 9600;
        /// <summary>
        /// A has 10 blocks (3 s); B has 4 blocks (1.2 s) from another seed, so the two never match
        /// by chance.
        /// </summary>
        static readonly byte[] A = AppHarness.Pcm(10), B = AppHarness.Pcm(4, 3);

        /// <summary>Records the PCM (blocks x 300 ms) on a fresh or kept store.</summary>
        static AppHarness Record(byte[] pcm, bool fresh = true)
        {
            AppHarness.Microphone(pcm);
            var app = new AppHarness(fresh);
            // The wait is 300 ms per block plus 150 ms, e.g. 3150 ms for A, so the last block
            // arrives before the second tap stops; the 800 ms wait lets saving finish.
            app.Run("tap btn_record", "wait " + (pcm.Length / Block * 300 + 150), "tap btn_record", "wait 800");
            // Recordings.Last() is the entry just added.
            Assert.Equal(pcm, AppHarness.Read(App.Profile.Recordings.Last().ID + ".raw"));
            return app;
        }

        /// <summary>Opens recording options for the Nth recording of the list (newest first).</summary>
        static string Options(AppHarness app, int index = 0)
        {
            return app.Run("select panorama 1", "select list_recordings " + index, "tap li_editinfo", "show");
        }

        /// <summary>The newest memo's .raw, checked against its .wav's data.</summary>
        static byte[] Newest()
        {
            var id = App.Profile.Recordings.Last().ID;
            var raw = AppHarness.Read(id + ".raw");
            // Skip(44) drops the WAV header, leaving only the sample data.
            Assert.Equal(raw, AppHarness.Read(id + ".wav").Skip(44).ToArray());
            return raw;
        }

        /// <summary>
        /// Cut(A, 2, 8) returns bytes 19200 to 95999: blocks 2 to 9.
        /// </summary>
        static byte[] Cut(byte[] b, int fromBlock, int blocks) { return b.Skip(fromBlock * Block).Take(blocks * Block).ToArray(); }

        [Fact]
        public void OptionsListCustomLabelsOnceAndChoosingOneSetsAlias()
        {
            var app = Record(B);
            var row = App.Profile.Recordings[0];
            // The label is added to the in-memory profile; reopening the page lists it once in
            // list_comonaliases.
            App.Profile.CustomLabels.Add("Meeting");
            Assert.Contains("txt_alias TextBlock Visible Text=\"" + row.Alias + "\"", Options(app));
            string shown = app.Run("back", "tap li_editinfo", "show");
            Assert.Contains("list_comonaliases ListBox Visible SelectedIndex=-1 Items=[\"Meeting\"]", shown);
            // Choosing a label sets the alias and saves the profile at once, leaving the
            // description as it was.
            Assert.Contains("txt_alias TextBlock Visible Text=\"Meeting\"", app.Run("select list_comonaliases 0", "show"));
            var saved = Preferences.Load().Recordings[0];
            Assert.Equal("Meeting", saved.Alias);
            Assert.Equal(row.Description, saved.Description);
        }

        [Fact]
        public void CustomAliasSavesBothAndAddsLabelOnce()
        {
            var app = Record(B);
            var row = App.Profile.Recordings[0];
            Options(app);
            // The custom page opens filled with the current alias and description.
            string page = app.Run("tap li_custom", "show");
            Assert.Contains("txt_filename TextBox Visible Text=\"" + row.Alias + "\"", page);
            Assert.Contains("txt_description TextBox Visible Text=\"" + row.Description + "\"", page);
            string back = app.Run("type txt_filename Meeting", "type txt_description weekly notes", "tap btn_save", "show");
            Assert.Contains("page /recordingoptions.xaml", back);
            Assert.Contains("Items=[\"Meeting\"]", back);
            // Saving "MEETING" adds no second label, so labels are matched without case, while the
            // alias keeps the typed case.
            app.Run("tap li_custom", "type txt_filename MEETING", "tap btn_save");
            var saved = Preferences.Load();
            Assert.Equal(new[] { "Meeting" }, saved.CustomLabels);
            Assert.Equal("MEETING", saved.Recordings[0].Alias);
            Assert.Equal("weekly notes", saved.Recordings[0].Description);
        }

        [Fact]
        public void PinWritesMusicHubItem()
        {
            var app = Record(B);
            var row = App.Profile.Recordings[0];
            Options(app);
            // Pinning records a recent-play hub item with the alias as title and "vr=" plus the ID
            // as context.
            Assert.Contains("[MediaHistory] RecentPlay Title=" + row.Alias + " Source= PlayerContext=vr=" + row.ID, app.Run("tap li_pin"));
        }

        [Fact]
        public void TrimKeepsWholeBlocksAndPreviewPlaysThem()
        {
            string speaker = Path.GetTempFileName();
            try
            {
                var app = Record(A);
                Options(app);
                // The speaker is redirected only after recording, so it receives preview output
                // alone.
                Environment.SetEnvironmentVariable("PHONE_SPEAKER", speaker);
                // This drag leaves the first 8 of A's 10 blocks selected, as the preview and saved
                // bytes show.
                app.Run("tap li_trimmemo", "drag rect_righttrimhandle 380 300");
                // Preview turns the button into "Stop", and a second tap turns it back; the
                // speaker by then holds the whole selection.
                Assert.Contains("li_preview NextPrevButton Visible Text=\"Stop\"", app.Run("tap li_preview", "show"));
                Assert.Contains("li_preview NextPrevButton Visible Text=\"Preview\"", app.Run("tap li_preview", "show"));
                Assert.Equal(Cut(A, 0, 8), File.ReadAllBytes(speaker));
                // Tapping trim again saves the selection as a new memo and returns to the options
                // page.
                string saved = app.Run("tap li_trimmemo", "wait 300", "show");
                Assert.Contains("[MessageBox] Done, a new memo", saved);
                Assert.Contains("page /recordingoptions.xaml", saved);
                Assert.Equal(Cut(A, 0, 8), Newest());
                // 8 blocks × 300 ms = 2.4 s.
                Assert.Equal(TimeSpan.FromSeconds(2.4), App.Profile.Recordings.Last().Duration);

                // The result is blocks 2 to 9 of A, so this trim starts from the full original
                // with the right handle back at its end.
                app.Run("tap li_trimmemo", "drag rect_lefthandle 0 100", "tap li_trimmemo", "wait 300");
                Assert.Equal(Cut(A, 2, 8), Newest());
            }
            finally { Environment.SetEnvironmentVariable("PHONE_SPEAKER", null); File.Delete(speaker); }
        }

        [Fact]
        public void AppendAndPrependJoinMemosThatTrimOverTheirWholeLength()
        {
            string speaker = Path.GetTempFileName();
            try
            {
                // Quitting and recording B on the kept store leaves A as the older entry and B as
                // the newest.
                Record(A).Run("quit");
                var app = Record(B, fresh: false);
                Options(app, 1);   // A, with B the newest
                // With A open, append adds the picked memo after it: A then B, 14 blocks, 4.2 s.
                Assert.Contains("[MessageBox] Done, a new memo", app.Run("tap li_trimmemo", "select picker_appendtarget 0", "tap btn_append", "wait 300"));
                Assert.Equal(A.Concat(B), Newest());
                Assert.Equal(TimeSpan.FromSeconds(4.2), App.Profile.Recordings.Last().Duration);
                // Prepend puts the picked memo in front, giving B then A.
                app.Run("tap li_trimmemo", "select picker_appendtarget 1", "tap btn_prepend", "wait 300");
                var joined = B.Concat(A).ToArray();
                Assert.Equal(joined, Newest());

                Environment.SetEnvironmentVariable("PHONE_SPEAKER", speaker);
                // picker_recordings lists newest first: index 0 is the B-then-A memo, and two
                // preview taps play it fully to the speaker.
                app.Run("tap li_trimmemo", "select picker_recordings 0", "tap li_preview", "tap li_preview");
                Assert.Equal(joined, File.ReadAllBytes(speaker));
                // The same drag as before, now applied to a 14-block memo.
                app.Run("drag rect_righttrimhandle 380 300", "tap li_trimmemo", "wait 300");
                Assert.Equal(Cut(joined, 0, 11), Newest());   // 14 blocks less a quarter, rounded down
                // Five memos now exist; newest first, index 3 is B.
                app.Run("tap li_trimmemo", "select picker_recordings 3", "tap li_trimmemo", "wait 300");
                Assert.Equal(B, Newest());   // the picked memo's audio, untouched handles
            }
            finally { Environment.SetEnvironmentVariable("PHONE_SPEAKER", null); File.Delete(speaker); }
        }

        [Fact]
        public void MemosOverFifteenMinutesAreRefused()
        {
            var app = Record(B);
            var row = App.Profile.Recordings[0];
            // Only the in-memory Duration changes; the length check reads it, not the audio.
            row.Duration = TimeSpan.FromMinutes(15.5);
            Options(app);
            string refused = app.Run("tap li_trimmemo", "show");
            Assert.Contains("[MessageBox] Recordings of this length (> 15 minutes) cannot be edited", refused);
            Assert.Contains("page /recordingoptions.xaml", refused);

            row.Duration = TimeSpan.FromMinutes(15);   // the limit itself may still be edited
            Assert.Contains("page /RecordingTrimmer.xaml", app.Run("tap li_trimmemo", "show"));
            // The entry is also the append target, so at 16 minutes append is refused, the overlay
            // is hidden again, the page stays and no memo is added.
            row.Duration = TimeSpan.FromMinutes(16);
            string join = app.Run("tap btn_append", "wait 300", "show");
            Assert.Contains("[MessageBox] The recording you want to append is too long.", join);
            Assert.Contains("grid_overlay Grid Collapsed", join);
            Assert.Contains("page /RecordingTrimmer.xaml", join);
            Assert.Single(App.Profile.Recordings);
        }
    }
}
