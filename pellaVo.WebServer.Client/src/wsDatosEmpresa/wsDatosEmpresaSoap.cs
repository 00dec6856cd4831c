namespace pellaVo.WebServer.Client.wsDatosEmpresa {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="wsDatosEmpresa.wsDatosEmpresaSoap")]
    public interface wsDatosEmpresaSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);
    }
}
