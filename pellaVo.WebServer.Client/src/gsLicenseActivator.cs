/*
 * Wraps the license activation SOAP service in calls that do not throw. Each operation catches any
 * exception and returns a fallback value instead: false, null, an empty string or "SOAP ERROR".
 * The synchronous calls go through the shared client in gsCommon, so gsCommon.Initialize must have
 * run first. The Begin/End pairs use this instance's own client, which is built from
 * gsCommon.Server when the constructor runs. Each Begin method starts a request with no callback,
 * and the caller passes the returned IAsyncResult to the matching End method to get the result.
 */
namespace pellaVo.WebServer.Client {
    using System;
    
    
    public class gsLicenseActivator
    {
        protected System.ServiceModel.BasicHttpBinding theBinding;

        /// <summary>
        /// Only the Begin/End methods use this client. Its address is fixed to whatever
        /// gsCommon.Server held at construction, so a later change to Server does not move it.
        /// </summary>
        protected pellaVo.WebServer.Client.wsLicenseActivator.wsLicenseActivatorSoapClient theService;

        public gsLicenseActivator()
        {
            theBinding = new System.ServiceModel.BasicHttpBinding();
	        theBinding.Name = "WebServiceBinding"; 

	        // The constructor has no try/catch, unlike every other member, so a failure while
	        // building the binding or the endpoint reaches the caller.
	        theService = new WebServer.Client.wsLicenseActivator.wsLicenseActivatorSoapClient(theBinding,new System.ServiceModel.EndpointAddress(gsCommon.Server + "wsLicenseActivator.asmx"));	
            
        }

