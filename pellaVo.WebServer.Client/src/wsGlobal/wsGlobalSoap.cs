namespace pellaVo.WebServer.Client.wsGlobal {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="wsGlobal.wsGlobalSoap")]
    public interface wsGlobalSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetWebServerVersion", ReplyAction="*")]
        GetWebServerVersionResponse GetWebServerVersion(GetWebServerVersionRequest request);
    }
}
