namespace VoiceRecorder.Norlalio {
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Norlalio.VRServiceSoap")]
    public interface VRServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetNextAd", ReplyAction="*")]
        System.IAsyncResult BeginGetNextAd(GetNextAdRequest request, System.AsyncCallback callback, object asyncState);
        
        GetNextAdResponse EndGetNextAd(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/RegisterAdClick", ReplyAction="*")]
        System.IAsyncResult BeginRegisterAdClick(RegisterAdClickRequest request, System.AsyncCallback callback, object asyncState);
        
        RegisterAdClickResponse EndRegisterAdClick(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/Register", ReplyAction="*")]
        System.IAsyncResult BeginRegister(RegisterRequest request, System.AsyncCallback callback, object asyncState);
        
        RegisterResponse EndRegister(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/Login", ReplyAction="*")]
        System.IAsyncResult BeginLogin(LoginRequest request, System.AsyncCallback callback, object asyncState);
        
        LoginResponse EndLogin(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/BeginSend", ReplyAction="*")]
        System.IAsyncResult BeginBeginSend(BeginSendRequest request, System.AsyncCallback callback, object asyncState);
        
        BeginSendResponse EndBeginSend(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UploadEmailData", ReplyAction="*")]
        System.IAsyncResult BeginUploadEmailData(UploadEmailDataRequest request, System.AsyncCallback callback, object asyncState);
        
        UploadEmailDataResponse EndUploadEmailData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ConvertFileToWMA", ReplyAction="*")]
        System.IAsyncResult BeginConvertFileToWMA(ConvertFileToWMARequest request, System.AsyncCallback callback, object asyncState);
        
        ConvertFileToWMAResponse EndConvertFileToWMA(System.IAsyncResult result);
    }
}
