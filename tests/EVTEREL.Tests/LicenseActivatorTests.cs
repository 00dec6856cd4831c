/*
 * Runs gsLicenseActivator against the server at StandIn and against a loopback port with no
 * listener, through both the blocking calls and the Begin/End pairs. Connect sets the static
 * gsCommon.Server, calls gsCommon.Initialize, and only then makes the activator, so each test sets
 * the shared address before its client exists.
 */
using System;
using System.Net;
using System.Net.Sockets;
using pellaVo.WebServer.Client;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// gsLicenseActivator as cRegistro drives it (Begin/End pairs after gsCommon.Initialize), against the
    /// licence server's stand-in (stubs/LicenseServer, started by .ci/run) and against a port where nothing listens.
    /// </summary>
    public class LicenseActivatorTests
    {
        /// <summary>
        /// The environment variable, when set, replaces the built-in address.
        /// </summary>
        static readonly string StandIn = Environment.GetEnvironmentVariable("EVTEREL_LICENSE_SERVER") ?? "http://127.0.0.1:18870/GSPOSWEBSERVICES/";

        static gsLicenseActivator Connect(string server)
        {
            gsCommon.Server = server;
            gsCommon.Initialize();
            return new gsLicenseActivator();
        }

        static T Wait<T>(IAsyncResult r, Func<IAsyncResult, T> end)
        {
            Assert.NotNull(r);
            // The result of WaitOne is not checked, so end is called whether or not the wait
            // finished within 30 seconds.
            r.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30));
            return end(r);
        }

        [Fact]
        public void StandInIsReachableAndRefusesTheLicence()
        {
            gsLicenseActivator ws = Connect(StandIn);
            Assert.True(ws.IsReachable());
            Assert.True(Wait(ws.BeginIsReachable(), ws.EndIsReachable));
            Assert.Equal("LicenseNotFound", Wait(ws.BeginLicenseKind("AAAA-BBBB-CCCC-DDDD", "1234"), ws.EndLicenseKind));
            Assert.Equal("LicenseNotFound", Wait(ws.BeginPrefetchLicense("AAAA-BBBB-CCCC-DDDD", "1234"), ws.EndPrefetchLicense));
            Assert.Equal("LicenseNotFound", Wait(ws.BeginFetchLicense("AAAA-BBBB-CCCC-DDDD", "1234"), ws.EndFetchLicense));
        }

        [Fact]
        public void NoServerIsUnreachableAndCallsReturnTheirFailureValues()
        {
            // Binding to port 0 makes the system pick a free loopback port, and stopping the
            // listener right away leaves nothing listening there.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            gsLicenseActivator ws = Connect("http://127.0.0.1:" + port + "/GSPOSWEBSERVICES/");
            Assert.False(ws.IsReachable());
            Assert.False(Wait(ws.BeginIsReachable(), ws.EndIsReachable));
            // With no server, the blocking GetLicenseKind returns "". EndLicenseKind and
            // EndFetchLicense return "SOAP ERROR", while EndPrefetchLicense returns "".
            Assert.Equal("", ws.GetLicenseKind("AAAA-BBBB-CCCC-DDDD", "1234"));
            Assert.Equal("SOAP ERROR", Wait(ws.BeginLicenseKind("AAAA-BBBB-CCCC-DDDD", "1234"), ws.EndLicenseKind));
            Assert.Equal("", Wait(ws.BeginPrefetchLicense("AAAA-BBBB-CCCC-DDDD", "1234"), ws.EndPrefetchLicense));
            Assert.Equal("SOAP ERROR", Wait(ws.BeginFetchLicense("AAAA-BBBB-CCCC-DDDD", "1234"), ws.EndFetchLicense));
        }
    }
}
