/*
 * Code-behind for a phone page whose XAML holds only a title panel and an empty content grid; it
 * just loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class PhonePage1 : PhoneApplicationPage
    {
        public PhonePage1()
        {
            this.InitializeComponent();
        }
    }
}
