// Stand-in for the Windows Phone 7.1 platform (Silverlight for Windows Phone): System.Windows.Media.Animation, CompositionTarget.
// A plain replacement that lets the app run on a machine without the phone; see README.md.

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public event EventHandler Completed;
    }

    public sealed class Storyboard : Timeline
    {
        public void Begin() { }
        public void Stop() { }
        public ClockState GetCurrentState() { throw null; }
    }

    public enum ClockState
    {
        Active = 0,   // not referenced by the code (kept for faithful behaviour)
        Filling = 1,   // not referenced by the code (kept for faithful behaviour)
        Stopped = 2,
    }
}

namespace System.Windows.Media
{
    using System;

    public static class CompositionTarget
    {
        public static event EventHandler Rendering;
    }
}
