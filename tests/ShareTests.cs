/*
 * Drives the voice recorder app through AppHarness command scripts to check sharing. It covers the
 * trial gate on the share menu, syncing one or all recordings, managing sync servers, registering
 * and signing in, emailing an upload, keeping settings, and the messages shown when requests are
 * refused or the server is down. Most tests run inside WithServer, which serves a fresh temp
 * folder on port 8731. Record first makes the recording to share, and the tests then compare what
 * the server wrote in that folder with the recording bytes in the harness store. Paid changes
 * static state, so the test that sets it restores it in a finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using VoiceRecorder;
using Xunit;

namespace Tests
{
    public class ShareTests
    {
        /// <summary>
        /// Sets the private static _is_trial field to the opposite of paid, so Paid(true) makes the
        /// app act as bought; being static, it outlives the test unless reset with Paid(false).
        /// </summary>
        static void Paid(bool paid) { typeof(Microsoft.Phone.Marketplace.LicenseInformation).GetField("_is_trial", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, !paid); }

        /// <summary>The body gets the app on a fresh store and the folder of the servers on 8731, stopped after it.</summary>
        static AppHarness WithServer(Action<AppHarness, string> body)
        {
            // A new GUID per call gives each test its own folder, so files left by other runs
            // cannot satisfy the byte comparisons.
            var folder = Path.Combine(Path.GetTempPath(), "share_" + Guid.NewGuid().ToString("N"));
            var server = new Servers.Server();
            server.Start(8731, folder);
            var app = new AppHarness();
            try { body(app, folder); }
            finally { server.Stop(); }
            // The app is returned so a caller can keep driving it after the server has stopped, as
            // the refusals test does.
            return app;
        }

        /// <summary>Records about a second and makes it the current recording.</summary>
        static RecordingInfo Record(AppHarness app, int seed = 1)
        {
            // Different seeds give the two recordings in the sync-all tests different bytes.
            AppHarness.Microphone(AppHarness.Pcm(4, seed));
            app.Run("select panorama 0", "tap btn_record", "wait 1200", "tap btn_stoprecord", "wait 300", "select panorama 1", "select list_recordings 0");
            // Single throws unless exactly one recording has the ID that the list selection made
            // current.
            return App.Profile.Recordings.Single(r => r.ID == App.Profile.CurrentSoundID);
        }

        /// <summary>
        /// The first line of "show" names the page, such as "page /managesync.xaml".
        /// </summary>
        static string Page(AppHarness app) { return app.Run("show").Split('\n')[0].Trim(); }
        /// <summary>
        /// Synced files land under the sync subfolder, named by the recording's alias.
        /// </summary>
        static byte[] Synced(string folder, string alias) { return File.ReadAllBytes(Path.Combine(folder, "sync", alias)); }

        [Fact]
        public void ShareMenuAsksToBuyInTrialAndOpensTheTargetsPastIt()
        {
            var app = new AppHarness();
            try
            {
                Record(app);
                // The scripts put "ok" or "cancel" before the tap whose dialog it answers. Here
                // the local computer prompt is accepted, opening the marketplace, and the email
                // prompt is declined: two notifications, one marketplace task.
                var asked = app.Run("tap li_sendrecording", "ok", "tap btn_localcomputer", "cancel", "tap btn_sendemail");
                Assert.Equal(2, asked.Split('\n').Count(l => l.Contains("Trial Mode Notification")));
                Assert.Single(asked.Split('\n').Where(l => l.StartsWith("[MarketplaceDetailTask]")));
                Assert.Equal("page /managesync.xaml", Page(app));
                Paid(true);
                app.Run("tap btn_localcomputer");
                Assert.Equal("page /sharerecording.xaml", Page(app));
                app.Run("back", "tap btn_sendemail");
                // With no stored user, email goes through the login page, which carries the email
                // page as its route.
                Assert.Equal("page /loginorregisterpage.xaml?route=/emailrecording.xaml", Page(app));
                // Setting User directly skips the login step.
                App.Profile.User = new UserInfo { Email = "u@x", Password = "p" };
                app.Run("back", "tap btn_sendemail");
                Assert.Equal("page /emailrecording.xaml", Page(app));
                app.Run("back", "back", "tap sync all");
                // In sync-all mode the email target is hidden, and the local computer target adds
                // mode=all.
                Assert.Contains("btn_sendemail NextPrevButton Collapsed", app.Run("show"));
                app.Run("tap btn_localcomputer");
                Assert.Equal("page /sharerecording.xaml?mode=all", Page(app));
            }
            finally { Paid(false); }
        }

        [Fact]
        public void SyncOneRecordingArrivesByteForByteNamedByAlias()
        {
            WithServer((app, folder) =>
            {
                var rec = Record(app);
                // The appended data makes the file span several chunks, so the comparison below
                // checks that chunks arrive complete and in order.
                using (var f = AppHarness.Store.OpenFile(rec.Location, FileMode.Append)) f.Write(AppHarness.Pcm(250), 0, 2400000);   // 3 chunks
                // The address typed here is used for this sync.
                app.Run("navigate /sharerecording.xaml", "type txt_address 127.0.0.1:8731", "tap btn_syncserver");
                Assert.Equal(AppHarness.Read(rec.Location), Synced(folder, rec.Alias));
                var shown = app.Run("show");
                Assert.Contains("Text=\"Sync completed\"", shown);
                // The page lists only the synced alias.
                Assert.Contains("Items=[\"" + rec.Alias + "\"]", shown);
            });
        }

        [Fact]
        public void SyncAllSendsEveryRecordingOldestFirstAndDeletesOnSync()
        {
            WithServer((app, folder) =>
            {
                var recs = new[] { Record(app, 1), Record(app, 3) };
                // Bytes are read before syncing, because DeleteOnSync removes the files
                // afterwards.
                var bytes = recs.Select(r => AppHarness.Read(r.Location)).ToArray();
                App.Profile.SyncServerAddress = "127.0.0.1:8731";
                App.Profile.DeleteOnSync = true;
                app.Run("navigate /sharerecording.xaml?mode=all", "tap btn_syncserver");
                // Oldest first means recs[0], made first, is listed before recs[1].
                Assert.Contains("Items=[\"" + recs[0].Alias + "\", \"" + recs[1].Alias + "\"]", app.Run("show"));
                Assert.Equal(bytes, recs.Select(r => Synced(folder, r.Alias)));
                Assert.Empty(App.Profile.Recordings);
                // Deleting on sync empties both the profile list and the .wav files in the store.
                Assert.Empty(AppHarness.Files("*.wav"));
            });
        }

        [Fact]
        public void TappingWhileSyncingAsksWithDeleteOnSyncThenCancels()
        {
            WithServer((app, folder) =>
            {
                var recs = new[] { Record(app, 1), Record(app, 3) };
                App.Profile.SyncServerAddress = "127.0.0.1:8731";
                App.Profile.DeleteOnSync = true;
                app.Run("navigate /sharerecording.xaml?mode=all");
                // The first tap without pumping the loop, so the second comes while a recording is on its way.
                UiDispatcher.Invoke(((Button)Field(Field(app.Host.Page, "btn_syncserver"), "btn_innerbutton")).RaiseClick);
                // The queued "ok" answers the prompt from the second tap, which warns about
                // deletion because DeleteOnSync is on, and confirms the cancel.
                var cancelled = app.Run("ok", "tap btn_syncserver", "wait 300");
                Assert.Contains("Recordings have been deleted!", cancelled);
                Assert.Contains("Sync cancelled", cancelled);
                Assert.DoesNotContain("Sync completed", app.Run("show"));
                // The second recording is kept, as the cancel came before it was synced and
                // deleted.
                Assert.Contains(recs[1], App.Profile.Recordings);
            });
        }

        [Fact]
        public void ManageSyncServersAddsTestedOrConfirmedServersSelectsAndDeletes()
        {
            WithServer((app, folder) =>
            {
                // A server that answers is added without a prompt.
                app.Run("tap settings", "tap li_addserver", "type txt_address 127.0.0.1:8731", "tap btn_add");
                // Port 1 does not answer, so the app asks; "cancel" declines and nothing is added.
                Assert.Contains("Add server anyways", app.Run("type txt_address 127.0.0.1:1", "cancel", "tap btn_add"));
                // Confirming with "ok" adds an unreachable server anyway.
                app.Run("type txt_address 127.0.0.1:2", "ok", "tap btn_add");
                Assert.Equal(new[] { "127.0.0.1:8731", "127.0.0.1:2" }, App.Profile.Servers.Select(s => s.ServerAddress));
                Assert.Contains("Now using 127.0.0.1:8731 as default server", app.Run("select list_servers 0"));
                app.Run("tap link_delete 2");
                // Preferences.Load reads the saved profile, so these checks prove the selection
                // and the delete were persisted, not just held in memory.
                Assert.Equal("127.0.0.1:8731", Preferences.Load().SyncServerAddress);
                Assert.Equal(new[] { "127.0.0.1:8731" }, Preferences.Load().Servers.Select(s => s.ServerAddress));
            });
        }

        [Fact]
        public void RegisterOrSignInFollowsTheRouteAndAStoredUserSignsInAtStart()
        {
            WithServer((app, folder) =>
            {
                Record(app);
                // Registering on a page with a route moves on to that route.
                app.Run("navigate /loginorregisterpage.xaml?route=/emailrecording.xaml", "type txt_email u@x", "type txt_password pw", "tap btn_register");
                Assert.Equal("page /emailrecording.xaml", Page(app));
                Assert.Equal("pw", Preferences.Load().User.Password);
                // Signing out shows the signed-out grid, so sign-in works again from the same
                // page.
                Assert.Contains("grid_signedout Grid Visible", app.Run("back", "tap btn_signout", "show"));
                app.Run("type txt_email u@x", "type txt_password pw", "tap btn_signin");
                Assert.Equal("page /emailrecording.xaml", Page(app));
                // Console output is captured to see the startup login, and the original writer is
                // restored in finally even if startup throws.
                TextWriter log = new StringWriter(), was = Console.Out;
                Console.SetOut(log);
                // Reopening the same store with a saved user signs in automatically at start.
                try { new AppHarness(fresh: false); } finally { Console.SetOut(was); }
                Assert.Contains("Login: ok", log.ToString());
            });
        }

        [Fact]
        public void EmailUploadsTheRecordingByteForByteAndCancelStopsIt()
        {
            WithServer((app, folder) =>
            {
                var rec = Record(app);
                App.Profile.User = new UserInfo { Email = "u@x", Password = "pw" };
                // Leaving while the upload runs brings up a prompt instead of navigating away
                // silently.
                Assert.Contains("Allow processing to complete", app.Run("navigate /emailrecording.xaml", "tap li_send", "back"));
                // The wait lets the upload finish before the page is inspected.
                var sent = app.Run("wait 2500", "show");
                // The compose task carries a path made of the user's email and the recording ID,
                // and progress reaches 100%.
                foreach (var text in new[] { "[EmailComposeTask]", "/u@x/" + rec.ID, "Text=\"100%\"" }) Assert.Contains(text, sent);
                // The server stores uploads under uploads, then the user's email, then the
                // recording ID with .wav.
                var upload = Path.Combine(folder, "uploads", "u@x", rec.ID + ".wav");
                Assert.Equal(AppHarness.Read(rec.Location), File.ReadAllBytes(upload));
                Assert.DoesNotContain("Application Error", app.Run("tap li_send", "tap btn_cancel", "wait 1500"));
                // A cancelled upload leaves the server file empty.
                Assert.Empty(File.ReadAllBytes(upload));
                Assert.DoesNotContain("Application Error", app.Run("tap li_send", "wait 3500"));   // the cancelled upload's timer stays stopped
                Assert.Equal(AppHarness.Read(rec.Location), File.ReadAllBytes(upload));
            });
        }

        [Fact]
        public void SettingsShowTheProfileAndAreSavedOnBack()
        {
            // Back saves the settings page into the profile, and quit closes the app before it is
            // reopened.
            new AppHarness().Run("tap settings", "tap chk_clearaftersync", "tap chk_promptdelete", "type txt_serveraddress 127.0.0.1:9999", "back", "quit");
            // fresh: false reopens the same store, so the shown values come from the saved
            // profile.
            var shown = new AppHarness(fresh: false).Run("tap settings", "show");
            Assert.Contains("after sync\" IsChecked=True", shown);
            Assert.Contains("before delete\" IsChecked=False", shown);
            Assert.Contains("txt_serveraddress TextBox Visible Text=\"127.0.0.1:9999\"", shown);
        }

        [Fact]
        public void RefusalsAndStoppedServersEndInTheirMessages()
        {
            var app = WithServer((a, folder) =>
            {
                Record(a);
                // Signing in with empty fields is refused before any request is sent.
                Assert.Contains("cannot be empty", a.Run("navigate /loginorregisterpage.xaml", "tap btn_signin"));
                a.Run("type txt_email u@x", "type txt_password pw", "tap btn_register", "tap btn_signout");
                // Registering the same email a second time is refused.
                Assert.Contains("someone else may already be using", a.Run("tap btn_register"));
                Assert.Contains("Could not log you in", a.Run("type txt_password bad", "tap btn_signin"));
                // Syncing with no address typed and none stored asks for a target.
                Assert.Contains("Please indicate the name of your sync target", a.Run("navigate /sharerecording.xaml", "tap btn_syncserver"));
            });
            // The servers stopped:
            Assert.Contains("Could not connect", app.Run("navigate /loginorregisterpage.xaml", "type txt_email u@x", "type txt_password pw", "tap btn_signin"));
            Assert.Contains("Could not Sync with server [127.0.0.1:8731]", app.Run("navigate /sharerecording.xaml", "type txt_address 127.0.0.1:8731", "tap btn_syncserver"));
            App.Profile.SyncServerAddress = "127.0.0.1:8731";
            App.Profile.DeleteOnSync = true;
            // The wait gives the sync-all attempt time to fail.
            Assert.Contains("Could not Sync", app.Run("navigate /sharerecording.xaml?mode=all", "tap btn_syncserver", "wait 300"));
            Assert.Single(App.Profile.Recordings);   // not deleted: it never reached the server
            Assert.Contains("Add server anyways", app.Run("navigate /manageconnection.xaml", "type txt_address 127.0.0.1:8731", "tap btn_add"));
            App.Profile.User = new UserInfo { Email = "u@x", Password = "pw" };
            Assert.Contains("Could not send recording", app.Run("navigate /emailrecording.xaml", "tap li_send"));
            App.Profile.Recordings[0].Duration = TimeSpan.FromMinutes(16);
            // A recording over 15 minutes is refused before any upload.
            Assert.Contains("(> 15 minutes)", app.Run("tap li_send"));
        }

        /// <summary>
        /// Reads a private instance field by name; the tap-while-syncing test uses it to reach the
        /// page's sync control and its inner button.
        /// </summary>
        static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
    }
}
