/*
 * Builds the driver's HTTP server by reflection, as the launcher's Program does, on a free
 * loopback port, and drives it with HttpClient requests in WebDriver JSON form. The constructor
 * gives every test its own server and client, and Dispose stops both. The tests cover three
 * things: the status "ready" flag around a session's lifetime, the refusal of a browser name other
 * than "Ranorex", and window-rect updates sent to a DispatchProxy window that stores whatever
 * rectangle it is given.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using Ranorex.SharedWeb.ObroNix;
using RanorexDriver.Interfaces;
using RanorexDriverLauncher.Utils;
using HttpServer = Ranorex.SharedWeb.ObroNix.Http.HttpServer;
using Xunit;

namespace RanorexDriver.Tests
{
    /// <summary>
    /// The driver's server as the launcher builds it (Program.SetupServer), on 127.0.0.1 and a free port,
    /// spoken to by a plain HTTP WebDriver client. The launcher's RanorexEnv.Setup is not run: its licence
    /// check refuses here.
    /// </summary>
    public class DriverServerTests : IDisposable
    {
        private readonly HttpServer server;
        private readonly HttpClient client;

        public DriverServerTests()
        {
            var port = FreePort();
            // as MainInternal: globalConfig (read by the request monitor), then SetupServer(globalConfig)
            var program = typeof(DriverConfig).Assembly.GetType("RanorexDriverLauncher.Program");
            var config = new DriverConfig { LocalAddress = "127.0.0.1", LocalPort = port };
            // Both members are private statics looked up by name. If either is renamed in Program,
            // GetField or GetMethod returns null and the constructor fails with a
            // NullReferenceException.
            program.GetField("globalConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
            server = (HttpServer)program.GetMethod("SetupServer", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { config });
            // Called before Start so that it is already in place when the first request arrives.
            Sta.Initialize();
            server.Start();
            client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };
            // TryAddWithoutValidation stores the header as given instead of parsing it into
            // product tokens first.
            client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "selenium/4.21.0 (dotnet linux)");
        }

        public void Dispose()
        {
            client.Dispose();
            server.Stop();
        }

        /// <summary>
        /// Binding port 0 makes the OS choose an unused loopback port. The listener reads that port
        /// and then releases it so the server can bind it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Blocks on Result, so each call is synchronous. Every reply body is parsed as a JSON
        /// object, which means each endpoint used here must answer with JSON, error replies
        /// included. When a body is given, it is serialised from an anonymous object.
        /// </summary>
        private (HttpStatusCode, JObject) Send(HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            var response = client.SendAsync(request).Result;
            return (response.StatusCode, JObject.Parse(response.Content.ReadAsStringAsync().Result));
        }

        /// <summary>
        /// Produces {"capabilities":{"alwaysMatch":{"browserName":...}}}, the new-session request
        /// shape of the WebDriver protocol.
        /// </summary>
        private static object Capabilities(string browserName)
        {
            return new { capabilities = new { alwaysMatch = new { browserName } } };
        }

        [Fact]
        public void StatusSessionFindAndDelete()
        {
            var (status, reply) = Send(HttpMethod.Get, "status");
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.True((bool)reply["value"]["ready"]);

            (status, reply) = Send(HttpMethod.Post, "session", Capabilities("Ranorex"));
            Assert.Equal(HttpStatusCode.OK, status);
            var sid = (string)reply["value"]["sessionId"];
            Assert.False(string.IsNullOrEmpty(sid));
            // Once a session is open, status reports "ready" as false. Compare
            // SessionForAnotherBrowserIsRefused, where a failed session leaves it true.
            Assert.False((bool)Send(HttpMethod.Get, "status").Item2["value"]["ready"]);

            (status, reply) = Send(HttpMethod.Post, "session/" + sid + "/element/unknown/element", new { @using = "rxpath", value = "/form[@title='Calculator']" });
            // Type.GetType("Mono.Runtime") returns a type only under Mono, so this branch is the
            // .NET Framework case.
            if (Type.GetType("Mono.Runtime") == null)
            {
                Assert.Equal(HttpStatusCode.NotFound, status);
                Assert.Equal("no such element", (string)reply["value"]["error"]);
            }
            else
            {
                // Mono's Control.Invoke hands the error raised on the driver's STA thread on wrapped
                // in a TargetInvocationException, which the driver answers as an unknown error
                Assert.Equal(HttpStatusCode.InternalServerError, status);
                Assert.Contains("RanorexDriverImpl.FindElement", (string)reply["value"]["stacktrace"]);
            }

            (status, reply) = Send(HttpMethod.Delete, "session/" + sid);
            Assert.Equal(HttpStatusCode.OK, status);
            (status, reply) = Send(HttpMethod.Get, "session/" + sid);
            // After the delete, the same id is unknown: the server answers 404 with "invalid
            // session id".
            Assert.Equal(HttpStatusCode.NotFound, status);
            Assert.Equal("invalid session id", (string)reply["value"]["error"]);
        }

        [Fact]
        public void SessionForAnotherBrowserIsRefused()
        {
            var (status, reply) = Send(HttpMethod.Post, "session", Capabilities("chrome"));
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.Equal("session not created", (string)reply["value"]["error"]);
            Assert.True((bool)Send(HttpMethod.Get, "status").Item2["value"]["ready"]);
        }

        [Fact]
        public void WindowRectKeepsWhatTheClientLeavesOut()
        {
            // the session's window: an application window at 10,20 sized 300x200
            var window = DispatchProxy.Create<IWebDriverImpl, Window>();
            // The factory returns the proxy for any session, so the session created on the next
            // line uses this window.
            ServiceContainer.Register<IWebDriverImplFactory>(new WebDriverImplFactory(s => window));
            var sid = (string)Send(HttpMethod.Post, "session", Capabilities("Ranorex")).Item2["value"]["sessionId"];

            // size only, the position left out
            var (status, _) = Send(HttpMethod.Post, "session/" + sid + "/window/rect", new { width = 800, height = 600 });
            Assert.Equal(HttpStatusCode.OK, status);
            // Only width and height were sent, so x and y keep 10,20 from the starting rect: 10,20
            // + 300x200 becomes 10,20 + 800x600.
            Assert.Equal(new Rectangle(10, 20, 800, 600), ((Window)window).Rect);

            // position only, the size sent as null
            (status, _) = Send(HttpMethod.Post, "session/" + sid + "/window/rect", new { x = 50, y = 60, width = (int?)null, height = (int?)null });
            Assert.Equal(HttpStatusCode.OK, status);
            // Explicit nulls are treated like missing fields: the size stays 800x600 from the
            // previous step, and only the position moves to 50,60.
            Assert.Equal(new Rectangle(50, 60, 800, 600), ((Window)window).Rect);
            // The GET reads the rect back through GetWindowRect.
            Assert.Equal(800, (int)Send(HttpMethod.Get, "session/" + sid + "/window/rect").Item2["value"]["width"]);
        }

        /// <summary>
        /// A proxy for IWebDriverImpl that dispatches on method name alone. GetWindowRect returns
        /// Rect, SetWindowRect stores its first argument, and every other call returns null.
        /// </summary>
        public class Window : DispatchProxy
        {
            public Rectangle Rect = new Rectangle(10, 20, 300, 200);

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IWebDriverImpl.GetWindowRect))
                    return Rect;
                if (method.Name == nameof(IWebDriverImpl.SetWindowRect))
                    Rect = (Rectangle)args[0];
                return null;
            }
        }
    }
}
