/*
 * A user control that wraps an inner button, re-raising its click as a parameterless Click event
 * and passing three brushes straight through to the fills of the center ellipse, the path shape
 * and the root layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class SettingsButton : UserControl
    {
        public event Action Click;
        public SettingsButton()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, which creates btn_button.
            btn_button.Click += new RoutedEventHandler(btn_button_Click);
        }

        void btn_button_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers a click is simply ignored.
            if (Click != null)
            {
                Click();
            }
        }

        public Brush CenterBackground
        {
            get { return ellipse_center.Fill; }
            set
            {
                ellipse_center.Fill = value;
            }
        }

        public Brush ShapeForeground
        {
            get { return path.Fill; }
            set
            {
                path.Fill = value;
            }
        }
        
        public Brush ShapeBackground
        {
            get { return this.LayoutRoot.Background; }
            set
            {
                this.LayoutRoot.Background = value;
            }
        }

        bool _isdown;
    }
}
