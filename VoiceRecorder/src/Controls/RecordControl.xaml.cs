/*
 * Shows whether recording is on. Recording has no backing field and reads its state from
 * rect_record's visibility, where collapsed means recording. Setting it to true hides the
 * rectangle and starts anime_pulsate; setting it to false shows the rectangle and stops the
 * animation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VoiceRecorder.Controls
{
    public partial class RecordControl : UserControl
    {
        public RecordControl()
        {
            InitializeComponent();
        }

        public bool Recording
        {
            get
            {
                return this.rect_record.Visibility == Visibility.Collapsed;
            }
            set
            {
                if (value)
                {
                    this.rect_record.Visibility = Visibility.Collapsed;
                    anime_pulsate.Begin();
                }
                else
                {
                    this.rect_record.Visibility = Visibility.Visible;
                    anime_pulsate.Stop();
                }
            }
        }
    }
}
