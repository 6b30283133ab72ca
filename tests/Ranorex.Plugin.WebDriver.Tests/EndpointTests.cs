/*
 * For each test, RanorexDriver's HTTP server is started on a free loopback port. The launcher's
 * private static globalConfig is set and its private SetupServer is called by reflection, then
 * Sta.Initialize runs and the server starts; Dispose stops it. The tests check reachability
 * through EndpointService, and creating, refusing and deleting sessions through
 * RemoteWebDriverFactory. The last one checks the rectangle of a DocElement built with no "rect"
 * data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Ranorex.Plugin.Driver;
using RanorexDriverLauncher.Utils;
using HttpServer = Ranorex.SharedWeb.ObroNix.Http.HttpServer;
using Xunit;

namespace Ranorex.Plugin.WebDriver.Tests
{
    /// <summary>
    /// The plug-in's driver layer against a WebDriver endpoint on 127.0.0.1: the suite's own WebDriver server (RanorexDriver),
    /// built as its launcher builds it (the launcher's licence-checked setup is not run).
    /// </summary>
    public class EndpointTests : IDisposable
    {
        private readonly HttpServer server;
        private readonly string url;

        public EndpointTests()
        {
            var port = FreePort();
            var program = typeof(DriverConfig).Assembly.GetType("RanorexDriverLauncher.Program");
            var config = new DriverConfig { LocalAddress = "127.0.0.1", LocalPort = port };
            // The field is private and static, so reflection sets it with a null target.
            program.GetField("globalConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
            server = (HttpServer)program.GetMethod("SetupServer", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { config });
            global::RanorexDriver.Sta.Initialize();
            server.Start();
            url = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            server.Stop();
        }

        private static int FreePort()
        {
            // Binding port 0 gets a free port, which is released again when the listener stops;
            // nothing keeps it reserved afterwards.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void EndpointServiceFindsTheEndpointReachableAndAClosedPortNot()
        {
            var service = new EndpointService(() => true);

            // Result blocks until the asynchronous check ends.
            Assert.True(service.IsReachableAsync(url).Result);
            // A port just returned by FreePort has no listener, so this address must report as not
            // reachable.
            Assert.False(service.IsReachableAsync("http://127.0.0.1:" + FreePort() + "/").Result);
            // not a grid: no open sessions to attach to
            Assert.Empty(service.GetActiveBrowsers(url));
        }

        [Fact]
        public void SessionOpensWithTheAskedCapabilitiesAndIsDeleted()
        {
            // "Ranorex" is the browserName this server accepts; the next test shows "chrome" is
            // refused.
            var driver = new RemoteWebDriverFactory().CreateNew(url, new Dictionary<string, object> { { "browserName", "Ranorex" } });

            Assert.False(string.IsNullOrEmpty(driver.BrowserId.Value));
            Assert.Equal("Ranorex", driver.Capabilities.BrowserName.Value);
            // Ends the session on the server so it does not outlive the test.
            driver.DeleteRemoteSession();
        }

        [Fact]
        public void SessionWithABrowserTheEndpointLacksIsRefused()
        {
            // Selenium raises the protocol's "session not created" as InvalidOperationException
            var e = Assert.Throws<InvalidOperationException>(() =>
                new RemoteWebDriverFactory().CreateNew(url, new Dictionary<string, object> { { "browserName", "chrome" } }));
            // The text "SessionNotCreated" in the message is how the refusal is recognised.
            Assert.Contains("SessionNotCreated", e.Message);
        }

        [Fact]
        public void AlertButtonWithoutARectangleHasAnEmptyOne()
        {
            var driver = new RemoteWebDriverFactory().CreateNew(url, new Dictionary<string, object> { { "browserName", "Ranorex" } });
            // The session is deleted in finally, even if the assertion fails.
            try
            {
                // the alert box's OK button as the alert flavor element makes it: its data has no "rect"
                var ok = new DocElement(new DomElementData { Properties = { { "tag", "button" }, { "type", "accept" } } }, driver, driver);

                // With no "rect" in the element data, ElementRectangle is Rectangle.Empty rather
                // than an error.
                Assert.Equal(Rectangle.Empty, ok.ElementRectangle);
            }
            finally
            {
                driver.DeleteRemoteSession();
            }
        }
    }
}
