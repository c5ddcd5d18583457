/*
 * Sets the pivot title to the app title plus " | Group Recordings" and attaches a Loaded handler
 * whose body is empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace VoiceRecorder
{
    public partial class GroupedRecordings : PhoneApplicationPage
    {
        public GroupedRecordings()
        {
            InitializeComponent();
            pivot_root.Title = App.Info.AppTitle + " | Group Recordings";
            Loaded += GroupedRecordings_Loaded;
        }

        void GroupedRecordings_Loaded(object sender, RoutedEventArgs e)
        {
         
        }
    }
}
