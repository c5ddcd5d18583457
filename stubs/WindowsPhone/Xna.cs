// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): Microsoft.Devices, Microsoft.Xna.Framework.*.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace Microsoft.Devices
{
    using System.Collections.Generic;
    using System.IO;

    public sealed class MediaHistory
    {
        public static MediaHistory Instance { get { throw null; } }
        public MediaHistoryItem NowPlaying { get; set; }
        public void WriteRecentPlay(MediaHistoryItem item) { }
    }

    public class MediaHistoryItem
    {
        public Stream ImageStream { get; set; }
        public string Source { get; set; }
        public string Title { get; set; }
        public IDictionary<string, string> PlayerContext { get { throw null; } }
    }
}

// ============================================================================================
// Microsoft.Xna.Framework.*
// ============================================================================================
namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        public static void Update() { }
    }

    public struct Vector2
    {
        public float X;
        public float Y;
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    using System;

    public sealed class Microphone
    {
        public static Microphone Default { get { throw null; } }
        public int SampleRate { get { throw null; } }
        public TimeSpan BufferDuration { get; set; }
        public MicrophoneState State { get { throw null; } }
        public int GetSampleSizeInBytes(TimeSpan duration) { throw null; }
        public int GetData(byte[] buffer) { throw null; }
        public void Start() { }
        public void Stop() { }
        public event EventHandler<EventArgs> BufferReady;
    }

    public enum MicrophoneState
    {
        Started = 0,
        Stopped = 1,
    }

    public sealed class SoundEffect
    {
        public SoundEffect(byte[] buffer, int sampleRate, AudioChannels channels) { }
        public SoundEffectInstance CreateInstance() { throw null; }
    }

    public class SoundEffectInstance
    {
        public float Pitch { get; set; }
        public SoundState State { get { throw null; } }
        public void Play() { }
        public void Pause() { }
        public void Stop() { }
    }

    public enum SoundState
    {
        Playing = 0,
        Paused = 1,   // not referenced by the code (kept for faithful behaviour)
        Stopped = 2,
    }
    public enum AudioChannels
    {
        Mono = 1,
        Stereo = 2,   // not referenced by the code (kept for faithful behaviour)
    }
}

namespace Microsoft.Xna.Framework.Input.Touch
{
    using System.Collections;
    using System.Collections.Generic;

    public static class TouchPanel
    {
        public static TouchCollection GetState() { throw null; }
    }

    public struct TouchCollection : IEnumerable<TouchLocation>
    {
        public int Count { get { throw null; } }
        public IEnumerator<TouchLocation> GetEnumerator() { throw null; }
        IEnumerator IEnumerable.GetEnumerator() { throw null; }
    }

    public struct TouchLocation
    {
        public int Id { get { throw null; } }
        public Vector2 Position { get { throw null; } }
    }
}

