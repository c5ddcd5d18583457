/*
 * Drives the app through AppHarness scripts of taps, selections, typing, waits and "show" dumps,
 * then checks the dump text, the profile and the files in the store. Library builds the same
 * three-recording fixture for every test, so list order, aliases, descriptions and lengths are
 * known in advance. Texts pulls the text of visible TextBlocks of one name out of a dump, in dump
 * order, and Rec finds a profile entry by alias. Playback tests point PHONE_SPEAKER at a temp file
 * and compare what the app writes there with the recording's .raw bytes; their finally blocks
 * unset the variable and delete the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using VoiceRecorder;
using Xunit;

namespace Tests
{
    /// <summary>The recordings list and filter, details and next, delete, clear library, playback, more options.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// Aliases[i] goes to the i-th oldest recording, so "Alpha memo" is the oldest and longest
        /// (the 1500 ms take) and "Zulu memo" is the newest.
        /// </summary>
        static readonly string[] Aliases = { "Alpha memo", "beta memo", "Zulu memo" };

        /// <summary>Three recordings of known PCM (oldest longest), each named through RecordingOptions' custom alias page.</summary>
        static AppHarness Library(out byte[] pcm)
        {
            // Pcm(30) gives 30 blocks of 9600 bytes; the fake microphone hands them out in order,
            // so the three recordings take consecutive slices of this one buffer.
            pcm = AppHarness.Pcm(30);
            AppHarness.Microphone(pcm);
            var app = new AppHarness();
            // Each pass records, stops and waits 300 ms before the next take; the waits make the
            // first recording clearly longer than the other two.
            foreach (var wait in new[] { "wait 1500", "wait 600", "wait 600" })
                app.Run("tap btn_record", wait, "tap btn_stoprecord", "wait 300");
            // With i = 0 the row picked is index 2, the oldest; the two backs leave the custom
            // page and then the options page, returning to the main page for the next pass.
            for (int i = 0; i < 3; i++)   // the list is newest first
                app.Run("select panorama 1", "select list_recordings " + (2 - i), "tap li_editinfo", "tap li_custom",
                    "type txt_filename " + Aliases[i], "type txt_description note " + i, "tap btn_save", "back", "back");
            return app;
        }

        /// <summary>
        /// Single throws on no match or on several, so aliases used with it must be unique in the
        /// profile.
        /// </summary>
        static RecordingInfo Rec(string alias) { return App.Profile.Recordings.Single(r => r.Alias == alias); }

        /// <summary>
        /// Matches dump lines of the form `name TextBlock Visible Text="..."` and returns each
        /// captured text; collapsed blocks never match, and name goes into the pattern unescaped.
        /// </summary>
        static string[] Texts(string shown, string name)
        {
            return Regex.Matches(shown, name + " TextBlock Visible Text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void ListShowsNewestFirstFiltersByAliasAndDropsEntriesWithoutFile()
        {
            byte[] pcm;
            var app = Library(out pcm);
            // Sorting by CreateDate puts the .raw files in recording order; joined, they must
            // equal the start of the microphone buffer, so no bytes are lost or repeated between
            // takes.
            var raws = App.Profile.Recordings.OrderBy(r => r.CreateDate).Select(r => AppHarness.Read(r.ID + ".raw")).ToArray();
            Assert.Equal(pcm.Take(raws.Sum(r => r.Length)), raws.SelectMany(r => r));
            string all = app.Run("show");
            Assert.Contains("3 Recordings", all);
            Assert.Equal(new[] { "Zulu memo", "beta memo", "Alpha memo" }, Texts(all, "txt_heading"));
            Assert.Equal(new[] { "note 2", "note 1", "note 0" }, Texts(all, "txt_description"));
            // The first txt_duration match is skipped because it precedes the list rows; the rest
            // show whole seconds with the fraction dropped, so the short takes read 00:00:00 and
            // the longest 00:00:01.
            Assert.Equal(new[] { "00:00:00", "00:00:00", "00:00:01" }, Texts(all, "txt_duration").Skip(1));
            // "ALP" still finds "Alpha memo", so the filter ignores case; the hidden-items grid
            // shows only when the filter leaves nothing, as "q" does.
            string alp = app.Run("type txt_filter ALP", "show");
            Assert.Equal(new[] { "Alpha memo" }, Texts(alp, "txt_heading"));
            Assert.Contains("grid_hiddenitems Grid Collapsed", alp);
            Assert.Contains("grid_hiddenitems Grid Visible", app.Run("type txt_filter q", "show"));
            // Typing with no text clears the filter and all three rows come back.
            Assert.Equal(3, Texts(app.Run("type txt_filter", "show"), "txt_heading").Length);

            // Only the audio file is removed; after a restart that keeps the store, the entry
            // whose Location is gone is dropped from the list and from the saved profile.
            AppHarness.Store.DeleteFile(Rec("Zulu memo").Location);
            app.Run("quit");
            app = new AppHarness(fresh: false);
            Assert.Equal(new[] { "beta memo", "Alpha memo" }, Texts(app.Run("show"), "txt_heading"));
            app.Run("quit");
            Assert.Equal(2, Preferences.Load().Recordings.Count);
        }

        [Fact]
        public void DetailsShowTheSelectedRecordingAndNextMovesToTheNewer()
        {
            var app = Library(out _);
            // Selecting a row while panorama item 0 is shown only gives a hint instead of opening
            // details.
            Assert.Contains("Please slide over to the recording list", app.Run("select panorama 0", "select list_recordings 2"));
            string details = app.Run("select panorama 1", "select list_recordings 2", "show");
            Assert.Contains("grid_itemdetails Grid Visible", details);
            // Last() is used because list rows carry controls of the same names; the details
            // panel's copies come last in the dump.
            Assert.Equal(new[] { "Alpha memo", "note 0", "00:00:01" }, new[] { "txt_alias", "txt_description", "txt_playduration" }.Select(n => Texts(details, n).Last()));
            Assert.Equal(Rec("Alpha memo").ID, App.Profile.CurrentSoundID);
            // li_next walks toward newer recordings, Alpha to beta to Zulu, and moves
            // CurrentSoundID with it.
            Assert.Equal("beta memo", Texts(app.Run("tap li_next", "show"), "txt_alias").Last());
            Assert.Equal(Rec("beta memo").ID, App.Profile.CurrentSoundID);
            Assert.Equal("Zulu memo", Texts(app.Run("tap li_next", "show"), "txt_alias").Last());
            // At the newest recording li_next only reports the end.
            Assert.Contains("Last recording reached", app.Run("tap li_next"));
            // back closes the details panel without leaving MainPage.
            string closed = app.Run("back", "show");
            Assert.Contains("page /MainPage.xaml", closed);
            Assert.Contains("grid_itemdetails Grid Collapsed", closed);
        }

        [Fact]
        public void DeleteAsksThenRemovesBothFilesAndTheEntry()
        {
            var app = Library(out _);
            var beta = Rec("beta memo");
            // The answer is issued before the tap that raises the prompt; with "cancel" the prompt
            // appears and the files stay.
            Assert.Contains("Really Delete?", app.Run("select panorama 1", "select list_recordings 1", "cancel", "tap li_deleterecording"));
            Assert.True(AppHarness.Store.FileExists(beta.ID + ".raw"));
            // With "ok" the row goes, both the .wav and the .raw are deleted, and the saved
            // profile loses the entry.
            string after = app.Run("ok", "tap li_deleterecording", "show");
            Assert.Equal(new[] { "Zulu memo", "Alpha memo" }, Texts(after, "txt_heading"));
            Assert.False(AppHarness.Store.FileExists(beta.ID + ".wav") || AppHarness.Store.FileExists(beta.ID + ".raw"));
            Assert.DoesNotContain(Preferences.Load().Recordings, r => r.ID == beta.ID);

            // With PromptDelete off, deletion happens at once and no prompt text appears.
            App.Profile.PromptDelete = false;
            Assert.DoesNotContain("Really Delete?", app.Run("select list_recordings 0", "tap li_deleterecording"));
            Assert.Equal(new[] { "Alpha memo" }, App.Profile.Recordings.Select(r => r.Alias));
        }

        [Fact]
        public void ClearLibraryDeletesEveryRecordingFile()
        {
            var app = Library(out _);
            app.Run("cancel", "tap clear library");
            // After cancelling, all 3 recordings still have both files: 3 × 2 = 6.
            Assert.Equal(6, AppHarness.Files("*.wav").Length + AppHarness.Files("*.raw").Length);
            // Confirming deletes every .wav and .raw, resets the count text to 0 and empties the
            // profile list.
            Assert.Contains("Really Clear all?", app.Run("ok", "tap clear library"));
            Assert.Empty(AppHarness.Files("*.wav").Concat(AppHarness.Files("*.raw")));
            Assert.Contains("txt_recordingcount TextBlock Visible Text=\"0 Recordings\"", app.Run("show"));
            Assert.Empty(App.Profile.Recordings);
        }

        [Fact]
        public void PlaybackWritesTheMusicHubAndPlaysTheRawFileToTheSpeaker()
        {
            var app = Library(out _);
            // The temp file acts as the speaker: the app writes the bytes it plays into it.
            string speaker = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("PHONE_SPEAKER", speaker);
            try
            {
                var alpha = Rec("Alpha memo");
                byte[] raw = AppHarness.Read(alpha.ID + ".raw");
                string hub = app.Run("select panorama 1", "select list_recordings 2", "tap li_launchplayer", "show");
                // Launching the player records a now-playing hub entry whose PlayerContext is
                // "vr=" plus the recording ID, then opens the playback page.
                Assert.Contains("[MediaHistory] NowPlaying Title=Alpha memo Source= PlayerContext=vr=" + alpha.ID, hub);
                Assert.Contains("page /playbackpage.xaml", hub);
                // The 2500 ms wait outlasts the recording, so the whole .raw reaches the speaker
                // and the progress bar ends at its byte length.
                string played = app.Run("tap btn_play", "wait 2500", "show");
                Assert.Equal(raw, File.ReadAllBytes(speaker));
                Assert.Contains("progress_playback ProgressBar Visible Value=" + raw.Length, played);
                Assert.Contains("txt_elapsed TextBlock Visible Text=\"00:00:01\"", played);

                Assert.Contains("page /MainPage.xaml", app.Run("back", "tap btn_playbackcontrols", "back", "show"));
                // Navigating with vr set to a known ID opens playback for it; an unknown GUID
                // gives a "no longer exists" message instead.
                Assert.Contains("page /playbackpage.xaml", app.Run("navigate /MainPage.xaml?vr=" + alpha.ID, "show"));
                Assert.Contains("no longer exists", app.Run("navigate /MainPage.xaml?vr=" + Guid.NewGuid()));
            }
            finally { Environment.SetEnvironmentVariable("PHONE_SPEAKER", null); File.Delete(speaker); }
        }

        /// <summary>Chunks of 600 ms (19200 bytes): pause holds, leaving the page stops, skips move by chunks, stop ends.</summary>
        [Fact]
        public void PlaybackControlsPauseSkipStopAndLeaving()
        {
            var app = Library(out _);
            string speaker = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("PHONE_SPEAKER", speaker);
            try
            {
                byte[] raw = AppHarness.Read(Rec("Alpha memo").ID + ".raw");
                // part(from, to) returns chunks from..to-1 of 19200 bytes, 600 ms at 32000 bytes
                // per second; Take stops at the end, so a final chunk may be short.
                Func<int, int, byte[]> part = (from, to) => raw.Skip(from * 19200).Take((to - from) * 19200).ToArray();
                // Stop and pause tapped before any play change nothing: the next check finds only
                // the first chunk on the speaker.
                app.Run("select panorama 1", "select list_recordings 2", "tap btn_playbackcontrols", "tap btn_stop", "tap btn_pause");
                // Within 100 ms of play the first chunk is written; pause then holds, so the 1000
                // ms wait adds no bytes.
                app.Run("tap btn_play", "wait 100", "tap btn_pause", "wait 1000");
                Assert.Equal(part(0, 1), File.ReadAllBytes(speaker));
                // Play resumes with chunk 1, and leaving the page during the 1500 ms wait stops
                // playback after it.
                app.Run("tap btn_play", "wait 100", "back", "wait 1500");
                Assert.Equal(part(0, 2), File.ReadAllBytes(speaker));
                // The speaker file is emptied so the next check sees only the new playback.
                File.WriteAllBytes(speaker, new byte[0]);
                // Play starts again from chunk 0; skip forward then passes over chunk 1, so chunk
                // 2 follows directly.
                app.Run("tap btn_playbackcontrols", "tap btn_play", "wait 100", "tap btn_skipforward", "wait 1500");
                Assert.Equal(part(0, 1).Concat(part(2, 3)), File.ReadAllBytes(speaker));
                File.WriteAllBytes(speaker, new byte[0]);
                // Skip backwards replays chunk 0, and stop ends playback before any later chunk.
                app.Run("tap btn_play", "wait 100", "tap btn_skipbackwards", "wait 100", "tap btn_stop", "wait 1500");
                Assert.Equal(part(0, 1).Concat(part(0, 1)), File.ReadAllBytes(speaker));
            }
            finally { Environment.SetEnvironmentVariable("PHONE_SPEAKER", null); File.Delete(speaker); }
        }

        [Fact]
        public void MoreOptionsOpensRecordingOptionsForTheCurrentRecording()
        {
            var app = Library(out _);
            // btn_more opens recording options for the selected row, index 1, which is "beta
            // memo".
            string shown = app.Run("select panorama 1", "select list_recordings 1", "tap btn_more", "show");
            Assert.Contains("page /recordingoptions.xaml", shown);
            Assert.Equal("beta memo", Texts(shown, "txt_alias").Last());
        }
    }
}
