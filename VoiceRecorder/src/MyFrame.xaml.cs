/*
 * Custom phone application frame whose constructor only loads its XAML-defined layout, adding no
 * behaviour in code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace VoiceRecorder
{
    public partial class MyFrame : PhoneApplicationFrame
    {
        public MyFrame()
        {
            InitializeComponent();
        }
    }
}
