/*
 * Covers moving rows from the SoundFiles table into the profile, lifetime and idle settings, ads
 * served from a local server, the about, feedback and store tasks, the edition shown for trial and
 * paid licenses, profile rebuild from the file explorer, the error report and grouped recordings.
 * OldRows writes old-format rows straight into the store with the Database class before an app
 * starts on that store. StartServer retries until the ad port is free, and Field reads private
 * fields by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using Quadezo.Silverlight.Framework;
using VoiceRecorder;
using Xunit;

namespace Tests
{
    public class ScreensTests
    {
        /// <summary>
        /// Reads a private instance field of any object by name.
        /// </summary>
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Writes the old SoundFiles table with the Database class, with each row's .wav present.</summary>
        static void OldRows(params string[] rows)
        {
            // The store is emptied first, so only these rows and files exist when the app starts
            // with fresh: false.
            AppHarness.ClearStore();
            var table = new Database(".").Tables["SoundFiles"];
            foreach (var r in rows)
            {
                // Each row is "alias|digit|FileLength"; the digit fills the day of the month and
                // the ID's first hex digit, so it must be a single digit.
                var v = r.Split('|');
                var row = new Database.Row();
                row["Alias"] = v[0]; row["CreateDate"] = "2012-05-0" + v[1] + " 10:00:00"; row["Description"] = "v1";
                row["Duration"] = "00:00:03"; row["FileLength"] = v[2]; row["ID"] = new Guid(v[1] + new string('0', 31)).ToString();
                row["Location"] = row["ID"] + ".wav";
                table.Insert(row);
                // Each .wav is 44 zero bytes followed by 2 blocks (19200 bytes) of known PCM.
                using (var f = AppHarness.Store.CreateFile(row["ID"] + ".wav")) { f.Write(new byte[44], 0, 44); f.Write(AppHarness.Pcm(2), 0, 19200); }
            }
            ((Stream)Field(table, "_fs")).Close();   // the app opens the table itself, without sharing
        }

        [Fact]
        public void OldSoundFilesRowsMoveIntoTheProfile()
        {
            OldRows("old one|1|96044", "old two|2|48044");
            var app = new AppHarness(fresh: false);
            var shown = app.Run("select panorama 1", "show");
            Assert.Contains("2 Recordings", shown);
            // "old two" has the later date, so it heads the list.
            Assert.Contains("txt_heading TextBlock Visible Text=\"old two\"", shown);
            Assert.Contains(App.Profile.Recordings, r => r.Alias == "old one" && r.FileLength == 96044);
            // Once its rows are moved, the old table's file is left empty.
            Assert.Equal("", App.DAL.Tables["SoundFiles"].FileContents);
            string speaker = Path.GetTempFileName();   // a converted recording has no .raw: its WAV's samples play
            Environment.SetEnvironmentVariable("PHONE_SPEAKER", speaker);
            try
            {
                Assert.DoesNotContain("Application Error", app.Run("select list_recordings 0", "tap btn_playbackcontrols", "tap btn_play", "wait 1500"));
                // The speaker gets the WAV's samples without the 44-byte header.
                Assert.Equal(AppHarness.Pcm(2), File.ReadAllBytes(speaker));
            }
            finally { Environment.SetEnvironmentVariable("PHONE_SPEAKER", null); File.Delete(speaker); }
        }

        [Fact]
        public void UnreadableOldRowStaysForTheNextStart()
        {
            // The "x" length can't be parsed, so only "good" moves and the "bad" row stays in the
            // table.
            OldRows("good|1|96044", "bad|2|x");
            new AppHarness(fresh: false);
            Assert.Single(App.Profile.Recordings);
            var left = App.DAL.Tables["SoundFiles"].Rows;
            Assert.Equal("bad", Assert.Single(left)["Alias"]);
        }

        [Fact]
        public void DeactivationAndSettingsDriveTheLifetime()
        {
            var app = new AppHarness();
            // Deactivating saves IsDormant as true; activating clears it and sets the navigation
            // mode to New.
            app.Run("tap settings", "tap chk_keeprunning", "tap chk_flipui", "back", "deactivate");
            Assert.True(Preferences.Load().IsDormant);
            app.Run("activate");
            Assert.Equal(NavigationMode.New, App.NavMode);
            Assert.False(Preferences.Load().IsDormant);
            app.Run("quit");
            app = new AppHarness(fresh: false);
            // After a restart the saved settings disable both idle detections and make the root
            // frame a MyFrame.
            Assert.Equal(IdleDetectionMode.Disabled, PhoneApplicationService.Current.ApplicationIdleDetectionMode);
            Assert.Equal(IdleDetectionMode.Disabled, PhoneApplicationService.Current.UserIdleDetectionMode);
            Assert.IsType<MyFrame>(App.RootFrame);
            Assert.Contains("0 Recordings", app.Run("show"));
        }

        static Servers.Server StartServer(string folder)
        {
            // After 120 failed attempts, one second apart, the exception filter stops catching and
            // the error reaches the test.
            for (int i = 0; ; i++)   // other helpers' servers may hold the port for a while
                try { var s = new Servers.Server(); s.Start(8731, folder); return s; }
                catch (System.Net.HttpListenerException) when (i < 120) { Thread.Sleep(1000); }
        }

        [Fact]
        public void AdsShowAndTheirClickFollowsTheAdType()
        {
            string folder = Path.Combine(Path.GetTempPath(), "scr_ads_" + Guid.NewGuid()), ads = Path.Combine(folder, "ads");
            // serve leaves only the given ad's XML in the served folder, so the next request
            // returns that ad.
            Action<string> serve = id =>
            {
                foreach (var f in Directory.GetFiles(ads)) File.Delete(f);
                File.Copy(Path.Combine(AppContext.BaseDirectory, "ads", id + ".xml"), Path.Combine(ads, id + ".xml"));
            };
            Directory.CreateDirectory(ads);
            serve("01");
            var server = StartServer(folder);
            try
            {
                var app = new AppHarness();
                var viewer = Field(app.Host.Page, "control_adviewer");
                var ad = (UserControl)((Border)Field(viewer, "LayoutRoot")).Child;
                // A received ad starts its loaded animation and keeps the "no feature" text
                // hidden.
                Assert.NotEqual(ClockState.Stopped, ((Storyboard)ad.Resources["loaded_animation"]).GetCurrentState());
                Assert.Contains("txt_nofeature TextBlock Collapsed", app.Run("show"));
                var timer = (DispatcherTimer)Field(app.Host.Page, "_ad_timer");
                Assert.True(timer.IsEnabled);
                // Ad 01's click opens the about page, 02 opens a store detail task and 03 a
                // browser task.
                Assert.Contains("page /aboutpage.xaml", app.Run("tap control_adviewer", "show"));
                app.Run("back");
                foreach (var id in new[] { "02", "03" })
                {
                    serve(id);
                    timer.Due = TimeSpan.Zero;   // a minute has passed
                    app.Run("select panorama 0");
                    Assert.Contains(id == "02" ? "[MarketplaceDetailTask] ContentType=Applications ContentIdentifier=6f3c2a10"
                        : "[WebBrowserTask] URL=http://example.org/", app.Run("tap control_adviewer"));
                }
                // The server logs each click's ad ID in clicks.txt, one per line in click order.
                Assert.Matches(" 01\n.* 02\n.* 03\n", File.ReadAllText(Path.Combine(folder, "clicks.txt")));
                File.Delete(Path.Combine(ads, "03.xml"));   // no ad to give: the service faults, as when it can't be reached
                app = new AppHarness();
                Assert.Contains("txt_nofeature TextBlock Visible", app.Run("show"));
                Assert.DoesNotContain("page /aboutpage.xaml", app.Run("tap control_adviewer", "show"));
            }
            finally { server.Stop(); Directory.Delete(folder, true); }
        }

        [Fact]
        public void AboutFeedbackInstructionsAndStoreTasks()
        {
            var app = new AppHarness();
            // Under a trial license the about page names the Pro Trial edition.
            var about = app.Run("tap about", "show", "back");
            Assert.Contains("ApplicationTitle TextBlock Visible Text=\"" + App.Info.AppTitle + " | About\"", about);
            Assert.Contains("txt_edition TextBlock Visible Text=\"Pro Trial Edition\"", about);
            Assert.Contains("Text=\"3.0\"", about);
            Assert.Contains("txt_versionname TextBlock Visible Text=\"free\"", about);
            // The compose task carries the typed subject and a fixed body.
            var mail = app.Run("tap feedback", "type txt_subject Hi there", "tap btn_composefeedback", "back");
            Assert.Contains("[EmailComposeTask] To=info@norlalio.example Subject=Hi there Body=\n\n\nPlease do not contact me", mail);
            Assert.Contains("[WebBrowserTask] URL=http://www.youtube.com/watch?v=f5yJcRCu6A4", app.Run("tap instructions", "tap btn_overall", "back"));
            Assert.Contains("[MarketplaceReviewTask]", app.Run("tap review"));
            Assert.Contains("[EmailComposeTask] To=support@voicerecorder.example", app.Run("tap support"));
            Assert.Contains("[MarketplaceDetailTask]", app.Run("tap btn_buy"));
        }

        [Fact]
        public void PaidStoreShowsProfessionalEditionWithoutBuy()
        {
            // Same flag as in the trial test; finally restores it.
            var trial = typeof(Microsoft.Phone.Marketplace.LicenseInformation).GetField("_is_trial", BindingFlags.NonPublic | BindingFlags.Static);
            trial.SetValue(null, false);
            try
            {
                var app = new AppHarness();
                Assert.Contains("btn_buy NextPrevButton Collapsed", app.Run("show"));
                Assert.Contains("Text=\"Professional Edition\"", app.Run("tap about", "show"));
            }
            finally { trial.SetValue(null, true); }
        }

        [Fact]
        public void FileExplorerListsTheStoreAndRebuildsTheProfile()
        {
            var app = new AppHarness();
            // The file explorer lists the store, which includes profile.xml.
            Assert.Contains("\"profile.xml\"", app.Run("tap file explorer", "show", "back"));
            app.Run("tap settings", "tap chk_keeprunning", "back");
            Assert.True(Preferences.Load().KeepRunning);
            // An unreadable vr value shows the error grid, unlike an unknown GUID.
            Assert.Contains("grid_cataclismic_error Grid Visible", app.Run("navigate /MainPage.xaml?vr=bad", "show"));
            var old = App.Profile;
            // Rebuilding replaces the profile with a new object whose KeepRunning is false, both
            // in memory and on disk.
            Assert.Contains("page /fileexplorer.xaml?mode=catastrophy", app.Run("tap btn_rebuilddb", "show"));
            Assert.NotSame(old, App.Profile);
            Assert.False(App.Profile.KeepRunning);
            Assert.False(Preferences.Load().KeepRunning);
        }

        [Fact]
        public void UnhandledExceptionOffersAnErrorReport()
        {
            var app = new AppHarness();
            // With the share manager set busy, append on a trimmer opened without a recording
            // throws; "ok", issued earlier, accepts sending a report.
            typeof(ShareManager).GetProperty("IsBusy").SetValue(App.Share, true);
            var shown = app.Run("navigate /recordingtrimmer.xaml", "ok", "tap btn_append", "show");
            Assert.Contains("[MessageBox] Application Error: Oops", shown);
            Assert.Contains("[EmailComposeTask] To=support@vendor.example Subject=error in code Body=Error Message:Object reference", shown);
            Assert.Contains("Stack Trace:   at VoiceRecorder.RecordingTrimmer", shown);
            Assert.Contains("page /recordingtrimmer.xaml", shown);
            // After the error, IsBusy is cleared again.
            Assert.False(App.Share.IsBusy);
            // Cancelling the prompt composes no report.
            Assert.DoesNotContain("[EmailComposeTask]", app.Run("cancel", "tap btn_append"));
            // An EndpointNotFoundException posted to the dispatcher is absorbed without the error
            // box.
            UiDispatcher.Post(() => { throw new EndpointNotFoundException("no service"); });
            Assert.DoesNotContain("Application Error", app.Run("wait 50", "show"));
        }

        [Fact]
        public void GroupedRecordingsOpensByUri()
        {
            var app = new AppHarness();
            // Opening the page by URI shows its pivot with the app title.
            Assert.Contains("pivot_root Pivot Visible Title=\"" + App.Info.AppTitle + " | Group Recordings\"", app.Run("navigate /groupedrecordings.xaml", "show"));
        }
    }
}
