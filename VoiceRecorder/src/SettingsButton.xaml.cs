/*
 * A tappable shape that raises Click when a press on its root element is followed by a release
 * there, with brush properties for the shape and its background.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VoiceRecorder
{
    public partial class SettingsButton : UserControl
    {
        public event Action Click;

        /// <summary>
        /// Set on press and cleared when the pointer leaves, so dragging off the button cancels the
        /// click.
        /// </summary>
        bool _isdown = false;
        public SettingsButton()
        {
            InitializeComponent();
            this.LayoutRoot.MouseLeftButtonDown += new MouseButtonEventHandler(LayoutRoot_MouseLeftButtonDown);
            this.LayoutRoot.MouseLeftButtonUp += new MouseButtonEventHandler(LayoutRoot_MouseLeftButtonUp);
            this.LayoutRoot.MouseLeave += new MouseEventHandler(LayoutRoot_MouseLeave);
        }

        void LayoutRoot_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this._isdown = false;
        }

        void LayoutRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Raises Click only if the press has not been cancelled by the pointer leaving the
            // element.
            if(this._isdown)
            {
                if (this.Click != null)
                    this.Click.Invoke();
            }
        }

        void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._isdown = true;
        }

        /// <summary>
        /// Reads and writes the fill of the path shape directly.
        /// </summary>
        public System.Windows.Media.Brush ShapeForeground
        {
            get
            {
                return this.path.Fill;
            }
            set
            {
                this.path.Fill = value;
            }
        }

        /// <summary>
        /// Reads and writes the background of the root element directly.
        /// </summary>
        public System.Windows.Media.Brush ShapeBackground
        {
            get
            {
                return this.LayoutRoot.Background;
            }
            set
            {
                this.LayoutRoot.Background = value;
            }
        }

    }
}
