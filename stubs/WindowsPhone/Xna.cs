// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): Microsoft.Devices, Microsoft.Xna.Framework.*.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace Microsoft.Devices
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    /// <summary>The music hub: prints what it would show.</summary>
    public sealed class MediaHistory
    {
        static readonly MediaHistory _instance = new MediaHistory();
        MediaHistoryItem _now_playing;
        public static MediaHistory Instance { get { return _instance; } }
        public MediaHistoryItem NowPlaying
        {
            get { return _now_playing; }
            set { _now_playing = value; HostIO.Print("[MediaHistory] NowPlaying " + value); }
        }
        public void WriteRecentPlay(MediaHistoryItem item) { HostIO.Print("[MediaHistory] RecentPlay " + item); }
    }

    public class MediaHistoryItem
    {
        public Stream ImageStream { get; set; }
        public string Source { get; set; }
        public string Title { get; set; }
        public IDictionary<string, string> PlayerContext { get; } = new Dictionary<string, string>();
        public override string ToString()
        {
            return "Title=" + Title + " Source=" + Source + " PlayerContext=" + string.Join("&", PlayerContext.Select(p => p.Key + "=" + p.Value));
        }
    }
}

// ============================================================================================
// Microsoft.Xna.Framework.*
// ============================================================================================
namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        // The UI loop itself raises Microphone.BufferReady; nothing to pump here.
        public static void Update() { }
    }

    /// <summary>
    /// Only the two fields exist in this stub. The XNA Vector2 also has constructors, operators and
    /// methods, none of which are offered here.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    using System;
    using System.IO;
    using System.Windows.Threading;

    /// <summary>16 kHz, 16-bit mono. While started, the UI loop raises BufferReady every BufferDuration (real time);
    /// GetData hands out the next bytes of the file named by PHONE_MICROPHONE (raw PCM), silence without it or past its end.</summary>
    public sealed class Microphone
    {
        static Microphone _default = new Microphone();
        TimeSpan _buffer_duration = TimeSpan.FromSeconds(1);
        TimeSpan _next;
        Stream _source;

        public static Microphone Default { get { return _default; } }
        internal static void Reset() { if (_default._source != null) _default._source.Dispose(); _default = new Microphone(); }

        public int SampleRate { get { return 16000; } }
        public MicrophoneState State { get; private set; } = MicrophoneState.Stopped;
        public event EventHandler<EventArgs> BufferReady;

        public TimeSpan BufferDuration
        {
            get { return _buffer_duration; }
            set
            {
                if (value < TimeSpan.FromMilliseconds(100) || value > TimeSpan.FromMilliseconds(1000) || value.Ticks % TimeSpan.FromMilliseconds(10).Ticks != 0)
                    throw new ArgumentOutOfRangeException("value", "BufferDuration must be 100 to 1000 ms, in 10 ms steps.");
                _buffer_duration = value;
            }
        }

        public int GetSampleSizeInBytes(TimeSpan duration) { return (int)(duration.Ticks * SampleRate / TimeSpan.TicksPerSecond) * 2; }

        public int GetData(byte[] buffer)
        {
            if (_source == null)
            {
                string path = Environment.GetEnvironmentVariable("PHONE_MICROPHONE");
                _source = string.IsNullOrEmpty(path) ? Stream.Null : File.OpenRead(path);
            }
            int read = 0, n;
            while (read < buffer.Length && (n = _source.Read(buffer, read, buffer.Length - read)) > 0) read += n;
            Array.Clear(buffer, read, buffer.Length - read);
            return buffer.Length;
        }

        public void Start()
        {
            if (State == MicrophoneState.Started) return;
            State = MicrophoneState.Started;
            _next = UiDispatcher.Now + _buffer_duration;
        }

        public void Stop() { State = MicrophoneState.Stopped; }

        /// <summary>Called by the UI loop each turn: raises BufferReady for every buffer that is due.</summary>
        internal void Poll()
        {
            while (State == MicrophoneState.Started && UiDispatcher.Now >= _next)
            {
                _next += _buffer_duration;
                var h = BufferReady;
                if (h != null) UiDispatcher.Invoke(() => h(this, EventArgs.Empty));
            }
        }
    }

    public enum MicrophoneState
    {
        Started = 0,
        Stopped = 1,
    }

    public sealed class SoundEffect
    {
        internal readonly byte[] Buffer;
        internal readonly TimeSpan Duration;

        public SoundEffect(byte[] buffer, int sampleRate, AudioChannels channels)
        {
            if (buffer == null || buffer.Length == 0 || buffer.Length % (2 * (int)channels) != 0)
                throw new ArgumentException("Ensure that the buffer length is non-zero and meets the block alignment requirements for the audio format.");
            if (sampleRate < 8000 || sampleRate > 48000) throw new ArgumentOutOfRangeException("sampleRate");
            Buffer = buffer;
            Duration = TimeSpan.FromTicks(buffer.Length / (2 * (int)channels) * TimeSpan.TicksPerSecond / sampleRate);
        }

        public SoundEffectInstance CreateInstance() { return new SoundEffectInstance(this); }
    }

    /// <summary>Playing for the buffer's duration (real time), then Stopped; what is played is appended to the file named by PHONE_SPEAKER.</summary>
    public class SoundEffectInstance
    {
        readonly SoundEffect _effect;
        SoundState _state = SoundState.Stopped;
        TimeSpan _ends, _remaining;

        internal SoundEffectInstance(SoundEffect effect) { _effect = effect; }

        /// <summary>
        /// In this stub Pitch is only stored. It changes neither the bytes appended to
        /// PHONE_SPEAKER nor the play time, whereas in XNA it shifts the pitch of the sound played.
        /// </summary>
        public float Pitch { get; set; }

        public SoundState State
        {
            get
            {
                if (_state == SoundState.Playing && UiDispatcher.Now >= _ends) _state = SoundState.Stopped;
                return _state;
            }
        }

        public void Play()
        {
            if (State == SoundState.Playing) return;
            if (_state == SoundState.Paused) _ends = UiDispatcher.Now + _remaining;
            else
            {
                _ends = UiDispatcher.Now + _effect.Duration;
                string speaker = Environment.GetEnvironmentVariable("PHONE_SPEAKER");
                if (!string.IsNullOrEmpty(speaker))
                    using (var f = new FileStream(speaker, FileMode.Append)) f.Write(_effect.Buffer, 0, _effect.Buffer.Length);
            }
            _state = SoundState.Playing;
        }

        public void Pause()
        {
            if (State != SoundState.Playing) return;
            _remaining = _ends - UiDispatcher.Now;
            _state = SoundState.Paused;
        }

        public void Stop() { _state = SoundState.Stopped; }
    }

    public enum SoundState
    {
        Playing = 0,
        Paused = 1,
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

    /// <summary>The touches the host last set (none by default).</summary>
    public static class TouchPanel
    {
        internal static TouchCollection State { get; set; }
        public static TouchCollection GetState() { return State; }
    }

    public struct TouchCollection : IEnumerable<TouchLocation>
    {
        readonly TouchLocation[] _touches;
        internal TouchCollection(params TouchLocation[] touches) { _touches = touches; }
        public int Count { get { return _touches == null ? 0 : _touches.Length; } }
        public IEnumerator<TouchLocation> GetEnumerator() { return ((IEnumerable<TouchLocation>)(_touches ?? new TouchLocation[0])).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public struct TouchLocation
    {
        internal TouchLocation(int id, float x, float y) { Id = id; Position = new Vector2 { X = x, Y = y }; }
        public int Id { get; private set; }
        public Vector2 Position { get; private set; }
    }
}
