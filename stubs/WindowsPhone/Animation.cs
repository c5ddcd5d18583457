// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Media.Animation, CompositionTarget.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Media.Animation
{
    using System.Windows.Threading;

    public abstract class Timeline : DependencyObject
    {
        public event EventHandler Completed;
        internal void RaiseCompleted() { var h = Completed; if (h != null) h(this, EventArgs.Empty); }
    }

    /// <summary>Animates nothing: Begin completes on a later turn of the UI loop (never when RepeatBehavior is "Forever").</summary>
    public sealed class Storyboard : Timeline
    {
        ClockState _state = ClockState.Stopped;
        int _run;
        public object RepeatBehavior { get; set; }

        public void Begin()
        {
            int run = ++_run;
            _state = ClockState.Active;
            if (RepeatBehavior != null && string.Equals(RepeatBehavior.ToString(), "Forever", StringComparison.OrdinalIgnoreCase)) return;
            UiDispatcher.Post(() =>
            {
                if (run != _run) return;   // stopped or begun again meanwhile
                _state = ClockState.Filling;
                RaiseCompleted();
            });
        }

        public void Stop() { _run++; _state = ClockState.Stopped; }
        public ClockState GetCurrentState() { return _state; }
    }

    public enum ClockState
    {
        Active = 0,
        Filling = 1,
        Stopped = 2,
    }
}

namespace System.Windows.Media
{
    using System;
    using System.Windows.Threading;

    /// <summary>Rendering is raised once per frame (about every 16 ms) by the UI loop while it has handlers.</summary>
    public static class CompositionTarget
    {
        public static event EventHandler Rendering;
        internal static void RaiseRendering() { var h = Rendering; if (h != null) UiDispatcher.Invoke(() => h(null, EventArgs.Empty)); }
        internal static void Reset() { Rendering = null; }
    }
}
