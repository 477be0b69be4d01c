/*
 * Sends an encrypted license check through WebAccess to the URL stored in settings and waits for
 * the OnLicenseCheck event. It does this once against a local server on a free port, and once
 * against a port where nothing listens.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DraviBex.Common;
using DraviBex.Common.Web;
using Xunit;

namespace DraviBex.Tests
{
    [Collection("DraviBex folder")]
    public class LicenseTests
    {
        internal static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped at once so
            // that the port is released for the test.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static List<P> CheckLicense(int port)
        {
            TestFolder.New();
            Settings settings = new Settings();
            settings.Read();
            settings.Set(Key.LicenseServerUrl, "http://127.0.0.1:" + port + "/check");
            settings.Write();

            // The check carries the app key and the application ID, which are serialized to JSON
            // and then encrypted before sending.
            List<P> check = new List<P> { new P(Key.License, new LicenseInformation().GetAppKey()), new P(Key.AppID, Key.Application) };
            List<P> answer = null;
            ManualResetEventSlim raised = new ManualResetEventSlim();
            WebAccess webAccess = new WebAccess();
            webAccess.OnLicenseCheck += (sender, parameters) => { answer = parameters; raised.Set(); };
            webAccess.LicenseCheckAsync(new StringCipher().Encrypt(new DeSerializeJson().SerializeJsonString(check)));
            // The event comes from the asynchronous call, so the test waits up to 10 seconds for
            // it; without the wait, answer could still be null.
            Assert.True(raised.Wait(10000), "OnLicenseCheck was not raised in time");
            return answer;
        }

        [Fact]
        public void StandInRefusesTheCheck()
        {
            int port = FreePort();
            HttpListener server = DraviBex.Stubs.LicenseServer.Start(port);
            try
            {
                // The refused check answers with a single parameter that sets Feature16 to false.
                P feature = Assert.Single(CheckLicense(port));
                Assert.Equal(Key.Feature16, feature.K);
                Assert.Equal(bool.FalseString, feature.V);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void UnreachableServerGivesNoParameters()
        {
            // With nothing listening, the event is still raised, carrying an empty list.
            Assert.Empty(CheckLicense(FreePort()));
        }
    }
}
