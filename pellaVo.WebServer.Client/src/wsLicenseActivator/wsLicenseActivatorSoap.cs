namespace pellaVo.WebServer.Client.wsLicenseActivator {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="wsLicenseActivator.wsLicenseActivatorSoap")]
    public interface wsLicenseActivatorSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        System.IAsyncResult BeginHelloWorld(HelloWorldRequest request, System.AsyncCallback callback, object asyncState);
        HelloWorldResponse EndHelloWorld(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicenseKind", ReplyAction="*")]
        GetLicenseKindResponse GetLicenseKind(GetLicenseKindRequest request);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetLicenseKind", ReplyAction="*")]
        System.IAsyncResult BeginGetLicenseKind(GetLicenseKindRequest request, System.AsyncCallback callback, object asyncState);
        GetLicenseKindResponse EndGetLicenseKind(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PrefetchLicense", ReplyAction="*")]
        PrefetchLicenseResponse PrefetchLicense(PrefetchLicenseRequest request);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PrefetchLicense", ReplyAction="*")]
        System.IAsyncResult BeginPrefetchLicense(PrefetchLicenseRequest request, System.AsyncCallback callback, object asyncState);
        PrefetchLicenseResponse EndPrefetchLicense(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PrefetchLicenseAct", ReplyAction="*")]
        PrefetchLicenseActResponse PrefetchLicenseAct(PrefetchLicenseActRequest request);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PrefetchLicenseAct", ReplyAction="*")]
        System.IAsyncResult BeginPrefetchLicenseAct(PrefetchLicenseActRequest request, System.AsyncCallback callback, object asyncState);
        PrefetchLicenseActResponse EndPrefetchLicenseAct(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FetchLicense", ReplyAction="*")]
        FetchLicenseResponse FetchLicense(FetchLicenseRequest request);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/FetchLicense", ReplyAction="*")]
        System.IAsyncResult BeginFetchLicense(FetchLicenseRequest request, System.AsyncCallback callback, object asyncState);
        FetchLicenseResponse EndFetchLicense(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FetchOldLicense", ReplyAction="*")]
        FetchOldLicenseResponse FetchOldLicense(FetchOldLicenseRequest request);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/FetchOldLicense", ReplyAction="*")]
        System.IAsyncResult BeginFetchOldLicense(FetchOldLicenseRequest request, System.AsyncCallback callback, object asyncState);
        FetchOldLicenseResponse EndFetchOldLicense(System.IAsyncResult result);
    }
}
