#pragma warning disable 1591

namespace VoiceRecorder {
    
    
    public partial class Instructions : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        #line 26 "..\..\Instructions.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid LayoutRoot;
        
        #line default
        #line hidden
        
        #line 30 "..\..\Instructions.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        #line default
        #line hidden
        
        #line 31 "..\..\Instructions.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        #line default
        #line hidden
        
        #line 32 "..\..\Instructions.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock PageTitle;
        
        #line default
        #line hidden
        
        #line 35 "..\..\Instructions.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid ContentPanel;
        
        #line default
        #line hidden
        
        #line 51 "..\..\Instructions.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btn_overall;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VoiceRecorderPro;component/Instructions.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.btn_overall = ((System.Windows.Controls.Button)(this.FindName("btn_overall")));
        }
    }
}

#pragma warning restore 1591
