// Stand-in for the licence web service (wsLicenseActivator.asmx behind gsCommon.Server), which
// can't be had. It NEVER grants a licence: HelloWorld answers "Hello World" as a live server does,
// and every licence call (GetLicenseKind, PrefetchLicense, PrefetchLicenseAct, FetchLicense,
// FetchOldLicense) answers "LicenseNotFound", the refusal the registration screens check for.
// SOAP 1.1 over HTTP (what BasicHttpBinding sends), on 127.0.0.1 at the port given as argument.
// Run: mono LicenseServer.exe <port>
using System;
using System.Net;
using System.Text;

namespace LicenseServer
{
    class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Licence server stand-in (always refuses) listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try { Answer(context); }
                catch (Exception ex) { Console.WriteLine(ex.Message); }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
            // SOAPAction: "http://tempuri.org/<Operation>"
            string action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            string operation = action.StartsWith("http://tempuri.org/") ? action.Substring("http://tempuri.org/".Length) : "";
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + Result(operation, operation == "HelloWorld" ? "Hello World" : "LicenseNotFound") + "</soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Result(string operation, string value)
        {
            return "<" + operation + "Response xmlns=\"http://tempuri.org/\"><" + operation + "Result>" + value + "</" + operation + "Result></" + operation + "Response>";
        }
    }
}
