#pragma warning disable 1591

namespace VoiceRecorder {
    
    
    public partial class ShareRecording : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        #line 78 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid LayoutRoot;
        
        #line default
        #line hidden
        
        #line 80 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal Quadezo.WindowsPhone.Framework.NextPrevButton btn_syncserver;
        
        #line default
        #line hidden
        
        #line 83 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid grid_syncfeedback;
        
        #line default
        #line hidden
        
        #line 86 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ListBox list_recordings;
        
        #line default
        #line hidden
        
        #line 97 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock txt_information;
        
        #line default
        #line hidden
        
        #line 98 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ProgressBar progress_uploadprogress;
        
        #line default
        #line hidden
        
        #line 100 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal Quadezo.WindowsPhone.Framework.AutoWaitCursor control_waitcursor;
        
        #line default
        #line hidden
        
        #line 135 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button li_addserver;
        
        #line default
        #line hidden
        
        #line 159 "..\..\ShareRecording.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox txt_address;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/VoiceRecorderPro;component/ShareRecording.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.btn_syncserver = ((Quadezo.WindowsPhone.Framework.NextPrevButton)(this.FindName("btn_syncserver")));
            this.grid_syncfeedback = ((System.Windows.Controls.Grid)(this.FindName("grid_syncfeedback")));
            this.list_recordings = ((System.Windows.Controls.ListBox)(this.FindName("list_recordings")));
            this.txt_information = ((System.Windows.Controls.TextBlock)(this.FindName("txt_information")));
            this.progress_uploadprogress = ((System.Windows.Controls.ProgressBar)(this.FindName("progress_uploadprogress")));
            this.control_waitcursor = ((Quadezo.WindowsPhone.Framework.AutoWaitCursor)(this.FindName("control_waitcursor")));
            this.li_addserver = ((System.Windows.Controls.Button)(this.FindName("li_addserver")));
            this.txt_address = ((System.Windows.Controls.TextBox)(this.FindName("txt_address")));
        }
    }
}

#pragma warning restore 1591
