using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Quadezo.WindowsPhone.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The DataContract attribute lets BasePreferences serialize Name. The constructor's "default"
    /// and OnLoad's "first" show which path Load took.
    /// </summary>
    [DataContract]
    public class TestPrefs : BasePreferences<TestPrefs>
    {
        [DataMember] public string Name { get; set; }
        public TestPrefs() { Name = "default"; }
        public override void OnLoad() { Name = "first"; }
    }

    /// <summary>The framework libraries' own calls (the Database's are in DatabaseTests).</summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Raises a button-down and then a button-up at the origin, the pair the XamlViewer test
        /// counts as one click.
        /// </summary>
        static void Press(UIElement e) { e.RaiseMouseLeftButtonDown(new MouseButtonEventArgs(new Point())); e.RaiseMouseLeftButtonUp(new MouseButtonEventArgs(new Point())); }
        static T Named<T>(FrameworkElement e, string name) { return (T)e.FindName(name); }

        [Fact]
        public void PreferencesLoadSaveAndClearProfile()
        {
            AppHarness.ClearStore();
            var p = TestPrefs.Load();
            // On an empty store, the first Load is expected to run OnLoad and write the result to
            // profile.xml.
            Assert.Contains("<Name>first</Name>", AppHarness.Store.ReadAllText("profile.xml"));
            p.Name = "changed";
            p.Save();
            Assert.Equal("changed", TestPrefs.Load().Name);
            // Round trip through ToBytes, a UTF-8 string and the Deserialize string extension,
            // with no file involved.
            Assert.Equal("x", System.Text.Encoding.UTF8.GetString(new TestPrefs { Name = "x" }.ToBytes()).Deserialize<TestPrefs>().Name);
            TestPrefs.ClearProfile();
            // After ClearProfile, Load is expected to give the constructor's "default", not
            // OnLoad's "first" as on the empty store above.
            Assert.Equal("default", TestPrefs.Load().Name);
        }

        [Fact]
        public void ChunksJoinedAreTheStream()
        {
            var data = Enumerable.Range(1, 10).Select(i => (byte)i).ToArray();
            AppHarness.Store.WriteAllBytes("chunks.bin", data);
            Func<FileStream> file = () => AppHarness.Store.OpenFile("chunks.bin", FileMode.Open);
            // Counts completion callbacks. The 10 bytes in chunks of 4 make three chunks per pass,
            // so 6 would mean one call per chunk. The expected 2 is one call per pass, for the two
            // passes that give a callback.
            int done = 0;
            Assert.Equal(data, new MemoryStream(data).ReadAllBytes());
            Assert.Equal(data, new MemoryStream(data).ChunkFileAsEnumerable(4, () => done++).SelectMany(c => c));
            Assert.Equal(data, file().ChunkFileAsEnumerable(4, () => done++).SelectMany(c => c));
            // A chunk size of 3 gives chunks of 3, 3, 3 and 1 bytes, which checks a short last
            // chunk.
            Assert.Equal(data, file().ChunkFileAsEnumerable(3).SelectMany(c => c));
            Assert.Equal(2, done);
            // ChunkFile hands back the enumerator itself, so it is driven by MoveNext and Current
            // instead of foreach.
            foreach (var e in new[] { new MemoryStream(data).ChunkFile(4), file().ChunkFile(4) })
            {
                var bytes = new List<byte>();
                while (e.MoveNext()) bytes.AddRange(e.Current);
                Assert.Equal(data, bytes);
            }
        }

        [Fact]
        public void FormatsTimesOfDay()
        {
            // The 40 ms are dropped. Passing true keeps 24-hour hours, and false turns 23 into 11.
            Assert.Equal("09:05:03", new TimeSpan(0, 9, 5, 3, 40).ToFormatedString());
            Assert.Equal("13:05:09", new TimeSpan(13, 5, 9).ToFormatedString(true));
            Assert.Equal("11:59:59", new TimeSpan(23, 59, 59).ToFormatedString(false));
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture makes the expected string independent of the machine's
            // culture. The finally block restores the culture so later tests are unaffected.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try { Assert.Equal("14:05.9.40", new DateTime(2024, 1, 2, 14, 5, 9, 40).ToFormatedString()); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        // Buffers of BufferDuration (300 ms: 9600 bytes); a stopped recorder takes no more of the microphone's data.
        [Fact]
        public void RecordersHandOutTheMicrophoneInOrderUntilStop()
        {
            // 4 blocks of 9600 bytes are 38400 bytes of distinct PCM. At 16 kHz, 16-bit mono, one
            // 300 ms buffer is 4800 samples × 2 = 9600 bytes.
            var pcm = AppHarness.Pcm(4);
            AppHarness.Microphone(pcm);
            UiDispatcher.Reset();
            var got = new[] { new MemoryStream(), new MemoryStream() };
            foreach (int i in new[] { 0, 1 })
            {
                var rec = new SoundRecorder(300);
                rec.BufferReady += b => got[i].Write(b, 0, b.Length);
                rec.Start();
                // The first recorder runs 700 ms, so buffers are due at 300 and 600 and 19200
                // bytes arrive; the unfinished third buffer is not handed out. The second runs 400
                // ms and gets one buffer, continuing the file at byte 19200.
                UiDispatcher.RunFor(700 - 300 * i);
                rec.Stop();
            }
            Assert.Equal(pcm.Take(19200), got[0].ToArray());
            Assert.Equal(pcm.Skip(19200).Take(9600), got[1].ToArray());
            new SoundRecorder(300);   // a second one built before the first stops shares its timer
            var second = new SoundRecorder(300);
            second.Start();
            second.Stop();
        }

        [Fact]
        public void PlayerPlaysTheFileInChunksWithPauseSkipAndStop()
        {
            // 6400 × 3 + 400 = 19600 bytes. The Elapsed list below shows the player taking
            // 6400-byte chunks for 100 ms, so the last chunk is 400 bytes.
            var data = AppHarness.Pcm(3).Take(6400 * 3 + 400).ToArray();
            AppHarness.Store.WriteAllBytes("play.raw", data);
            string speaker = System.IO.Path.GetTempFileName();
            Environment.SetEnvironmentVariable("PHONE_SPEAKER", speaker);
            try
            {
                UiDispatcher.Reset();
                var player = new SoundPlayer("play.raw", TimeSpan.FromMilliseconds(100));
                var elapsed = new List<string>();
                player.Elapsed += (length, played) => elapsed.Add(length + ":" + played);
                player.Play();
                // Play, pause for 300 ms, then resume. The expected speaker file holds the data
                // exactly once, so pausing neither repeats nor drops a chunk.
                UiDispatcher.RunFor(100);
                player.Pause();
                UiDispatcher.RunFor(300);
                player.Play();
                UiDispatcher.RunFor(900);
                Assert.Equal(PlayStateEnum.Stopped, player.PlayState);
                Assert.Equal(new[] { "19600:6400", "19600:12800", "19600:19200", "19600:19600" }, elapsed);
                Assert.Equal(data, File.ReadAllBytes(speaker));
                // The speaker file is emptied so the second run is checked on its own.
                File.WriteAllBytes(speaker, new byte[0]);
                player.Play();
                UiDispatcher.RunFor(50);
                // The first chunk is written when playback starts, 50 ms before this skip. The
                // expected output lacks only bytes 6400 to 12800, so SkipForward is expected to
                // pass over the next chunk.
                player.SkipForward();
                UiDispatcher.RunFor(900);
                Assert.Equal(data.Take(6400).Concat(data.Skip(12800)), File.ReadAllBytes(speaker));
            }
            finally { Environment.SetEnvironmentVariable("PHONE_SPEAKER", null); }
        }

        [Fact]
        public void WebClientExSendsItsContentTypeOnEachRequest()
        {
            // A fixed local port. The server thread accepts exactly two requests, and Join waits
            // at most 5 s, so a missing request fails the assertion instead of hanging the test.
            string url = "http://127.0.0.1:8797/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var seen = new List<string>();
            var server = new Thread(() =>
            {
                for (int i = 0; i < 2; i++) { var c = listener.GetContext(); seen.Add(c.Request.HttpMethod + " " + c.Request.ContentType); c.Response.Close(); }
            });
            server.Start();
            var client = new WebClientEx { ContentType = "text/xml" };
            client.UploadString(url + "a", "<a/>");
            client.DownloadString(url + "b");
            server.Join(5000);
            listener.Stop();
            // ContentType is expected on the GET as well as the POST, not only on uploads.
            Assert.Equal(new[] { "POST text/xml", "GET text/xml" }, seen);
        }

        [Fact]
        public void NavigateByStringAndGetResourceInTheRunningApp()
        {
            var app = new AppHarness();
            app.Host.Page.NavigationService.Navigate("/AboutPage.xaml");
            // The "wait 50" line lets the navigation finish before "show" prints the current page.
            Assert.Contains("page /AboutPage.xaml", app.Run("wait 50", "show"));
            using (var reader = new StreamReader(app.Host.App.GetResource("/WMAppManifest.xml")))
                Assert.Contains("NavigationPage=\"MainPage.xaml\"", reader.ReadToEnd());
        }

        [Fact]
        public void GroupingElementExtensionsAndBeginCallback()
        {
            // The groups are 'a' (apple, avocado) and 'b' (banana).
            var groups = new[] { "apple", "avocado", "banana" }.GroupBy(s => s[0]).Select(g => new GroupingLayer<char, string>(g)).ToList();
            // A layer holding only "apricot" is found at index 0, so layers are expected to
            // compare equal by key alone.
            Assert.Equal(0, groups.IndexOf(new GroupingLayer<char, string>(new[] { "apricot" }.GroupBy(s => s[0]).Single())));
            Assert.NotEqual(groups[0], groups[1]);
            UiDispatcher.Reset();
            var root = new Grid { Name = "LayoutRoot" };
            var button = new Button();
            root.Children.Add(new Border { Child = button });
            // The search climbs past the Border to reach the Grid named LayoutRoot.
            Assert.Same(root, button.FindAcenstor(p => p.Name == "LayoutRoot"));
            var box = new Rectangle { Width = 100, Height = 50 };
            Canvas.SetLeft(box, 10);
            Canvas.SetTop(box, 20);
            // Bounds come from Canvas.Left/Top and Width/Height, giving x 10 to 110 and y 20 to
            // 70.
            Assert.Equal(new Rect(10, 20, 100, 50), box.GetBounds());
            Assert.True(box.IsTouching(new Vector2 { X = 50, Y = 40 }));
            // x = 10 lies on the left edge and is expected not to count as touching.
            Assert.False(box.IsTouching(new Vector2 { X = 10, Y = 40 }));
            int completed = 0;
            // An empty storyboard completes at once, and its callback is expected to run within 30
            // ms of the loop.
            new Storyboard().Begin(() => completed++);
            UiDispatcher.RunFor(30);
            Assert.Equal(1, completed);
        }

        // Each touch gives In, then Out or Up once; a touch that has ended gives no Up on later frames.
        [Fact]
        public void MonitorTouchReportsEachTouchOnce()
        {
            UiDispatcher.Reset();
            var events = new List<TouchType>();
            new Rectangle { Width = 100, Height = 50 }.MonitorTouch(events.Add);
            // Each entry is "id x", or empty for no touch; y is always 40. The rectangle spans 0
            // to 100 across, so x = 50 is inside and x = 500 outside. Traced: 1 inside gives In,
            // then empty gives Up; 2 inside gives In, then moving out gives Out; 3 starting
            // outside gives nothing; 4 inside gives In; 4 vanishing while 5 is outside gives Up;
            // the final empty gives nothing more.
            foreach (var t in new[] { "1 50", "", "2 50", "2 500", "3 500", "4 50", "5 500", "" })
            {
                var w = t.Split(' ');
                TouchPanel.State = t == "" ? new TouchCollection() : new TouchCollection(new TouchLocation(int.Parse(w[0]), float.Parse(w[1]), 40));
                UiDispatcher.RunFor(40);
            }
            var tt = new[] { TouchType.TouchIn, TouchType.TouchUp, TouchType.TouchIn, TouchType.TouchOut, TouchType.TouchIn, TouchType.TouchUp };
            Assert.Equal(tt, events);
            // An unloaded element (its page left) is no longer watched, until it is loaded again.
            var rect = new Rectangle { Width = 100, Height = 50 };
            var watched = new List<TouchType>();
            rect.MonitorTouch(watched.Add);
            rect.RaiseUnloaded();
            TouchPanel.State = new TouchCollection(new TouchLocation(6, 50, 40));
            UiDispatcher.RunFor(40);
            Assert.Empty(watched);
            rect.RaiseLoaded();
            UiDispatcher.RunFor(40);
            Assert.Equal(new[] { TouchType.TouchIn }, watched);
            // Clears the touch so later tests see no finger down.
            TouchPanel.State = new TouchCollection();
        }

        [Fact]
        public void WaitCursorNextPrevButtonAndDropShadowImage()
        {
            UiDispatcher.Reset();
            var cursor = new AutoWaitCursor();
            cursor.Start("Loading", "1 of 2");
            cursor.Start("Saving");
            // The second Start replaces the label and clears the details. Stop(true) stops the
            // cursor but leaves it visible, while the plain Stop below collapses it.
            cursor.Stop(true);
            Assert.Equal(new object[] { "Saving", "", false, Visibility.Visible }, new object[] { cursor.Label, cursor.Details, cursor.IsRunning, cursor.Visibility });
            cursor.Start();
            cursor.Stop();
            Assert.Equal(Visibility.Collapsed, cursor.Visibility);
            // With IsNext false the dimple is expected at the left, and ShowDimple false collapses
            // it.
            var next = new NextPrevButton { Text = "Next", IsNext = false, ShowDimple = false };
            int clicks = 0;
            next.Click += () => clicks++;
            Named<Button>(next, "btn_innerbutton").RaiseClick();
            next.SetValue(NextPrevButton.TextProperty, "Go");   // as markup and bindings set it
            Assert.Equal("Go", Named<TextBlock>(next, "txt_text").Text);
            next.Text = "Next";
            var dimple = Named<FrameworkElement>(next, "ellipse_direction");
            Assert.Equal(new object[] { 1, "Next", HorizontalAlignment.Left, Visibility.Collapsed },
                new object[] { clicks, Named<TextBlock>(next, "txt_text").Text, dimple.HorizontalAlignment, dimple.Visibility });
            var image = new DropShadowImage { ShowDropShaddow = false };
            // The image's wait cursor runs from construction until an image opens.
            Assert.True(Named<AutoWaitCursor>(image, "control_waitcursor").IsRunning);
            image.InternalImage.Source = new System.Windows.Media.Imaging.WriteableBitmap(new Rectangle(), null);
            UiDispatcher.RunFor(10);   // a source that is no BitmapImage opens: the cursor stops
            Assert.False(Named<AutoWaitCursor>(image, "control_waitcursor").IsRunning);
            image.LoadDefaultImage();
            Assert.False(Named<AutoWaitCursor>(image, "control_waitcursor").IsRunning);
            // MakeInactive collapses the inner image.
            image.MakeInactive();
            Assert.Equal(Visibility.Collapsed, image.InternalImage.Visibility);
        }

        [Fact]
        public void WatermarkTextboxOverlayEnterLengthAndText()
        {
            var page = new Grid { Name = "LayoutRoot" };
            var box = new WatermarkTextbox { Watermark = "Search", TextLengthEventThreshold = 3 };
            page.Children.Add(new Border { Child = box });
            var show = Named<Button>(box, "btn_showoverlay");
            Assert.Equal("Search", show.Content);
            // Loading the page is expected to add the overlay as a second child of LayoutRoot,
            // beside the Border.
            page.RaiseLoaded();
            Assert.Equal(2, page.Children.Count);
            show.RaiseClick();
            Assert.True(box.OverlayShowing);
            int reached = 0, reset = 0, enter = 0;
            box.TextLengthEvent += () => reached++;
            box.TextLengthResetEvent += () => reset++;
            box.EnterClickedAction = () => enter++;
            box.InternalTextbox.Text = "ab";
            box.InternalTextbox.Text = "abc";
            box.InternalTextbox.RaiseKeyUp(new KeyEventArgs(Key.Enter));
            // Over the changes to "ab" and then "abc", one TextLengthEvent is expected on reaching
            // the threshold of 3 and one reset event. The Enter key-up runs EnterClickedAction
            // once.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { reached, reset, enter });
            box.CloseOverlay();
            // Closing the overlay shows the typed text on the button in place of the watermark.
            Assert.Equal("abc", show.Content);
            box.Text = "Search";
            // Setting Text to the watermark itself is expected to read back as empty.
            Assert.Equal("", box.Text);
        }

        // Click needs rendered content: none before the first render nor after NoAd.
        [Fact]
        public void XamlViewerRendersAndClicksOnlyOnRenderedContent()
        {
            UiDispatcher.Reset();
            var viewer = new XamlViewer();
            int clicks = 0;
            viewer.Click += () => clicks++;
            viewer.GetAd();
            // No Xaml has been rendered yet, so this press is not counted.
            Press(viewer);
            viewer.Xaml = "<UserControl xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">"
                + "<UserControl.Resources><Storyboard x:Name=\"loaded_animation\"/></UserControl.Resources></UserControl>";
            // The rendered UserControl is placed inside the LayoutRoot border.
            Assert.IsAssignableFrom<UserControl>(Named<Border>(viewer, "LayoutRoot").Child);
            Press(viewer);
            viewer.NoAd();
            Press(viewer);
            // Only the press between rendering and NoAd counted.
            Assert.Equal(1, clicks);
            Assert.Equal(Visibility.Visible, Named<FrameworkElement>(viewer, "txt_nofeature").Visibility);
            // An ad without a loaded_animation is shown and clicked just the same.
            viewer.Xaml = "<UserControl xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"/>";
            Press(viewer);
            Assert.Equal(2, clicks);
            Assert.Equal(Visibility.Collapsed, Named<FrameworkElement>(viewer, "txt_nofeature").Visibility);
        }
    }
}
