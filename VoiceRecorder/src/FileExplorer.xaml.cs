using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace VoiceRecorder
{
    public partial class FileExplorer : PhoneApplicationPage
    {
        /// <summary>
        /// Lists the files in the application's isolated store.
        /// </summary>
        public FileExplorer()
        {
            InitializeComponent();
            this.ApplicationTitle.Text = App.Info.AppTitle + " | Files";
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // MainPage's error panel opens this page with mode=catastrophy when it cannot load the
            // recordings; the profile is then rebuilt with defaults before the files are listed.
            if (this.NavigationContext.QueryString.ContainsKey("mode") && this.NavigationContext.QueryString["mode"] == "catastrophy")
                App.Profile = Preferences.ClearProfile();

            this.list_files.Items.Clear();
            foreach (string file in App.FileSystem.GetFileNames())
                this.list_files.Items.Add(file);
        }
    }
}
