namespace pellaVo.WebServer.Client.wsLicenseActivator {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class wsLicenseActivatorSoapClient : System.ServiceModel.ClientBase<wsLicenseActivatorSoap>, wsLicenseActivatorSoap {
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate onBeginHelloWorldDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate onEndHelloWorldDelegate;
        
        private System.Threading.SendOrPostCallback onHelloWorldCompletedDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate onBeginGetLicenseKindDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate onEndGetLicenseKindDelegate;
        
        private System.Threading.SendOrPostCallback onGetLicenseKindCompletedDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate onBeginPrefetchLicenseDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate onEndPrefetchLicenseDelegate;
        
        private System.Threading.SendOrPostCallback onPrefetchLicenseCompletedDelegate;

        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate onBeginPrefetchLicenseActDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate onEndPrefetchLicenseActDelegate;
        
        private System.Threading.SendOrPostCallback onPrefetchLicenseActCompletedDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate onBeginFetchLicenseDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate onEndFetchLicenseDelegate;
        
        private System.Threading.SendOrPostCallback onFetchLicenseCompletedDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate onBeginFetchOldLicenseDelegate;
        
        private System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate onEndFetchOldLicenseDelegate;
        
        private System.Threading.SendOrPostCallback onFetchOldLicenseCompletedDelegate;
        
        public wsLicenseActivatorSoapClient() {
        }
        
        public wsLicenseActivatorSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public wsLicenseActivatorSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public wsLicenseActivatorSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public wsLicenseActivatorSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<HelloWorldCompletedEventArgs> HelloWorldCompleted;
        
        public event System.EventHandler<GetLicenseKindCompletedEventArgs> GetLicenseKindCompleted;
        
        public event System.EventHandler<PrefetchLicenseCompletedEventArgs> PrefetchLicenseCompleted;
        
        public event System.EventHandler<PrefetchLicenseActCompletedEventArgs> PrefetchLicenseActCompleted;
        
        public event System.EventHandler<FetchLicenseCompletedEventArgs> FetchLicenseCompleted;
        
        public event System.EventHandler<FetchOldLicenseCompletedEventArgs> FetchOldLicenseCompleted;
        
