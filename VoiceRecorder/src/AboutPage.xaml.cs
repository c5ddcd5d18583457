/*
 * Fills the About page's text fields from App.Info when the page is built: edition, version
 * number, version name, and a title made of the app title plus " | About".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace VoiceRecorder
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();

            this.txt_edition.Text = App.Info.Edition;
            this.txt_versionnumber.Text = App.Info.ApplicationVersionNumber;
            this.txt_versionname.Text = App.Info.ApplicationVersionName;
            this.ApplicationTitle.Text = App.Info.AppTitle + " | About";
        }
    }
}