        /// <summary>
        /// Checks whether server is reachable
        /// </summary>
        public bool IsReachable()
        {
            // Any failure, such as a shared client that was never initialized or a transport
            // error, lands in the catch and reports unreachable instead of throwing.
            try
            {
                string strHello = gsCommon.wsLICENSEACTIVATOR.HelloWorld(new WebServer.Client.wsLicenseActivator.HelloWorldRequest()).Body.HelloWorldResult;
                
                // Only an exact, case-sensitive match counts. A null reply or a reply with other
                // wording gives false.
                if(strHello == "Hello World") return true;
                else return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Begins asynchronous request
        /// </summary>
        public IAsyncResult  BeginIsReachable()
        {
            // The callback and state are both null, so the only way to see completion is through
            // the returned IAsyncResult: wait on it, or pass it to EndIsReachable.
            try
            {
                return theService.BeginHelloWorld(new WebServer.Client.wsLicenseActivator.HelloWorldRequest(), null, null);
            }
            catch (Exception)
            {
                // A null return marks a request that never started, so there is nothing to wait on
                // or end.
                return null;
            }
        }

        /// <summary>
        /// Checks results of the request
        /// </summary>
        public bool EndIsReachable(IAsyncResult r)
        {
            try
            {
                // Following the Begin/End pattern, this call blocks until the reply arrives if the
                // request has not finished yet.
                string strHello = theService.EndHelloWorld(r).Body.HelloWorldResult;

                // This uses the same exact match as IsReachable, so both paths agree on what
                // counts as reachable.
                if (strHello == "Hello World") return true;
                else return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Prefetches License, given License and HKey  
        /// </summary>
        public string PrefetchLicense(string License, string HKey)
        {
            // An empty string marks failure here, and an empty reply from the service looks the
            // same to the caller.
            try
            {
                return gsCommon.wsLICENSEACTIVATOR.PrefetchLicense(new WebServer.Client.wsLicenseActivator.PrefetchLicenseRequest(new WebServer.Client.wsLicenseActivator.PrefetchLicenseRequestBody(License, HKey))).Body.PrefetchLicenseResult;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Begins asynchronous prefetch license request
        /// </summary>
        public IAsyncResult BeginPrefetchLicense(string License, string HKey)
        {
            try
            {
                return theService.BeginPrefetchLicense(new WebServer.Client.wsLicenseActivator.PrefetchLicenseRequest(new WebServer.Client.wsLicenseActivator.PrefetchLicenseRequestBody(License, HKey)), null, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks result of asynchronous prefetch license request
        /// </summary>
        public string EndPrefetchLicense(IAsyncResult r)
        {
            try
            {
                // On failure this returns an empty string, the same marker the synchronous
                // PrefetchLicense uses.
                return theService.EndPrefetchLicense(r).Body.PrefetchLicenseResult;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fetches License, given License and HKey  
        /// </summary>
        public string FetchLicense(string License, string HKey)
        {

            // FetchLicense reports failure as "SOAP ERROR" rather than as an empty string. Callers
            // must therefore test for the marker that belongs to each method.
            try
            {
                return gsCommon.wsLICENSEACTIVATOR.FetchLicense(new WebServer.Client.wsLicenseActivator.FetchLicenseRequest(new WebServer.Client.wsLicenseActivator.FetchLicenseRequestBody(License,HKey))).Body.FetchLicenseResult;
            }
            catch (Exception)
            {
                return "SOAP ERROR";
            }
        }

        /// <summary>
        /// Begins asynchronous fetch license request
        /// </summary>
        public IAsyncResult BeginFetchLicense(string License, string HKey)
        {
            try
            {
                return theService.BeginFetchLicense(new WebServer.Client.wsLicenseActivator.FetchLicenseRequest(new WebServer.Client.wsLicenseActivator.FetchLicenseRequestBody(License, HKey)), null, null);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Checks result of asynchronous fetch license request
        /// </summary>
        public string EndFetchLicense(IAsyncResult r)
        {
            try
            {
                // This returns the same "SOAP ERROR" marker as the synchronous FetchLicense.
                return theService.EndFetchLicense(r).Body.FetchLicenseResult;
            }
            catch (Exception)
            {
                return "SOAP ERROR";
            }
        }


        /// <summary>
        /// Returns License kind, given License and HKey  
        /// </summary>
        public string GetLicenseKind(string License, string HKey)
        {
            // The synchronous kind query fails to an empty string, while EndLicenseKind fails to
            // "SOAP ERROR". Code that uses both paths must check for either value.
            try
            {
                return gsCommon.wsLICENSEACTIVATOR.GetLicenseKind(new WebServer.Client.wsLicenseActivator.GetLicenseKindRequest(new WebServer.Client.wsLicenseActivator.GetLicenseKindRequestBody(License, HKey))).Body.GetLicenseKindResult;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Begins asynchronous getlicensekind request
        /// </summary>
        public IAsyncResult BeginLicenseKind(string License, string HKey)
        {
            try
            {
                // The wrapper name drops "Get", but it starts the service's GetLicenseKind
                // operation.
                return theService.BeginGetLicenseKind(new WebServer.Client.wsLicenseActivator.GetLicenseKindRequest(new WebServer.Client.wsLicenseActivator.GetLicenseKindRequestBody(License, HKey)), null, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks result of BeginLicenseKind
        /// </summary>
        public string EndLicenseKind(IAsyncResult r)
        {
            try
            {
                return theService.EndGetLicenseKind(r).Body.GetLicenseKindResult;
            }
            catch (Exception)
            {
                return "SOAP ERROR";
            }
        }


        /// <summary>
        /// Fetches Old License, given License and HKey  
        /// </summary>
        public string FetchOldLicense(string License, string HKey)
        {
            // This synchronous form fails to an empty string, while EndFetchOldLicense fails to
            // "SOAP ERROR".
            try
            {
                return gsCommon.wsLICENSEACTIVATOR.FetchOldLicense(new WebServer.Client.wsLicenseActivator.FetchOldLicenseRequest(new WebServer.Client.wsLicenseActivator.FetchOldLicenseRequestBody(License, HKey))).Body.FetchOldLicenseResult;
            }
            catch (Exception)
            {
                return "";
            }
        }


        /// <summary>
        /// Begins asynchronous fetcholdlicense request
        /// </summary>
        public IAsyncResult BeginFetchOldLicense(string License, string HKey)
        {
            try
            {
                return theService.BeginFetchOldLicense(new WebServer.Client.wsLicenseActivator.FetchOldLicenseRequest(new WebServer.Client.wsLicenseActivator.FetchOldLicenseRequestBody(License, HKey)), null, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks result of BeginFetchOldLicense
        /// </summary>
        public string EndFetchOldLicense(IAsyncResult r)
        {
            try
            {
                // On failure this returns "SOAP ERROR", unlike its synchronous form, which returns
                // an empty string.
                return theService.EndFetchOldLicense(r).Body.FetchOldLicenseResult;
            }
            catch (Exception)
            {
                return "SOAP ERROR";
            }
        }

        /// <summary>
        /// Prepares license for activation
        /// </summary>
        public string PrefetchLicenseAct(string LicenseOld, string LicenseNew, string HKey)
        {
            // The old license, the new license and HKey go into one request body in that order, so
            // swapping the first two arguments sends them in the wrong roles.
            try
            {
                return gsCommon.wsLICENSEACTIVATOR.PrefetchLicenseAct(new WebServer.Client.wsLicenseActivator.PrefetchLicenseActRequest(new WebServer.Client.wsLicenseActivator.PrefetchLicenseActRequestBody(LicenseOld, LicenseNew, HKey))).Body.PrefetchLicenseActResult;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// This is the asynchronous form of PrefetchLicenseAct. It passes no callback, and a null
        /// return means the request never started.
        /// </summary>
        public IAsyncResult BeginPrefetchLicenseAct(string LicenseOld, string LicenseNew, string HKey)
        {
            try
            {
                return theService.BeginPrefetchLicenseAct(new WebServer.Client.wsLicenseActivator.PrefetchLicenseActRequest(new WebServer.Client.wsLicenseActivator.PrefetchLicenseActRequestBody(LicenseOld, LicenseNew, HKey)), null, null);
            }
            catch (Exception)
            {
                return null;
            }
            
        }


        /// <summary>
        /// EndPrefetchLicense and this method are the only End methods that fail to an empty
        /// string, matching their synchronous forms.
        /// </summary>
        public string EndPrefetchLicenseAct(IAsyncResult r)
        {
            try
            {
                return theService.EndPrefetchLicenseAct(r).Body.PrefetchLicenseActResult;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
