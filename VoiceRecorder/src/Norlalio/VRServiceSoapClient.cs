// The generated Silverlight client of the vendor's web service (VRServiceSoap), as a service reference makes it:
// message contracts, the client and the event-based async pattern; only the operations the app calls.
namespace VoiceRecorder.Norlalio {
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml.Linq;
    
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNextAd", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetNextAdRequest {
        
        /// <summary>
        /// The request has no body members, so with IsWrapped set it travels as an empty GetNextAd
        /// wrapper element. OnBeginGetNextAd builds it with this constructor and needs nothing from
        /// its inValues.
        /// </summary>
        public GetNextAdRequest() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNextAdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetNextAdResponse {
        
        /// <summary>
        /// Order sets the sequence inside the GetNextAdResponse wrapper, so the result element
        /// comes first on the wire, before data, type and ad_id. OnEndGetNextAd still puts it last
        /// in its results array, and GetNextAdCompletedEventArgs reads it from index 3. The wire
        /// order and the array order are therefore kept separately, and changing one does not
        /// change the other.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string GetNextAdResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string data;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string type;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string ad_id;
        
        public GetNextAdResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterAdClick", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RegisterAdClickRequest {
        
        /// <summary>
        /// This is the only body member. OnBeginRegisterAdClick fills it from inValues[0], which
        /// holds the ad_id argument of RegisterAdClickAsync.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string ad_id;
        
        public RegisterAdClickRequest() {
        }
        
        /// <summary>
        /// The value is stored without any check, so a null ad_id is carried into the request
        /// unchanged.
        /// </summary>
        public RegisterAdClickRequest(string ad_id) {
            this.ad_id = ad_id;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterAdClickResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RegisterAdClickResponse {
        
        /// <summary>
        /// The response has no members. OnEndRegisterAdClick only needs EndRegisterAdClick to
        /// finish without throwing, and it returns no results.
        /// </summary>
        public RegisterAdClickResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="Register", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RegisterRequest {
        
        /// <summary>
        /// email and password go as string elements at Order 0 and 1, and device_id follows at
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        /// <summary>
        /// As a byte[] member, device_id is written as base64 text. A 20-byte id, for example,
        /// becomes 28 characters in the message.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] device_id;
        
        public RegisterRequest() {
        }
        
        /// <summary>
        /// The parameter order matches indexes 0 to 2 of the inValues array that RegisterAsync
        /// builds and OnBeginRegister unpacks. If either side is reordered, the password would end
        /// up in the email element, because both are strings and the casts still succeed.
        /// </summary>
        public RegisterRequest(string email, string password, byte[] device_id) {
            this.email = email;
            this.password = password;
            this.device_id = device_id;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RegisterResponse {
        
        /// <summary>
        /// This is all the reply carries. OnEndRegister boxes it into results[0], and
        /// RegisterCompletedEventArgs.Result unboxes it from there.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool RegisterResult;
        
        public RegisterResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="Login", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class LoginRequest {
        
        /// <summary>
        /// LoginRequest has the same three members in the same order as RegisterRequest. It is a
        /// separate type, though, and is wrapped in a Login element instead of Register.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] device_id;
        
        public LoginRequest() {
        }
        
        /// <summary>
        /// As with RegisterRequest, this parameter order must match the array that LoginAsync
        /// builds and OnBeginLogin unpacks at indexes 0, 1 and 2.
        /// </summary>
        public LoginRequest(string email, string password, byte[] device_id) {
            this.email = email;
            this.password = password;
            this.device_id = device_id;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoginResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class LoginResponse {
        
        /// <summary>
        /// OnEndLogin puts this single bool into results[0], which is where
        /// LoginCompletedEventArgs.Result reads it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LoginResult;
        
        public LoginResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginSend", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class BeginSendRequest {
        
        /// <summary>
        /// There are nine body members, at Order 0 to 8. Each position lines up with the same index
        /// in the inValues array that BeginSendAsync builds and OnBeginBeginSend unpacks, so adding
        /// or moving a member means changing the contract, the array and the unpacking together.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string to;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string cc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string subject;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string body;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public byte[] device_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string format;
        
        public BeginSendRequest() {
        }
        
        /// <summary>
        /// The parameters follow the Order values one to one, from id at 0 to format at 8.
        /// </summary>
        public BeginSendRequest(string id, string to, string cc, string subject, string body, byte[] device_id, string name, string email, string format) {
            this.id = id;
            this.to = to;
            this.cc = cc;
            this.subject = subject;
            this.body = body;
            this.device_id = device_id;
            this.name = name;
            this.email = email;
            this.format = format;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginSendResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class BeginSendResponse {
        
        /// <summary>
        /// The response is empty, so a completed BeginSend tells the caller only that no fault or
        /// transport error came back.
        /// </summary>
        public BeginSendResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadEmailData", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UploadEmailDataRequest {
        
        /// <summary>
        /// Here device_id comes first, unlike Register and Login where email leads.
        /// UploadEmailDataAsync takes its parameters in this same order.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public byte[] device_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string id;
        
        /// <summary>
        /// The whole payload goes in one message as base64, which adds about a third to its size.
        /// For example, 3,000,000 bytes become 4,000,000 characters before the envelope is added.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public byte[] data;
        
        public UploadEmailDataRequest() {
        }
        
        /// <summary>
        /// The arrays are stored as given; this constructor makes no copy of device_id or data.
        /// </summary>
        public UploadEmailDataRequest(byte[] device_id, string email, string id, byte[] data) {
            this.device_id = device_id;
            this.email = email;
            this.id = id;
            this.data = data;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadEmailDataResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UploadEmailDataResponse {
        
        public UploadEmailDataResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConvertFileToWMA", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ConvertFileToWMARequest {
        
        /// <summary>
        /// id and email are the only inputs, and the matching response has no members.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string email;
        
        public ConvertFileToWMARequest() {
        }
        
        public ConvertFileToWMARequest(string id, string email) {
            this.id = id;
            this.email = email;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConvertFileToWMAResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ConvertFileToWMAResponse {
        
        public ConvertFileToWMAResponse() {
        }
    }
    
    public partial class GetNextAdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Holds the array produced by OnEndGetNextAd: data, type, ad_id, then the result. When the
        /// call failed no such array was produced. The getters never reach it in that case, because
        /// RaiseExceptionIfNecessary throws first.
        /// </summary>
        private object[] results;
        
        /// <summary>
        /// Error, Cancelled and UserState go to the AsyncCompletedEventArgs base; only the results
        /// array is kept here.
        /// </summary>
        public GetNextAdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string data {
            get {
                // RaiseExceptionIfNecessary throws a TargetInvocationException wrapping Error when
                // Error is set, and an InvalidOperationException when Cancelled is true. A handler
                // that reads data without checking Error therefore gets an exception here, not a
                // null or an index error.
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        public string type {
            get {
                base.RaiseExceptionIfNecessary();
                // type sits at index 1, matching the second slot OnEndGetNextAd fills.
                return ((string)(this.results[1]));
            }
        }
        
        public string ad_id {
            get {
                base.RaiseExceptionIfNecessary();
                // ad_id sits at index 2, matching the third slot OnEndGetNextAd fills.
                return ((string)(this.results[2]));
            }
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                // Result reads index 3, the GetNextAdResult value that OnEndGetNextAd places after
                // the three other values.
                return ((string)(this.results[3]));
            }
        }
    }
    
    public partial class RegisterCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the one-element array from OnEndRegister; Error, Cancelled and UserState go to the
        /// base class.
        /// </summary>
        public RegisterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                // The cast unboxes a bool, so results[0] must stay the boxed RegisterResult. A
                // different type at that index would throw InvalidCastException when Result is
                // read.
                return ((bool)(this.results[0]));
            }
        }
    }
    
    public partial class LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Same shape as RegisterCompletedEventArgs; the array comes from OnEndLogin.
        /// </summary>
        public LoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                // This unboxes LoginResult from results[0]; an error or cancellation throws before
                // the index is read.
                return ((bool)(this.results[0]));
            }
        }
    }
    
    public partial class VRServiceSoapClient : System.ServiceModel.ClientBase<VoiceRecorder.Norlalio.VRServiceSoap>, VoiceRecorder.Norlalio.VRServiceSoap {
        
        /// <summary>
        /// Each operation keeps three delegates: begin, end and completion. Its Async method
        /// creates them on first use, and every later call on this client reuses the same
        /// instances.
        /// </summary>
        private BeginOperationDelegate onBeginGetNextAdDelegate;
        
        private EndOperationDelegate onEndGetNextAdDelegate;
        
        /// <summary>
        /// InvokeAsync posts this callback through the synchronization context captured when the
        /// call started. The Completed event therefore runs on the context of the thread that
        /// called GetNextAdAsync.
        /// </summary>
        private System.Threading.SendOrPostCallback onGetNextAdCompletedDelegate;
        
        private BeginOperationDelegate onBeginRegisterAdClickDelegate;
        
        private EndOperationDelegate onEndRegisterAdClickDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterAdClickCompletedDelegate;
        
        private BeginOperationDelegate onBeginRegisterDelegate;
        
        private EndOperationDelegate onEndRegisterDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterCompletedDelegate;
        
        private BeginOperationDelegate onBeginLoginDelegate;
        
        private EndOperationDelegate onEndLoginDelegate;
        
        private System.Threading.SendOrPostCallback onLoginCompletedDelegate;
        
        private BeginOperationDelegate onBeginBeginSendDelegate;
        
        private EndOperationDelegate onEndBeginSendDelegate;
        
        private System.Threading.SendOrPostCallback onBeginSendCompletedDelegate;
        
        private BeginOperationDelegate onBeginUploadEmailDataDelegate;
        
        private EndOperationDelegate onEndUploadEmailDataDelegate;
        
        private System.Threading.SendOrPostCallback onUploadEmailDataCompletedDelegate;
        
        private BeginOperationDelegate onBeginConvertFileToWMADelegate;
        
        private EndOperationDelegate onEndConvertFileToWMADelegate;
        
        private System.Threading.SendOrPostCallback onConvertFileToWMACompletedDelegate;
        
        // The phone takes binding and address from ServiceReferences.ClientConfig, shipped in the app; so does this.
        public VRServiceSoapClient() : 
                base(ClientConfig.Binding("Norlalio.VRServiceSoap"), ClientConfig.Address("Norlalio.VRServiceSoap")) {
        }
        
        /// <summary>
        /// This constructor never touches ClientConfig, so the embedded file is not read and a
        /// missing or malformed one causes no error.
        /// </summary>
        public VRServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Raised only from OnGetNextAdCompleted. If no handler is attached when the reply arrives,
        /// the reply and any error are dropped without notice.
        /// </summary>
        public event System.EventHandler<GetNextAdCompletedEventArgs> GetNextAdCompleted;
        
        /// <summary>
        /// RegisterAdClick, BeginSend, UploadEmailData and ConvertFileToWMA return no values. Their
        /// events therefore use plain AsyncCompletedEventArgs, and a handler can inspect only
        /// Error, Cancelled and UserState.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RegisterAdClickCompleted;
        
        public event System.EventHandler<RegisterCompletedEventArgs> RegisterCompleted;
        
        public event System.EventHandler<LoginCompletedEventArgs> LoginCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> BeginSendCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UploadEmailDataCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ConvertFileToWMACompleted;
        
        /// <summary>
        /// The interface members are implemented explicitly, so they can be reached only through a
        /// VRServiceSoap reference. Each one forwards straight to base.Channel, the proxy
        /// ClientBase creates for the contract, which performs the SOAP call.
        /// </summary>
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginGetNextAd(GetNextAdRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNextAd(request, callback, asyncState);
        }
        
        GetNextAdResponse VoiceRecorder.Norlalio.VRServiceSoap.EndGetNextAd(System.IAsyncResult result) {
            return base.Channel.EndGetNextAd(result);
        }
        
        /// <summary>
        /// inValues is not used, because GetNextAdAsync passes null and the request has no members
        /// to fill.
        /// </summary>
        private System.IAsyncResult OnBeginGetNextAd(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetNextAdRequest inValue = new GetNextAdRequest();
            // The cast to VRServiceSoap is needed to reach the explicit BeginGetNextAd
            // implementation above.
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginGetNextAd(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Runs when the channel signals completion. If EndGetNextAd throws, for a fault or a
        /// transport failure, InvokeAsync catches the exception and delivers it as Error in place
        /// of results.
        /// </summary>
        private object[] OnEndGetNextAd(System.IAsyncResult result) {
            GetNextAdResponse retVal = ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndGetNextAd(result);
            // This order fixes the indexes GetNextAdCompletedEventArgs reads: data at 0, type at
            // 1, ad_id at 2 and the result at 3.
            return new object[] {
                    retVal.data,
                    retVal.type,
                    retVal.ad_id,
                    retVal.GetNextAdResult};
        }
        
        /// <summary>
        /// state is the InvokeAsyncCompletedEventArgs that InvokeAsync built from the results array
        /// or from the caught exception. Its parts are copied into the public event args.
        /// </summary>
        private void OnGetNextAdCompleted(object state) {
            if ((this.GetNextAdCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetNextAdCompleted(this, new GetNextAdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState.
        /// </summary>
        public void GetNextAdAsync() {
            this.GetNextAdAsync(null);
        }
        
        /// <summary>
        /// userState comes back as UserState in the event args, so one handler can tell several
        /// outstanding calls apart.
        /// </summary>
        public void GetNextAdAsync(object userState) {
            if ((this.onBeginGetNextAdDelegate == null)) {
                this.onBeginGetNextAdDelegate = new BeginOperationDelegate(this.OnBeginGetNextAd);
            }
            if ((this.onEndGetNextAdDelegate == null)) {
                this.onEndGetNextAdDelegate = new EndOperationDelegate(this.OnEndGetNextAd);
            }
            if ((this.onGetNextAdCompletedDelegate == null)) {
                this.onGetNextAdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetNextAdCompleted);
            }
            // InvokeAsync calls the begin delegate, then the end delegate when the reply arrives,
            // and the completion callback last. This method returns before the reply is seen.
            base.InvokeAsync(this.onBeginGetNextAdDelegate, null, this.onEndGetNextAdDelegate, this.onGetNextAdCompletedDelegate, userState);
        }
        
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginRegisterAdClick(RegisterAdClickRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterAdClick(request, callback, asyncState);
        }
        
        RegisterAdClickResponse VoiceRecorder.Norlalio.VRServiceSoap.EndRegisterAdClick(System.IAsyncResult result) {
            return base.Channel.EndRegisterAdClick(result);
        }
        
        private System.IAsyncResult OnBeginRegisterAdClick(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // inValues[0] is the ad_id that RegisterAdClickAsync placed in its one-element array.
            RegisterAdClickRequest inValue = new RegisterAdClickRequest(((string)(inValues[0])));
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginRegisterAdClick(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// EndRegisterAdClick is still called, so that the operation completes and any fault is
        /// raised, even though its empty response is discarded.
        /// </summary>
        private object[] OnEndRegisterAdClick(System.IAsyncResult result) {
            ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndRegisterAdClick(result);
            // Returning null causes no problem, because this operation's event args never read a
            // results array.
            return null;
        }
        
        /// <summary>
        /// Only Error, Cancelled and UserState are passed on, as there is nothing else to report.
        /// </summary>
        private void OnRegisterAdClickCompleted(object state) {
            if ((this.RegisterAdClickCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterAdClickCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RegisterAdClickAsync(string ad_id) {
            this.RegisterAdClickAsync(ad_id, null);
        }
        
        /// <summary>
        /// Works like GetNextAdAsync, but here one value has to reach the begin delegate.
        /// </summary>
        public void RegisterAdClickAsync(string ad_id, object userState) {
            if ((this.onBeginRegisterAdClickDelegate == null)) {
                this.onBeginRegisterAdClickDelegate = new BeginOperationDelegate(this.OnBeginRegisterAdClick);
            }
            if ((this.onEndRegisterAdClickDelegate == null)) {
                this.onEndRegisterAdClickDelegate = new EndOperationDelegate(this.OnEndRegisterAdClick);
            }
            if ((this.onRegisterAdClickCompletedDelegate == null)) {
                this.onRegisterAdClickCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterAdClickCompleted);
            }
            // The one-element array carries ad_id to OnBeginRegisterAdClick.
            base.InvokeAsync(this.onBeginRegisterAdClickDelegate, new object[] {
                        ad_id}, this.onEndRegisterAdClickDelegate, this.onRegisterAdClickCompletedDelegate, userState);
        }
        
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginRegister(RegisterRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegister(request, callback, asyncState);
        }
        
        RegisterResponse VoiceRecorder.Norlalio.VRServiceSoap.EndRegister(System.IAsyncResult result) {
            return base.Channel.EndRegister(result);
        }
        
        private System.IAsyncResult OnBeginRegister(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Unpacks what RegisterAsync built: email at 0, password at 1 and device_id at 2. The
            // byte[] cast at index 2 throws if anything but a byte array or null is there.
            RegisterRequest inValue = new RegisterRequest(((string)(inValues[0])), ((string)(inValues[1])), ((byte[])(inValues[2])));
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginRegister(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// The bool result is boxed into a one-element array for RegisterCompletedEventArgs.
        /// </summary>
        private object[] OnEndRegister(System.IAsyncResult result) {
            RegisterResponse retVal = ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndRegister(result);
            return new object[] {
                    retVal.RegisterResult};
        }
        
        /// <summary>
        /// The event args receive e.Results, which is null after an error, and rely on
        /// RaiseExceptionIfNecessary to stop any read of it.
        /// </summary>
        private void OnRegisterCompleted(object state) {
            if ((this.RegisterCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterCompleted(this, new RegisterCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RegisterAsync(string email, string password, byte[] device_id) {
            this.RegisterAsync(email, password, device_id, null);
        }
        
        public void RegisterAsync(string email, string password, byte[] device_id, object userState) {
            if ((this.onBeginRegisterDelegate == null)) {
                this.onBeginRegisterDelegate = new BeginOperationDelegate(this.OnBeginRegister);
            }
            if ((this.onEndRegisterDelegate == null)) {
                this.onEndRegisterDelegate = new EndOperationDelegate(this.OnEndRegister);
            }
            if ((this.onRegisterCompletedDelegate == null)) {
                this.onRegisterCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterCompleted);
            }
            // The array order must match the unpacking in OnBeginRegister.
            base.InvokeAsync(this.onBeginRegisterDelegate, new object[] {
                        email,
                        password,
                        device_id}, this.onEndRegisterDelegate, this.onRegisterCompletedDelegate, userState);
        }
        
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginLogin(LoginRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogin(request, callback, asyncState);
        }
        
        LoginResponse VoiceRecorder.Norlalio.VRServiceSoap.EndLogin(System.IAsyncResult result) {
            return base.Channel.EndLogin(result);
        }
        
        private System.IAsyncResult OnBeginLogin(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Unpacks what LoginAsync built, in the same order as Register: email, password,
            // device_id.
            LoginRequest inValue = new LoginRequest(((string)(inValues[0])), ((string)(inValues[1])), ((byte[])(inValues[2])));
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginLogin(inValue, callback, asyncState);
        }
        
        private object[] OnEndLogin(System.IAsyncResult result) {
            LoginResponse retVal = ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndLogin(result);
            // LoginResult goes to index 0, where LoginCompletedEventArgs.Result expects it.
            return new object[] {
                    retVal.LoginResult};
        }
        
        private void OnLoginCompleted(object state) {
            if ((this.LoginCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LoginCompleted(this, new LoginCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LoginAsync(string email, string password, byte[] device_id) {
            this.LoginAsync(email, password, device_id, null);
        }
        
        public void LoginAsync(string email, string password, byte[] device_id, object userState) {
            if ((this.onBeginLoginDelegate == null)) {
                this.onBeginLoginDelegate = new BeginOperationDelegate(this.OnBeginLogin);
            }
            if ((this.onEndLoginDelegate == null)) {
                this.onEndLoginDelegate = new EndOperationDelegate(this.OnEndLogin);
            }
            if ((this.onLoginCompletedDelegate == null)) {
                this.onLoginCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLoginCompleted);
            }
            // The array order must match the unpacking in OnBeginLogin.
            base.InvokeAsync(this.onBeginLoginDelegate, new object[] {
                        email,
                        password,
                        device_id}, this.onEndLoginDelegate, this.onLoginCompletedDelegate, userState);
        }
        
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginBeginSend(BeginSendRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginBeginSend(request, callback, asyncState);
        }
        
        BeginSendResponse VoiceRecorder.Norlalio.VRServiceSoap.EndBeginSend(System.IAsyncResult result) {
            return base.Channel.EndBeginSend(result);
        }
        
        private System.IAsyncResult OnBeginBeginSend(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Index i of inValues goes to the i-th constructor parameter: 0 id, 1 to, 2 cc, 3
            // subject, 4 body, 5 device_id, 6 name, 7 email, 8 format. device_id at 5 is the only
            // byte[].
            BeginSendRequest inValue = new BeginSendRequest(((string)(inValues[0])), ((string)(inValues[1])), ((string)(inValues[2])), ((string)(inValues[3])), ((string)(inValues[4])), ((byte[])(inValues[5])), ((string)(inValues[6])), ((string)(inValues[7])), ((string)(inValues[8])));
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginBeginSend(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// The empty response is discarded, but EndBeginSend still runs so that a fault is reported
        /// as Error.
        /// </summary>
        private object[] OnEndBeginSend(System.IAsyncResult result) {
            ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndBeginSend(result);
            return null;
        }
        
        private void OnBeginSendCompleted(object state) {
            if ((this.BeginSendCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.BeginSendCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void BeginSendAsync(string id, string to, string cc, string subject, string body, byte[] device_id, string name, string email, string format) {
            this.BeginSendAsync(id, to, cc, subject, body, device_id, name, email, format, null);
        }
        
        /// <summary>
        /// Every argument, including a null string, is passed through unchanged to the request.
        /// </summary>
        public void BeginSendAsync(string id, string to, string cc, string subject, string body, byte[] device_id, string name, string email, string format, object userState) {
            if ((this.onBeginBeginSendDelegate == null)) {
                this.onBeginBeginSendDelegate = new BeginOperationDelegate(this.OnBeginBeginSend);
            }
            if ((this.onEndBeginSendDelegate == null)) {
                this.onEndBeginSendDelegate = new EndOperationDelegate(this.OnEndBeginSend);
            }
            if ((this.onBeginSendCompletedDelegate == null)) {
                this.onBeginSendCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnBeginSendCompleted);
            }
            // These nine values must stay in the order OnBeginBeginSend unpacks them.
            base.InvokeAsync(this.onBeginBeginSendDelegate, new object[] {
                        id,
                        to,
                        cc,
                        subject,
                        body,
                        device_id,
                        name,
                        email,
                        format}, this.onEndBeginSendDelegate, this.onBeginSendCompletedDelegate, userState);
        }
        
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginUploadEmailData(UploadEmailDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUploadEmailData(request, callback, asyncState);
        }
        
        UploadEmailDataResponse VoiceRecorder.Norlalio.VRServiceSoap.EndUploadEmailData(System.IAsyncResult result) {
            return base.Channel.EndUploadEmailData(result);
        }
        
        private System.IAsyncResult OnBeginUploadEmailData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Indexes 0 and 3 are byte arrays and 1 and 2 are strings. Here email comes before id,
            // whereas ConvertFileToWMA takes id before email.
            UploadEmailDataRequest inValue = new UploadEmailDataRequest(((byte[])(inValues[0])), ((string)(inValues[1])), ((string)(inValues[2])), ((byte[])(inValues[3])));
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginUploadEmailData(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Nothing is returned, because UploadEmailDataCompleted carries no results.
        /// </summary>
        private object[] OnEndUploadEmailData(System.IAsyncResult result) {
            ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndUploadEmailData(result);
            return null;
        }
        
        private void OnUploadEmailDataCompleted(object state) {
            if ((this.UploadEmailDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UploadEmailDataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UploadEmailDataAsync(byte[] device_id, string email, string id, byte[] data) {
            this.UploadEmailDataAsync(device_id, email, id, data, null);
        }
        
        public void UploadEmailDataAsync(byte[] device_id, string email, string id, byte[] data, object userState) {
            if ((this.onBeginUploadEmailDataDelegate == null)) {
                this.onBeginUploadEmailDataDelegate = new BeginOperationDelegate(this.OnBeginUploadEmailData);
            }
            if ((this.onEndUploadEmailDataDelegate == null)) {
                this.onEndUploadEmailDataDelegate = new EndOperationDelegate(this.OnEndUploadEmailData);
            }
            if ((this.onUploadEmailDataCompletedDelegate == null)) {
                this.onUploadEmailDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUploadEmailDataCompleted);
            }
            // The order here is device_id, email, id, data, as OnBeginUploadEmailData expects.
            base.InvokeAsync(this.onBeginUploadEmailDataDelegate, new object[] {
                        device_id,
                        email,
                        id,
                        data}, this.onEndUploadEmailDataDelegate, this.onUploadEmailDataCompletedDelegate, userState);
        }
        
        System.IAsyncResult VoiceRecorder.Norlalio.VRServiceSoap.BeginConvertFileToWMA(ConvertFileToWMARequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginConvertFileToWMA(request, callback, asyncState);
        }
        
        ConvertFileToWMAResponse VoiceRecorder.Norlalio.VRServiceSoap.EndConvertFileToWMA(System.IAsyncResult result) {
            return base.Channel.EndConvertFileToWMA(result);
        }
        
        private System.IAsyncResult OnBeginConvertFileToWMA(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Unpacks id from 0 and email from 1, the order ConvertFileToWMAAsync uses.
            ConvertFileToWMARequest inValue = new ConvertFileToWMARequest(((string)(inValues[0])), ((string)(inValues[1])));
            return ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).BeginConvertFileToWMA(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// EndConvertFileToWMA runs only to complete the call and raise any fault.
        /// </summary>
        private object[] OnEndConvertFileToWMA(System.IAsyncResult result) {
            ((VoiceRecorder.Norlalio.VRServiceSoap)(this)).EndConvertFileToWMA(result);
            return null;
        }
        
        private void OnConvertFileToWMACompleted(object state) {
            if ((this.ConvertFileToWMACompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ConvertFileToWMACompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ConvertFileToWMAAsync(string id, string email) {
            this.ConvertFileToWMAAsync(id, email, null);
        }
        
        public void ConvertFileToWMAAsync(string id, string email, object userState) {
            if ((this.onBeginConvertFileToWMADelegate == null)) {
                this.onBeginConvertFileToWMADelegate = new BeginOperationDelegate(this.OnBeginConvertFileToWMA);
            }
            if ((this.onEndConvertFileToWMADelegate == null)) {
                this.onEndConvertFileToWMADelegate = new EndOperationDelegate(this.OnEndConvertFileToWMA);
            }
            if ((this.onConvertFileToWMACompletedDelegate == null)) {
                this.onConvertFileToWMACompletedDelegate = new System.Threading.SendOrPostCallback(this.OnConvertFileToWMACompleted);
            }
            // The array order must match the unpacking in OnBeginConvertFileToWMA.
            base.InvokeAsync(this.onBeginConvertFileToWMADelegate, new object[] {
                        id,
                        email}, this.onEndConvertFileToWMADelegate, this.onConvertFileToWMACompletedDelegate, userState);
        }
        
        // Reads the <client> endpoint of a contract and its basicHttpBinding settings from the ClientConfig embedded in the app.
        static class ClientConfig {
            
            /// <summary>
            /// Loaded once, by the type initializer, the first time ClientConfig is used, which is
            /// when the default client constructor runs. If loading fails, the initializer throws,
            /// and every later use of ClientConfig throws TypeInitializationException. If
            /// system.serviceModel is missing, Model is null and each lookup fails with
            /// NullReferenceException.
            /// </summary>
            static readonly XElement Model = XDocument.Load(typeof(ClientConfig).Assembly.GetManifestResourceStream("ServiceReferences.ClientConfig")).Root.Element("system.serviceModel");
            
            static XElement Endpoint(string contract) {
                // Picks the first endpoint whose contract attribute matches the given text
                // exactly. First throws InvalidOperationException when none matches, and a second
                // endpoint with the same contract is never used. An endpoint without a contract
                // attribute casts to null and never matches.
                return Model.Element("client").Elements("endpoint").First(e => (string)e.Attribute("contract") == contract);
            }
            
            /// <summary>
            /// Address and Binding each run the Endpoint lookup, so the default constructor scans
            /// the endpoint list twice.
            /// </summary>
            public static EndpointAddress Address(string contract) {
                return new EndpointAddress((string)Endpoint(contract).Attribute("address"));
            }
            
            public static Binding Binding(string contract) {
                // Builds a new BasicHttpBinding named after the endpoint's bindingConfiguration.
                // Only the attributes listed in the switch are copied onto it; other attributes
                // and any child elements are ignored and keep the BasicHttpBinding defaults.
                string name = (string)Endpoint(contract).Attribute("bindingConfiguration");
                var binding = new BasicHttpBinding { Name = name };
                // Only bindings/basicHttpBinding is searched, and the endpoint's binding attribute
                // is never read, so every endpoint gets a BasicHttpBinding. First throws when no
                // binding element has the matching name.
                var config = Model.Element("bindings").Element("basicHttpBinding").Elements("binding").First(e => (string)e.Attribute("name") == name);
                foreach (var a in config.Attributes()) {
                    switch (a.Name.LocalName) {
                        // int.Parse turns "2147483647" into int.MaxValue; any larger number throws
                        // OverflowException. maxReceivedMessageSize below is parsed as a long and
                        // accepts larger values.
                        case "maxBufferSize": binding.MaxBufferSize = int.Parse(a.Value); break;
                        case "maxReceivedMessageSize": binding.MaxReceivedMessageSize = long.Parse(a.Value); break;
                        // TimeSpan.Parse reads the hh:mm:ss form, so "00:01:00" sets one minute. A
                        // value it cannot parse throws FormatException out of the client
                        // constructor.
                        case "openTimeout": binding.OpenTimeout = TimeSpan.Parse(a.Value); break;
                        case "sendTimeout": binding.SendTimeout = TimeSpan.Parse(a.Value); break;
                        case "receiveTimeout": binding.ReceiveTimeout = TimeSpan.Parse(a.Value); break;
                        case "closeTimeout": binding.CloseTimeout = TimeSpan.Parse(a.Value); break;
                    }
                }
                // The settings are read fresh on each call, so each default-constructed client
                // gets its own binding instance.
                return binding;
            }
        }
    }
}
