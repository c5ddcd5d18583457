// The generated Silverlight client of the desktop sync program (ISyncServer), as a service reference makes it:
// the client and the event-based async pattern; only the operations the app calls.
namespace VoiceRecorder.SyncServer {
    using System.ServiceModel;
    
    
    public partial class SyncServerClient : System.ServiceModel.ClientBase<VoiceRecorder.SyncServer.ISyncServer>, VoiceRecorder.SyncServer.ISyncServer {
        
        /// <summary>
        /// These delegate fields start null and are created by the first TestAsync or SyncAsync
        /// call, then reused by every later call on the same client.
        /// </summary>
        private BeginOperationDelegate onBeginTestDelegate;
        
        private EndOperationDelegate onEndTestDelegate;
        
        private System.Threading.SendOrPostCallback onTestCompletedDelegate;
        
        private BeginOperationDelegate onBeginSyncDelegate;
        
        private EndOperationDelegate onEndSyncDelegate;
        
        private System.Threading.SendOrPostCallback onSyncCompletedDelegate;
        
        /// <summary>
        /// The binding and the endpoint address both come from the caller rather than from a
        /// configuration section.
        /// </summary>
        public SyncServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Raised from the callback handed to InvokeAsync, which ClientBase posts through the
        /// synchronization context current when the call was made, so it runs on the UI thread when
        /// the call started there; it carries no result, only error, cancellation and user state.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> TestCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SyncCompleted;
        
        /// <summary>
        /// Explicit interface members forward to the channel; they are reachable only through an
        /// ISyncServer reference, which is why OnBeginTest and OnEndTest cast this.
        /// </summary>
        System.IAsyncResult VoiceRecorder.SyncServer.ISyncServer.BeginTest(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTest(callback, asyncState);
        }
        
        void VoiceRecorder.SyncServer.ISyncServer.EndTest(System.IAsyncResult result) {
            base.Channel.EndTest(result);
        }
        
        private System.IAsyncResult OnBeginTest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((VoiceRecorder.SyncServer.ISyncServer)(this)).BeginTest(callback, asyncState);
        }
        
        /// <summary>
        /// Test has no return value, so the result array handed back to InvokeAsync is null.
        /// </summary>
        private object[] OnEndTest(System.IAsyncResult result) {
            ((VoiceRecorder.SyncServer.ISyncServer)(this)).EndTest(result);
            return null;
        }
        
        /// <summary>
        /// With no handler attached, the completion is dropped, including any Error.
        /// </summary>
        private void OnTestCompleted(object state) {
            if ((this.TestCompleted != null)) {
                // The state is the InvokeAsyncCompletedEventArgs built by ClientBase; its Results
                // are not passed on.
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.TestCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TestAsync() {
            this.TestAsync(null);
        }
        
        /// <summary>
        /// userState comes back as the event's UserState, so a caller with several calls in flight
        /// can tell their completions apart.
        /// </summary>
        public void TestAsync(object userState) {
            if ((this.onBeginTestDelegate == null)) {
                this.onBeginTestDelegate = new BeginOperationDelegate(this.OnBeginTest);
            }
            if ((this.onEndTestDelegate == null)) {
                this.onEndTestDelegate = new EndOperationDelegate(this.OnEndTest);
            }
            if ((this.onTestCompletedDelegate == null)) {
                this.onTestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTestCompleted);
            }
            // Test takes no arguments, so no input array is passed.
            base.InvokeAsync(this.onBeginTestDelegate, null, this.onEndTestDelegate, this.onTestCompletedDelegate, userState);
        }
        
        /// <summary>
        /// SetSyncFolder, like Sync2, is offered only as the interface's Begin/End pair; a caller
        /// casts the client to ISyncServer and ends the call from its own callback.
        /// </summary>
        System.IAsyncResult VoiceRecorder.SyncServer.ISyncServer.BeginSetSyncFolder(string folder, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetSyncFolder(folder, callback, asyncState);
        }
        
        void VoiceRecorder.SyncServer.ISyncServer.EndSetSyncFolder(System.IAsyncResult result) {
            base.Channel.EndSetSyncFolder(result);
        }
        
        System.IAsyncResult VoiceRecorder.SyncServer.ISyncServer.BeginSync(string file_name, byte[] data, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSync(file_name, data, callback, asyncState);
        }
        
        void VoiceRecorder.SyncServer.ISyncServer.EndSync(System.IAsyncResult result) {
            base.Channel.EndSync(result);
        }
        
        /// <summary>
        /// The positions must match the array built in SyncAsync: 0 is file_name, 1 is data.
        /// </summary>
        private System.IAsyncResult OnBeginSync(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string file_name = ((string)(inValues[0]));
            byte[] data = ((byte[])(inValues[1]));
            return ((VoiceRecorder.SyncServer.ISyncServer)(this)).BeginSync(file_name, data, callback, asyncState);
        }
        
        private object[] OnEndSync(System.IAsyncResult result) {
            ((VoiceRecorder.SyncServer.ISyncServer)(this)).EndSync(result);
            return null;
        }
        
        /// <summary>
        /// This is the same adaptation as OnTestCompleted, done for SyncCompleted.
        /// </summary>
        private void OnSyncCompleted(object state) {
            if ((this.SyncCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SyncCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SyncAsync(string file_name, byte[] data) {
            this.SyncAsync(file_name, data, null);
        }
        
        /// <summary>
        /// The delegates are the ones cached by any earlier call; only the arguments and userState
        /// differ from call to call.
        /// </summary>
        public void SyncAsync(string file_name, byte[] data, object userState) {
            if ((this.onBeginSyncDelegate == null)) {
                this.onBeginSyncDelegate = new BeginOperationDelegate(this.OnBeginSync);
            }
            if ((this.onEndSyncDelegate == null)) {
                this.onEndSyncDelegate = new EndOperationDelegate(this.OnEndSync);
            }
            if ((this.onSyncCompletedDelegate == null)) {
                this.onSyncCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSyncCompleted);
            }
            // The order of this array fixes how OnBeginSync unpacks it.
            base.InvokeAsync(this.onBeginSyncDelegate, new object[] {
                        file_name,
                        data}, this.onEndSyncDelegate, this.onSyncCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sync2 adds a sequence number to the Sync arguments and is passed to the channel
        /// unchanged.
        /// </summary>
        System.IAsyncResult VoiceRecorder.SyncServer.ISyncServer.BeginSync2(string filename, int sequence, byte[] data, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSync2(filename, sequence, data, callback, asyncState);
        }
        
        void VoiceRecorder.SyncServer.ISyncServer.EndSync2(System.IAsyncResult result) {
            base.Channel.EndSync2(result);
        }
    }
}
