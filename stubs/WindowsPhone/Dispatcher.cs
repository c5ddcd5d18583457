// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): the UI thread's dispatcher loop and its SynchronizationContext.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PhoneHost")]
[assembly: InternalsVisibleTo("Tests")]

namespace System.Windows.Threading
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using System.Windows.Media;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>One loop on the thread that started the host: posted work, DispatcherTimers, devices, frames.
    /// The host pumps it (RunUntilIdle after each command, RunFor for `wait`).</summary>
    internal static class UiDispatcher
    {
        static readonly object _gate = new object();
        static readonly Queue<Action> _queue = new Queue<Action>();
        static readonly Stopwatch _clock = Stopwatch.StartNew();
        static UiContext _context = new UiContext();
        static TimeSpan _lastFrame;
        internal static readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
        internal static TimeSpan Now { get { return _clock.Elapsed; } }

        /// <summary>Runs the action on the UI thread on a later turn.</summary>
        internal static void Post(Action a) { Post(_context, a); }

        static void Post(UiContext from, Action a)
        {
            lock (_gate)
            {
                if (from != _context) return;   // work from a previous run of the app is dropped
                _queue.Enqueue(a);
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>A fresh loop on the calling thread (the host calls it before creating App).</summary>
        internal static void Reset()
        {
            lock (_gate) { _queue.Clear(); _context = new UiContext(); }
            Timers.Clear();
            CompositionTarget.Reset();
            Microphone.Reset();
            Microsoft.Xna.Framework.Input.Touch.TouchPanel.State = default(Microsoft.Xna.Framework.Input.Touch.TouchCollection);
            Microsoft.Phone.Shell.PhoneApplicationService.Current = null;
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>Calls a UI-thread callback; what escapes it goes to Application.UnhandledException
        /// and propagates unless Handled.</summary>
        internal static void Invoke(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                var inner = e is Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(inner)) ExceptionDispatchInfo.Capture(inner).Throw();
            }
        }

        static bool Idle { get { lock (_gate) return _queue.Count == 0 && _context.Operations <= 0; } }

        /// <summary>One turn: the work posted so far, due timers, the microphone, a frame (~60 per second).</summary>
        internal static void RunTurn()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            int n;
            lock (_gate) n = _queue.Count;
            for (int i = 0; i < n; i++)
            {
                Action a;
                lock (_gate) { if (_queue.Count == 0) break; a = _queue.Dequeue(); }
                Invoke(a);
            }
            foreach (var t in Timers.ToArray())
                if (t.IsEnabled && Now >= t.Due) { t.Due = Now + t.Interval; Invoke(t.RaiseTick); }
            Microphone.Default.Poll();
            if (Now - _lastFrame >= TimeSpan.FromMilliseconds(16)) { _lastFrame = Now; CompositionTarget.RaiseRendering(); }
        }

        static void Sleep()
        {
            lock (_gate) if (_queue.Count == 0) Monitor.Wait(_gate, 1);
        }

        /// <summary>Pumps the loop for the given time.</summary>
        internal static void RunFor(int milliseconds)
        {
            var end = Now + TimeSpan.FromMilliseconds(milliseconds);
            do { RunTurn(); Sleep(); } while (Now < end);
        }

        /// <summary>Pumps until no posted work and no BackgroundWorker/WCF call started on this thread is pending,
        /// then settles a few ms (more work may come); gives up after maxMilliseconds.</summary>
        internal static void RunUntilIdle(int settleMilliseconds = 5, int maxMilliseconds = 30000)
        {
            var limit = Now + TimeSpan.FromMilliseconds(maxMilliseconds);
            while (Now < limit)
            {
                RunTurn();
                if (Idle)
                {
                    RunFor(settleMilliseconds);
                    if (Idle) return;
                }
                else Sleep();
            }
        }

        /// <summary>Brings BackgroundWorker progress/completion and WCF *Completed events back to the loop; counts the
        /// asynchronous operations started on it (AsyncOperationManager) so the host can wait for them.</summary>
        sealed class UiContext : SynchronizationContext
        {
            internal int Operations;
            public override void Post(SendOrPostCallback d, object state) { UiDispatcher.Post(this, () => d(state)); }
            public override void Send(SendOrPostCallback d, object state)
            {
                if (SynchronizationContext.Current == this) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    UiDispatcher.Post(this, () => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override void OperationStarted() { Interlocked.Increment(ref Operations); }
            public override void OperationCompleted() { Interlocked.Decrement(ref Operations); }
            public override SynchronizationContext CreateCopy() { return this; }
        }
    }
}
