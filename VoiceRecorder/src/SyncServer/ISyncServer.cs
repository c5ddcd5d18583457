namespace VoiceRecorder.SyncServer {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SyncServer.ISyncServer")]
    public interface ISyncServer {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISyncServer/Test", ReplyAction="http://tempuri.org/ISyncServer/TestResponse")]
        System.IAsyncResult BeginTest(System.AsyncCallback callback, object asyncState);
        
        void EndTest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISyncServer/SetSyncFolder", ReplyAction="http://tempuri.org/ISyncServer/SetSyncFolderResponse")]
        System.IAsyncResult BeginSetSyncFolder(string folder, System.AsyncCallback callback, object asyncState);
        
        void EndSetSyncFolder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISyncServer/Sync", ReplyAction="http://tempuri.org/ISyncServer/SyncResponse")]
        System.IAsyncResult BeginSync(string file_name, byte[] data, System.AsyncCallback callback, object asyncState);
        
        void EndSync(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISyncServer/Sync2", ReplyAction="http://tempuri.org/ISyncServer/Sync2Response")]
        System.IAsyncResult BeginSync2(string filename, int sequence, byte[] data, System.AsyncCallback callback, object asyncState);
        
        void EndSync2(System.IAsyncResult result);
    }
}
