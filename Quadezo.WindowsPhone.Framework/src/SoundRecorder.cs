using System;
using Microsoft.Xna.Framework.Audio;
using System.Windows.Threading;
using Microsoft.Xna.Framework;

namespace Quadezo.WindowsPhone.Framework
{
    /// <summary>
    /// Records from the default microphone and raises each filled buffer; XNA audio needs
    /// FrameworkDispatcher.Update pumped, which the timer does.
    /// </summary>
    public class SoundRecorder
    {
        public int BufferDuration { get; private set; }
        public bool IsRecording { get; private set; }

        public event Action<byte[]> BufferReady;

        // Default SampleRate
        public static int DefaultSampleRate
        {
            get
            {
                return Microphone.Default.SampleRate;
            }
        }

        // Sample size
        public int SampleSize { get; private set; }

        byte[] _buffer;
        static DispatcherTimer _framework_update_timer;

        // Sets up the microphone and the timer that pumps FrameworkDispatcher.Update
        public SoundRecorder(int buffer_duration)
        {
            // Taken as milliseconds; the microphone accepts only 100 to 1000 ms in steps of 10,
            // and other values throw.
            BufferDuration = buffer_duration;

            // _buffer holds one buffer duration of samples
            _buffer = new byte[Microphone.Default.GetSampleSizeInBytes(TimeSpan.FromMilliseconds(BufferDuration))];

            // sample size
            SampleSize = _buffer.Length;

            Microphone.Default.BufferReady += Default_BufferReady;

            // BufferDuration
            Microphone.Default.BufferDuration = TimeSpan.FromMilliseconds(BufferDuration);

            // The flag and the timer are static: a second recorder built while the flag is set
            // shares the running timer.
            if (!_isupdating)
            {
                _isupdating = true;

                // Timer that pumps FrameworkDispatcher.Update
                _framework_update_timer = new DispatcherTimer();

                _framework_update_timer.Tick += (a, b) =>
                    {
                        FrameworkDispatcher.Update();
                    };
            }
        }

        static bool _isupdating = false;

        /// <summary>
        /// The same array is reused for every event, so subscribers must copy the data before the
        /// next buffer arrives.
        /// </summary>
        void Default_BufferReady(object sender, EventArgs e)
        {
            if (IsRecording && Microphone.Default.State == MicrophoneState.Started)
            {
                lock (this)
                {
                    // GetData fills the buffer
                    Microphone.Default.GetData(_buffer);

                    if (BufferReady != null)
                        BufferReady(_buffer);
                }
            }

        }

        public void Start()
        {
            // Update once before starting
            FrameworkDispatcher.Update();

            // Stop unhooks the microphone, so it is hooked again here, once.
            Microphone.Default.BufferReady -= Default_BufferReady;
            Microphone.Default.BufferReady += Default_BufferReady;

            // FrameworkDispatcher
            _framework_update_timer.Start();

            // Start the Microphone
            Microphone.Default.Start();

            IsRecording = true;
        }

        public void Stop()
        {
            // Stop the Microphone
            Microphone.Default.Stop();
            IsRecording = false;
            Microphone.Default.BufferReady -= Default_BufferReady;

            // FrameworkDispatcher
            _framework_update_timer.Stop();
            // Clearing the shared flag lets the next constructed recorder create its own timer.
            _isupdating = false;
        }
    }
}
