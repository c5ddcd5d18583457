/*
 * Shows the instructions page, titles it from the shared app info, and opens an online video in
 * the phone's web browser when its button is tapped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace VoiceRecorder
{
    public partial class Instructions : PhoneApplicationPage
    {
        public Instructions()
        {
            InitializeComponent();

            ApplicationTitle.Text = App.Info.AppTitle + " | Instructions";

            btn_overall.Click += (s, e) =>
            {
                // A new browser task is created on each tap.
                var browse = new WebBrowserTask();
                browse.URL = "http://www.youtube.com/watch?v=f5yJcRCu6A4";
                browse.Show();
            };
        }
    }
}
