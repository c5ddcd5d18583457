/*
 * A user control that shows a spinning busy indicator with a main label and a details line. Its
 * properties pass straight through to named elements in the markup, so getting or setting them
 * reads or changes the live visual tree. The Start overloads set IsRunning, make the control
 * visible and begin storyboard_spin. Stop clears IsRunning, stops the storyboard and by default
 * collapses the control. IsRunning is only a flag kept by these methods and is not read from the
 * storyboard. AnimationExtentions adds a Begin overload that runs a callback when a storyboard
 * completes.
 */
using System.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class AutoWaitCursor : UserControl
    {
        public bool IsRunning { get; set; }


        public AutoWaitCursor()
        {
            this.InitializeComponent();
        }


        #region properties
        [Category("Brushes")]
        public Brush AccentCOlor
        {
            // Only the element named path takes this brush; path1 and path_oscilator keep their
            // own fills.
            get { return path.Fill; }
            set { path.Fill = value; }
        }

        [Category("Brushes")]
        public Brush CursorBackground
        {
            get { return LayoutRoot.Background; }
            set { LayoutRoot.Background = value; }
        }

        [Category("Layout")]
        public VerticalAlignment CursorVerticalAlignment
        {
            get { return grid_waitcursorpanel.VerticalAlignment; }
            set { grid_waitcursorpanel.VerticalAlignment = value; }
        }
        
        [Category("Layout")]
        public HorizontalAlignment CursorHorizontalAlignment
        {
            get { return grid_waitcursorpanel.HorizontalAlignment; }
            set { grid_waitcursorpanel.HorizontalAlignment = value; }
        }

        [Category("Layout")]
        public Thickness CursorMargin
        {
            get { return grid_waitcursorpanel.Margin; }
            set { grid_waitcursorpanel.Margin = value; }
        }

        public string Label
        {
            get { return txt_downloadprogress.Text; }
            set { txt_downloadprogress.Text = value; }
        }

        public string Details
        {
            get { return txt_moreinfo.Text; }
            set { txt_moreinfo.Text = value; }
        }
        #endregion


        #region methods

        /// <summary>
        /// Starts waiting animation (Refresh). If the animation is already running, nothing happens
        /// </summary>
        public void Start()
        {
            IsRunning = true;
            this.Visibility = System.Windows.Visibility.Visible;

            // Only this overload checks the clock, so calling it while spinning leaves the
            // animation running undisturbed; the message overloads call Begin every time.
            if (storyboard_spin.GetCurrentState() == ClockState.Stopped)
            {
                storyboard_spin.Begin();
            }
        }

        /// <summary>
        /// Starts with a custom mesaage. Useful for letting user know what the program is waiting on
        /// </summary>
        /// <param name="message"></param>
        public void Start(string message)
        {
            this.IsRunning = true;
            this.Visibility = System.Windows.Visibility.Visible;
            storyboard_spin.Begin();
            this.txt_downloadprogress.Text = message;
            // Clearing the details keeps text from an earlier Start(message, details) from staying
            // on screen.
            this.txt_moreinfo.Text = "";
        }


        
        public void Start(string message, string details)
        {
            this.IsRunning = true;
            this.Visibility = System.Windows.Visibility.Visible;
            storyboard_spin.Begin();
            this.txt_downloadprogress.Text = message;
            this.txt_moreinfo.Text = details;
        }


        /// <summary>
        /// Stop the waiting cursor
        /// </summary>
        /// <param name="keepshowing">Maake it clear, but do not actually remove the cursor form view</param>
        public void Stop(bool keepshowing = false)
        {
            this.IsRunning = false;
            // With keepshowing true the control stays visible but stops spinning and IsRunning
            // reads false.
            if (!keepshowing)
                this.Visibility = System.Windows.Visibility.Collapsed;
            // Stopping puts the clock back in the Stopped state, which lets the next parameterless
            // Start begin the animation again.
            storyboard_spin.Stop();
        }


        #endregion
    }

    public static class AnimationExtentions
    {
        /// <summary>
        /// This extension allows a Storyboard to do additional custom thigns you specify.
        /// E.g.: If you have a function that starts an animation, plays another, maybe 
        /// fades out for opacity, then hides a couple controls. The below extensions.
        /// can be used like:
        /// 
        /// Storyboard.Begin(() => {
        ///     UIElement.Element.Visibility = Visibility.Collapsed;
        /// });
        /// 
        /// </summary>
        /// <param name="storyboard"></param>
        /// <param name="completed"></param>
        public static void Begin(this Storyboard storyboard, Action completed)
        {
            // Stops any current run so the storyboard begins again from its start.
            storyboard.Stop();

            // The handler is declared as null first so the lambda can refer to itself when it
            // unsubscribes.
            EventHandler completed_handler = null;
            completed_handler = (a, b) =>
            {
                // Removing itself before calling back makes the callback run once per Begin, and
                // handlers do not pile up over repeated calls.
                storyboard.Completed -= completed_handler;
                completed();
            };

            // With a null callback nothing is attached and this acts like a plain Begin.
            if (completed != null)
                storyboard.Completed += completed_handler;

            storyboard.Begin();
        }
    }
}
