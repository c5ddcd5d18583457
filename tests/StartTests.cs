/*
 * Checks startup and shutdown: a new store gets profile.xml and no recordings, quitting saves the
 * profile as dormant, and reopening the same store clears that flag.
 */
using System.Linq;
using VoiceRecorder;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnMainPageAndClosingSavesDormantProfile()
        {
            var app = new AppHarness();
            Assert.True(AppHarness.Store.FileExists("profile.xml"));
            Assert.Contains("0 Recordings", app.Run("show"));
            app.Run("quit");
            Assert.True(Preferences.Load().IsDormant);
            new AppHarness(fresh: false);
            Assert.False(App.Profile.IsDormant);
        }
    }
}