        public HelloWorldResponse HelloWorld(HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginHelloWorld(HelloWorldRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginHelloWorld(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public HelloWorldResponse EndHelloWorld(System.IAsyncResult result) {
            return base.Channel.EndHelloWorld(result);
        }
        
        private System.IAsyncResult OnBeginHelloWorld(object[] inValues, System.AsyncCallback callback, object asyncState) {
            HelloWorldRequest request = ((HelloWorldRequest)(inValues[0]));
            return this.BeginHelloWorld(request, callback, asyncState);
        }
        
        private object[] OnEndHelloWorld(System.IAsyncResult result) {
            HelloWorldResponse retVal = this.EndHelloWorld(result);
            return new object[] {
                    retVal};
        }
        
        private void OnHelloWorldCompleted(object state) {
            if ((this.HelloWorldCompleted != null)) {
                System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.HelloWorldCompleted(this, new HelloWorldCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void HelloWorldAsync(HelloWorldRequest request) {
            this.HelloWorldAsync(request, null);
        }
        
        public void HelloWorldAsync(HelloWorldRequest request, object userState) {
            if ((this.onBeginHelloWorldDelegate == null)) {
                this.onBeginHelloWorldDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate(this.OnBeginHelloWorld);
            }
            if ((this.onEndHelloWorldDelegate == null)) {
                this.onEndHelloWorldDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate(this.OnEndHelloWorld);
            }
            if ((this.onHelloWorldCompletedDelegate == null)) {
                this.onHelloWorldCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnHelloWorldCompleted);
            }
            base.InvokeAsync(this.onBeginHelloWorldDelegate, new object[] {
                        request}, this.onEndHelloWorldDelegate, this.onHelloWorldCompletedDelegate, userState);
        }
        
        public GetLicenseKindResponse GetLicenseKind(GetLicenseKindRequest request) {
            return base.Channel.GetLicenseKind(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetLicenseKind(GetLicenseKindRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLicenseKind(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GetLicenseKindResponse EndGetLicenseKind(System.IAsyncResult result) {
            return base.Channel.EndGetLicenseKind(result);
        }
        
        private System.IAsyncResult OnBeginGetLicenseKind(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetLicenseKindRequest request = ((GetLicenseKindRequest)(inValues[0]));
            return this.BeginGetLicenseKind(request, callback, asyncState);
        }
        
        private object[] OnEndGetLicenseKind(System.IAsyncResult result) {
            GetLicenseKindResponse retVal = this.EndGetLicenseKind(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetLicenseKindCompleted(object state) {
            if ((this.GetLicenseKindCompleted != null)) {
                System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetLicenseKindCompleted(this, new GetLicenseKindCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetLicenseKindAsync(GetLicenseKindRequest request) {
            this.GetLicenseKindAsync(request, null);
        }
        
        public void GetLicenseKindAsync(GetLicenseKindRequest request, object userState) {
            if ((this.onBeginGetLicenseKindDelegate == null)) {
                this.onBeginGetLicenseKindDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate(this.OnBeginGetLicenseKind);
            }
            if ((this.onEndGetLicenseKindDelegate == null)) {
                this.onEndGetLicenseKindDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate(this.OnEndGetLicenseKind);
            }
            if ((this.onGetLicenseKindCompletedDelegate == null)) {
                this.onGetLicenseKindCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLicenseKindCompleted);
            }
            base.InvokeAsync(this.onBeginGetLicenseKindDelegate, new object[] {
                        request}, this.onEndGetLicenseKindDelegate, this.onGetLicenseKindCompletedDelegate, userState);
        }
        
        public PrefetchLicenseResponse PrefetchLicense(PrefetchLicenseRequest request) {
            return base.Channel.PrefetchLicense(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPrefetchLicense(PrefetchLicenseRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPrefetchLicense(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public PrefetchLicenseResponse EndPrefetchLicense(System.IAsyncResult result) {
            return base.Channel.EndPrefetchLicense(result);
        }
        
        private System.IAsyncResult OnBeginPrefetchLicense(object[] inValues, System.AsyncCallback callback, object asyncState) {
            PrefetchLicenseRequest request = ((PrefetchLicenseRequest)(inValues[0]));
            return this.BeginPrefetchLicense(request, callback, asyncState);
        }
        
        private object[] OnEndPrefetchLicense(System.IAsyncResult result) {
            PrefetchLicenseResponse retVal = this.EndPrefetchLicense(result);
            return new object[] {
                    retVal};
        }
        
        private void OnPrefetchLicenseCompleted(object state) {
            if ((this.PrefetchLicenseCompleted != null)) {
                System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.PrefetchLicenseCompleted(this, new PrefetchLicenseCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PrefetchLicenseAsync(PrefetchLicenseRequest request) {
            this.PrefetchLicenseAsync(request, null);
        }
        
        public void PrefetchLicenseAsync(PrefetchLicenseRequest request, object userState) {
            if ((this.onBeginPrefetchLicenseDelegate == null)) {
                this.onBeginPrefetchLicenseDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate(this.OnBeginPrefetchLicense);
            }
            if ((this.onEndPrefetchLicenseDelegate == null)) {
                this.onEndPrefetchLicenseDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate(this.OnEndPrefetchLicense);
            }
            if ((this.onPrefetchLicenseCompletedDelegate == null)) {
                this.onPrefetchLicenseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPrefetchLicenseCompleted);
            }
            base.InvokeAsync(this.onBeginPrefetchLicenseDelegate, new object[] {
                        request}, this.onEndPrefetchLicenseDelegate, this.onPrefetchLicenseCompletedDelegate, userState);
        }
        
        public PrefetchLicenseActResponse PrefetchLicenseAct(PrefetchLicenseActRequest request) {
            return base.Channel.PrefetchLicenseAct(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPrefetchLicenseAct(PrefetchLicenseActRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPrefetchLicenseAct(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public PrefetchLicenseActResponse EndPrefetchLicenseAct(System.IAsyncResult result) {
            return base.Channel.EndPrefetchLicenseAct(result);
        }
        
        private System.IAsyncResult OnBeginPrefetchLicenseAct(object[] inValues, System.AsyncCallback callback, object asyncState) {
            PrefetchLicenseActRequest request = ((PrefetchLicenseActRequest)(inValues[0]));
            return this.BeginPrefetchLicenseAct(request, callback, asyncState);
        }
        
        private object[] OnEndPrefetchLicenseAct(System.IAsyncResult result) {
            PrefetchLicenseActResponse retVal = this.EndPrefetchLicenseAct(result);
            return new object[] {
                    retVal};
        }
        
        private void OnPrefetchLicenseActCompleted(object state) {
            if ((this.PrefetchLicenseActCompleted != null)) {
                System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.PrefetchLicenseActCompleted(this, new PrefetchLicenseActCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PrefetchLicenseActAsync(PrefetchLicenseActRequest request) {
            this.PrefetchLicenseActAsync(request, null);
        }
        
        public void PrefetchLicenseActAsync(PrefetchLicenseActRequest request, object userState) {
            if ((this.onBeginPrefetchLicenseActDelegate == null)) {
                this.onBeginPrefetchLicenseActDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate(this.OnBeginPrefetchLicenseAct);
            }
            if ((this.onEndPrefetchLicenseActDelegate == null)) {
                this.onEndPrefetchLicenseActDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate(this.OnEndPrefetchLicenseAct);
            }
            if ((this.onPrefetchLicenseActCompletedDelegate == null)) {
                this.onPrefetchLicenseActCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPrefetchLicenseActCompleted);
            }
            base.InvokeAsync(this.onBeginPrefetchLicenseActDelegate, new object[] {
                        request}, this.onEndPrefetchLicenseActDelegate, this.onPrefetchLicenseActCompletedDelegate, userState);
        }
        
        public FetchLicenseResponse FetchLicense(FetchLicenseRequest request) {
            return base.Channel.FetchLicense(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginFetchLicense(FetchLicenseRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFetchLicense(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public FetchLicenseResponse EndFetchLicense(System.IAsyncResult result) {
            return base.Channel.EndFetchLicense(result);
        }
        
        private System.IAsyncResult OnBeginFetchLicense(object[] inValues, System.AsyncCallback callback, object asyncState) {
            FetchLicenseRequest request = ((FetchLicenseRequest)(inValues[0]));
            return this.BeginFetchLicense(request, callback, asyncState);
        }
        
        private object[] OnEndFetchLicense(System.IAsyncResult result) {
            FetchLicenseResponse retVal = this.EndFetchLicense(result);
            return new object[] {
                    retVal};
        }
        
        private void OnFetchLicenseCompleted(object state) {
            if ((this.FetchLicenseCompleted != null)) {
                System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.FetchLicenseCompleted(this, new FetchLicenseCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void FetchLicenseAsync(FetchLicenseRequest request) {
            this.FetchLicenseAsync(request, null);
        }
        
        public void FetchLicenseAsync(FetchLicenseRequest request, object userState) {
            if ((this.onBeginFetchLicenseDelegate == null)) {
                this.onBeginFetchLicenseDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate(this.OnBeginFetchLicense);
            }
            if ((this.onEndFetchLicenseDelegate == null)) {
                this.onEndFetchLicenseDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate(this.OnEndFetchLicense);
            }
            if ((this.onFetchLicenseCompletedDelegate == null)) {
                this.onFetchLicenseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnFetchLicenseCompleted);
            }
            base.InvokeAsync(this.onBeginFetchLicenseDelegate, new object[] {
                        request}, this.onEndFetchLicenseDelegate, this.onFetchLicenseCompletedDelegate, userState);
        }
        
        public FetchOldLicenseResponse FetchOldLicense(FetchOldLicenseRequest request) {
            return base.Channel.FetchOldLicense(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginFetchOldLicense(FetchOldLicenseRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFetchOldLicense(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public FetchOldLicenseResponse EndFetchOldLicense(System.IAsyncResult result) {
            return base.Channel.EndFetchOldLicense(result);
        }
        
        private System.IAsyncResult OnBeginFetchOldLicense(object[] inValues, System.AsyncCallback callback, object asyncState) {
            FetchOldLicenseRequest request = ((FetchOldLicenseRequest)(inValues[0]));
            return this.BeginFetchOldLicense(request, callback, asyncState);
        }
        
        private object[] OnEndFetchOldLicense(System.IAsyncResult result) {
            FetchOldLicenseResponse retVal = this.EndFetchOldLicense(result);
            return new object[] {
                    retVal};
        }
        
        private void OnFetchOldLicenseCompleted(object state) {
            if ((this.FetchOldLicenseCompleted != null)) {
                System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.FetchOldLicenseCompleted(this, new FetchOldLicenseCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void FetchOldLicenseAsync(FetchOldLicenseRequest request) {
            this.FetchOldLicenseAsync(request, null);
        }
        
        public void FetchOldLicenseAsync(FetchOldLicenseRequest request, object userState) {
            if ((this.onBeginFetchOldLicenseDelegate == null)) {
                this.onBeginFetchOldLicenseDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.BeginOperationDelegate(this.OnBeginFetchOldLicense);
            }
            if ((this.onEndFetchOldLicenseDelegate == null)) {
                this.onEndFetchOldLicenseDelegate = new System.ServiceModel.ClientBase<wsLicenseActivatorSoap>.EndOperationDelegate(this.OnEndFetchOldLicense);
            }
            if ((this.onFetchOldLicenseCompletedDelegate == null)) {
                this.onFetchOldLicenseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnFetchOldLicenseCompleted);
            }
            base.InvokeAsync(this.onBeginFetchOldLicenseDelegate, new object[] {
                        request}, this.onEndFetchOldLicenseDelegate, this.onFetchOldLicenseCompletedDelegate, userState);
        }
        
    }
}
