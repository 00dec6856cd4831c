namespace pellaVo.WebServer.Client.wsGlobal {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class wsGlobalSoapClient : System.ServiceModel.ClientBase<wsGlobalSoap>, wsGlobalSoap {
        
        public wsGlobalSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public HelloWorldResponse HelloWorld(HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public GetWebServerVersionResponse GetWebServerVersion(GetWebServerVersionRequest request) {
            return base.Channel.GetWebServerVersion(request);
        }
    }
}
