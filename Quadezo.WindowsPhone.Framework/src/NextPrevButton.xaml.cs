/*
 * Builds a navigation button that re-raises its inner button's click as a parameterless Click
 * event. Its appearance properties write straight through to named elements, so they hold no state
 * of their own. Font, foreground and border values are copied from the control onto the text and
 * surface at Loaded. After that they are copied again on every layout pass. IsNext mirrors the
 * layout by swapping which side holds the direction dimple and which holds the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class NextPrevButton : UserControl
    {
        /// <summary>
        /// Identifies the <see cref="Text"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(NextPrevButton),
                new PropertyMetadata((d, e) => ((NextPrevButton)d).txt_text.Text = (string)e.NewValue));
        /// <summary>
        /// Raised with no arguments from the inner button's click; the null check lets clicks
        /// happen with no subscribers.
        /// </summary>
        public event Action Click;

        bool is_next = true;
        Color temp;
        Color default_color = new Color() { A = /* Alpha */ 255, R = 198, G = 198, B = 198 };

        public NextPrevButton()
        {
            InitializeComponent();
            grid_nextbutton.MouseEnter += grid_nextbutton_MouseEnter;
            grid_nextbutton.MouseLeave += grid_nextbutton_MouseLeave;
            Loaded += NextPrevButton_Loaded;
            // LayoutUpdated fires on every layout pass, so the copying in its handler keeps
            // running for the control's whole life, not just once.
            LayoutUpdated += NextPrevButton_LayoutUpdated;
            btn_innerbutton.Click += new RoutedEventHandler(btn_innerbutton_Click);
        }

        void btn_innerbutton_Click(object sender, RoutedEventArgs e)
        {
            if(Click != null) Click();
        }

        void grid_nextbutton_MouseEnter(object sender, MouseEventArgs e)
        {
            Color hover = new Color();
            hover.A = /* Alpha */ 255;
            hover.R = 82;
            hover.G = 211;
            hover.B = 20;
        }

        void grid_nextbutton_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Re-copies these four values each pass so that changes made to them after load reach the
        /// inner elements. FontFamily is copied only in the Loaded handler, so a later font family
        /// change is not picked up.
        /// </summary>
        void NextPrevButton_LayoutUpdated(object sender, EventArgs e)
        {
            txt_text.Foreground = this.Foreground;
            txt_text.FontSize = this.FontSize;
            rect_surface.BorderBrush = this.BorderBrush;
            rect_surface.BorderThickness = this.BorderThickness;
        }
        void NextPrevButton_Loaded(object sender, RoutedEventArgs e)
        {
            txt_text.FontFamily = this.FontFamily;
            txt_text.Foreground = this.Foreground;
            txt_text.FontSize = this.FontSize;
            rect_surface.BorderBrush = this.BorderBrush;
            rect_surface.BorderThickness = this.BorderThickness;
        }
        /// <summary>
        /// Has no backing field: the value is read from and written to rect_surface directly.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public CornerRadius CornerRadius
        {
            get
            {
                return rect_surface.CornerRadius;
            }
            set
            {
                rect_surface.CornerRadius = value;
            }
        }

        /// <summary>
        /// The setter writes the same colour to both the ellipse and rectangle brushes so they stay
        /// matched. The getter reads only the rectangle's.
        /// </summary>
        [System.ComponentModel.Category("Brushes")]
        public Color Color
        {
            get
            {
                return rect_ask_color2.Color;
            }
            set
            {
                ellipse_ask_color2.Color = value;
                rect_ask_color2.Color = value;
            }
        }

        /// <summary>
        /// Unlike Color, this affects only rect_ask_color1.
        /// </summary>
        [System.ComponentModel.Category("Brushes")]
        public Color Color2
        {
            get
            {
                return rect_ask_color1.Color;
            }
            set
            {
                rect_ask_color1.Color = value;
            }
        }

        /// <summary>
        /// Setting true puts the dimple on the right with an 11 right margin and the text on the
        /// left with a 16 left margin; false mirrors both. Layout changes only when the setter
        /// runs, so reading the default true does not reposition anything.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public bool IsNext
        {
            get
            {
                return is_next;
            }
            set
            {
                is_next = value;
                if (!is_next)
                {
                    ellipse_direction.HorizontalAlignment = HorizontalAlignment.Left;
                    ellipse_direction.Margin = new Thickness(11, 0, 0, 0);
                    txt_text.HorizontalAlignment = HorizontalAlignment.Right;
                    txt_text.Margin = new Thickness(0, 0, 16, 0);
                }
                else
                {
                    ellipse_direction.HorizontalAlignment = HorizontalAlignment.Right;
                    ellipse_direction.Margin = new Thickness(0, 0, 11, 0);
                    txt_text.HorizontalAlignment = HorizontalAlignment.Left;
                    txt_text.Margin = new Thickness(16, 0, 0, 0);
                }
            }
        }
        /// <summary>
        /// Reports true only for Visible. Setting false uses Collapsed, so the dimple also stops
        /// taking layout space.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public bool ShowDimple
        {
            get
            {
                if (ellipse_direction.Visibility == System.Windows.Visibility.Visible)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                {
                    ellipse_direction.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    ellipse_direction.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The setter stores the value in TextProperty and also copies it into txt_text, which is
        /// what is actually displayed.
        /// </summary>
        [System.ComponentModel.Category("Common Properties")]
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
                txt_text.Text = value;
            }
        }
    }
}
