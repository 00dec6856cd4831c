/*
 * Keeps the web service base address and three SOAP clients that share one binding. Set Server
 * before calling Initialize, because Initialize reads Server once to build each client's endpoint.
 * The clients keep those addresses even if Server changes later.
 */
using System.ServiceModel;

namespace pellaVo.WebServer.Client
{
    public static class gsCommon
    {
        public static WebServer.Client.wsDatosEmpresa.wsDatosEmpresaSoapClient wsDESC;
        public static WebServer.Client.wsGlobal.wsGlobalSoapClient wsGLOBALEC;
        public static WebServer.Client.wsLicenseActivator.wsLicenseActivatorSoapClient wsLICENSEACTIVATOR;

        static string server;
        public static void Initialize()
        {
            System.ServiceModel.BasicHttpBinding theBinding;

            
            theBinding = new System.ServiceModel.BasicHttpBinding();
            theBinding.Name = "WebServiceBinding";

            // Each endpoint is Server with the service file name appended directly, so Server must
            // end with a slash.
            wsDESC = new wsDatosEmpresa.wsDatosEmpresaSoapClient(theBinding,new EndpointAddress(Server + "wsDatosEmpresa.asmx"));
            wsGLOBALEC = new wsGlobal.wsGlobalSoapClient(theBinding, new EndpointAddress(Server + "wsGlobal.asmx"));
            wsLICENSEACTIVATOR = new wsLicenseActivator.wsLicenseActivatorSoapClient(theBinding, new EndpointAddress(Server + "wsLicenseActivator.asmx"));
        
        }

        public static string Server
        {
            get { return server; }   // get method
            set { SetServer(value); }
        }

        private static void SetServer(string theServer)
        {
            server = theServer;
        }
    }

}
