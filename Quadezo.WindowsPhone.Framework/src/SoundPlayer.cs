/*
 * Plays back microphone-format audio stored in isolated storage, one chunk at a time. Play opens
 * the file, takes chunks from ChunkFile given twice SampleSize, and skips PlayIndex chunks. A 1 ms
 * DispatcherTimer then feeds each next chunk into a new mono SoundEffect at the microphone's
 * sample rate, once the previous instance has stopped playing. PlayIndex counts chunks consumed
 * and _total_played their bytes; both drive Elapsed and the skip methods. Pause and Play resume
 * through the _paused flag and the same timer, while Stop closes the file and resets PlayIndex to
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace Quadezo.WindowsPhone.Framework
{
    public class SoundPlayer
    {
        // SoundEffectInstance
        private SoundEffectInstance _sound_effect_instance;
        private IsolatedStorageFileStream _file;
        public bool _file_playing;
        // DispatcherTimer
        DispatcherTimer _timer;

        /// <summary>
        /// Raised for each chunk started, with the file length in bytes and the bytes counted so
        /// far, skipped chunks included.
        /// </summary>
        public event Action<long, int> Elapsed;

        public float Pitch { get; set; }

        // BufferDuration
        public TimeSpan BufferDuration { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Bytes for one BufferDuration in the microphone's format; for example, at 16000 Hz with
        /// 16-bit mono samples, 100 ms gives 3200 bytes, and ChunkFile is then given 6400.
        /// </summary>
        public int SampleSize { get; private set; }

        public int PlayIndex { get; private set; }

        public PlayStateEnum PlayState { get; private set; }

        public SoundPlayer(string file, TimeSpan buffer_duration)
        {
            FileName = file;

            _file_playing = false;

            // BufferDuration
            BufferDuration = buffer_duration;

            // SampleSize: bytes in one buffer duration
            SampleSize = Microphone.Default.GetSampleSizeInBytes(BufferDuration);

            PlayState = PlayStateEnum.Stopped;

            PlayIndex = 0;
        }

        public void SkipForward()
        {
            // Pausing first stops the timer, so the chunk is taken here rather than by a tick;
            // when a sound instance existed, Play then resumes through the paused path.
            Pause();

            // Skipping drops the next chunk unplayed but still counts its bytes and its place in
            // PlayIndex.
            if (_chunks.MoveNext())
            {
                var current = _chunks.Current;

                _total_played += current.Length;
                PlayIndex += 1;

                Play();
            }
            else
            {
                Stop();
            }
        }

        public void SkipBackwards()
        {
            // Stop resets PlayIndex to 0, so the index is saved before the call and restored after
            // it.
            var play_index = PlayIndex;

            Stop();
            
            PlayIndex = play_index;
            // Steps back three chunks, clamped at zero: 5 becomes 2, and 3 becomes 0 because the
            // test is strictly greater than 3.
            if (PlayIndex > 3)
            {
                PlayIndex -= 3;
            }
            else
            {
                PlayIndex = 0;
            }

            // Play reopens the file and skips PlayIndex chunks, so playback restarts from the
            // earlier chunk.
            Play();
        }

        public void Play()
        {
              PlayState = PlayStateEnum.Playing;

            // Resuming after Pause restarts only the existing timer; the file and the chunk
            // enumerator stay where they were.
            if (_paused)
            {
                _paused = false;

                _file_playing = true;

                _timer.Start();
                return;
            }

            // When a file is already playing and not paused, Play changes only PlayState.
            if (!_file_playing)
            {
                _file_playing = true;

                // Open the FileStream
                _file = IsolatedStorageFile.GetUserStoreForApplication().
                    OpenFile(this.FileName, FileMode.Open);

                _chunks = _file.ChunkFile(SampleSize * 2);

                // The byte count restarts from zero and is rebuilt while skipping, so Elapsed
                // matches PlayIndex after a restart.
                _total_played = 0;
                // Skip the FileStream ahead to PlayIndex
                foreach (var i in Enumerable.Range(0, PlayIndex))
                {
                    _chunks.MoveNext();
                    var current = _chunks.Current;

                    _total_played += current.Length;
                }

                // Captured by the tick handler; true from the moment a chunk is started until its
                // instance is seen outside the Playing state.
                bool part_playing = false;

                _timer = new DispatcherTimer();
                _timer.Tick += (a, b) =>
                    {
                        if (!part_playing)
                        {
                            part_playing = true;

                            if (_chunks.MoveNext())
                            {
                                var current = _chunks.Current;

                                _sound_effect_instance = new SoundEffect(
                                        current,
                                        Microphone.Default.SampleRate,
                                        AudioChannels.Mono).
                                        CreateInstance();

                                _sound_effect_instance.Pitch = this.Pitch;
                                _sound_effect_instance.Play();


                                _total_played += current.Length;

                                PlayIndex += 1;

                                // Report progress, e.g. for a progressbar
                                if (Elapsed != null)
                                    Elapsed(_file.Length, _total_played);
                            }
                            else
                            {
                                // When the enumerator runs out, Stop closes the file and resets
                                // state, which ends playback.
                                Stop();
                            }
                        }

                        // Checked on every tick, so once the instance stops or pauses, the
                        // following tick starts the next chunk.
                        if (_sound_effect_instance != null &&
                            _sound_effect_instance.State != SoundState.Playing)
                        {
                            part_playing = false;
                        }

                    };
                // The 1 ms interval makes the timer poll as often as the dispatcher allows,
                // keeping the gap between chunks short.
                _timer.Interval = TimeSpan.FromMilliseconds(1);
                _timer.Start();
            }
        }

        public void Stop()
        {
            PlayState = PlayStateEnum.Stopped;

            _timer.Stop();

            // FileStream
            _file.Close();

            _file_playing = false;

            _paused = false;

            // Stop the SoundEffectInstance
            if (_sound_effect_instance != null)
                _sound_effect_instance.Stop();
            _sound_effect_instance = null;

            // Resetting to 0 means the next fresh Play starts from the beginning of the file.
            PlayIndex = 0;
        }

        private bool _paused;
        public void Pause()
        {
            // Before any chunk has started, only PlayState changes, and the timer keeps running.
            PlayState = PlayStateEnum.Paused;

            // Only a SoundEffectInstance that has started can pause
            if (_sound_effect_instance != null)
            {
                // Stop the DispatcherTimer
                _timer.Stop();

                _file_playing = false;

                // SoundEffectInstance
                _sound_effect_instance.Pause();

                _paused = true;
            }

        }


        /// <summary>
        /// Created on each fresh Play from the open file and shared by the timer tick and
        /// SkipForward; each MoveNext consumes one chunk.
        /// </summary>
        IEnumerator<byte[]> _chunks;
        int _total_played;
    }
    public enum PlayStateEnum { Stopped, Playing, Paused }
}
