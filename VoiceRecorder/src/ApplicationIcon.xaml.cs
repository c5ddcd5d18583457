using System.Windows.Controls;

namespace VoiceRecorder
{
    public partial class ApplicationIcon : UserControl
    {
        /// <summary>
        /// The 173 x 173 tile drawn for the music hub; callers set txt_alias before rendering it.
        /// </summary>
        public ApplicationIcon()
        {
            InitializeComponent();
        }
    }
}
