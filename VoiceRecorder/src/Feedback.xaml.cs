/*
 * Builds a feedback email with EmailComposeTask, using the subject typed on the page, and opens
 * the phone's compose screen. The page title is the app title plus " | Feedback".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Quadezo.WindowsPhone.Framework;

namespace VoiceRecorder
{
    public partial class Feedback : PhoneApplicationPage
    {
        public Feedback()
        {
            InitializeComponent();

            ApplicationTitle.Text = App.Info.AppTitle + " | Feedback";
            btn_composefeedback.Click += btn_composefeedback_Click;
        }

        void btn_composefeedback_Click()
        {
            
            // The body depends only on the contact checkbox. When it is checked, the body is
            // empty. When it is unchecked, the body holds an opt-out sentence after blank lines.
            // Show hands the draft to the mail composer.
            EmailComposeTask task = new EmailComposeTask()
            {
                To = "info@norlalio.example",
                Subject = this.txt_subject.Text,
                Body = this.chk_contactme.IsChecked.Value ? "" : "\n\n\nPlease do not contact me with updates and information about products and services norlalio or it's partners have to offer."
            };

            task.Show();
                    
        }

        void btn_manageconnections_Click()
        {
            this.NavigationService.Navigate("/manageconnection.xaml");
        }
    }
}
