namespace pellaVo.WebServer.Client.wsDatosEmpresa {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class wsDatosEmpresaSoapClient : System.ServiceModel.ClientBase<wsDatosEmpresaSoap>, wsDatosEmpresaSoap {
        
        public wsDatosEmpresaSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public HelloWorldResponse HelloWorld(HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
    }
}
