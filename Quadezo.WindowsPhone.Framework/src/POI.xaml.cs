/*
 * Draws a map pin that is tinted green or blue when it loads, depending on IsPrimary. Tapping the
 * pin body restarts its selection storyboards and raises Selected with Manual. Because the tint is
 * applied only on Loaded, IsPrimary must already be set by then to have any effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class POI : UserControl
    {
        //Public *******************
        public bool IsPrimary { get; internal set; }
        /// <summary>
        /// Raised by the tap handler after both animation calls, so subscribers see the pin already
        /// animating; the null check lets taps work with no subscribers.
        /// </summary>
        public event Action<POISelectionType> Selected;
        public enum POISelectionType { Manual, Automated }
        public double Longitude { get; set; }
        public double Latitude { get; set; }

        //Non public *****************
        bool issmall = true;

        //Events ***********************
        public event Action<string> ViewProfile;

        public POI()
        {
            InitializeComponent();
            Loaded += POI_Loaded;
            path_poibody.MouseEnter += (a, b) => { return; };
            path_poibody.MouseLeave += (a, b) => { return; };
            path_poibody.MouseLeftButtonDown += (a, b) =>
            {
                AnimateSelection();
                MakeGreen();
                if (Selected != null) Selected(POISelectionType.Manual);
            };
        }

        /// <summary>
        /// Restarts story_showsmallcontext from its beginning and halts the other two storyboards,
        /// so calling MakeGreen afterwards replays them from the start rather than continuing.
        /// </summary>
        public void AnimateSelection()
        {
            story_showsmallcontext.Stop();
            story_showsmallcontext.Begin();
            story_showpoioptions.Stop();
            story_popincontext.Stop();
        }

        /// <summary>
        /// The tap handler calls this after AnimateSelection; reversing that order would stop these
        /// two storyboards right after they begin.
        /// </summary>
        public void MakeGreen()
        {
            story_showpoioptions.Begin();
            story_popincontext.Begin();
        }

        //Events ********************
        void POI_Loaded(object sender, RoutedEventArgs e)
        {
            // The colour is chosen once here, so changing IsPrimary later does not recolour the
            // pin.
            if (IsPrimary)
                gradientstop_pathdarkcolor.Color = Colors.Green;
            else
                gradientstop_pathdarkcolor.Color = Colors.Blue;
        }
    }
}
