/*
 * Code-behind for an empty user control that only loads its XAML.
 */
using System.Windows.Controls;
using System.Windows;

namespace Quadezo.WindowsPhone.Framework
{
    public partial class TestPicker : UserControl
    {
        public TestPicker()
        {
            this.InitializeComponent();
        }
    }
}
