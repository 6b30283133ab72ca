/*
 * Puts a raw TcpListener on a free loopback port in place of an agent and drives the agent client
 * against it. Each test starts a client call first, then accepts the connection, reads the raw
 * request, and either answers with hand-written bytes or leaves the call waiting. The constructor
 * starts the listener and builds the "/api/" address from the port it got, and Dispose stops it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Network;
using Xunit;

namespace Ranorex.Dex.Tests
{
    /// <summary>
    /// The agent client's GET calls against a plain loopback listener that answers by hand.
    /// </summary>
    public sealed class WebApiTests : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly UserId userId = new UserId(BaseServices.Network, UserId.Type.HostName);
        private readonly Uri uri;

        public WebApiTests()
        {
            listener.Start();
            // The numeric IPv4 address sends the client to the same loopback interface the
            // listener is bound to.
            uri = new Uri($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/api/");
        }

        [Fact]
        public async Task Get_ClosesItsConnection_OnceAnswered()
        {
            var api = ApiFactory.Create(userId).CreateAgentApi(new CreateAgentApiOptions(uri));
            // The call is started but not awaited, because it can only finish once the server side
            // below answers it.
            var files = api.GetAvailableFilesAsync();
            using var server = await listener.AcceptTcpClientAsync();
            var reader = await ReadRequestAsync(server);
            // Content-Length 2 covers exactly the body "[]", an empty JSON array, so the client
            // can finish reading without the connection closing.
            var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 2\r\n\r\n[]");
            await server.GetStream().WriteAsync(reply, 0, reply.Length);
            Assert.Empty(await files);

            // The end of the stream: the client has closed the connection of the finished call.
            var end = reader.ReadLineAsync();
            // A closed connection makes ReadLineAsync return null; the 10-second limit fails the
            // test instead of hanging if the client keeps the connection open.
            Assert.Same(end, await Task.WhenAny(end, Task.Delay(TimeSpan.FromSeconds(10))));
            Assert.Null(await end);
        }

        [Fact]
        public async Task Get_ReturnsDefault_WhenCancelledWhileWaiting()
        {
            using var cancel = new CancellationTokenSource();
            // The expected result on cancellation is null, the default for string, not an
            // exception.
            var get = new WebApi(userId, uri).Get<string>(uri, cancel.Token);
            using var server = await listener.AcceptTcpClientAsync();
            // The request is read to its end first, so the cancellation lands while the client is
            // waiting for a reply.
            await ReadRequestAsync(server);
            cancel.Cancel();
            Assert.Null(await get);
        }

        [Fact]
        public async Task LogRequest_SendsTheGregorianDate_UnderAThaiCulture()
        {
            var api = ApiFactory.Create(userId).CreateAgentApi(new CreateAgentApiOptions(uri));
            var culture = CultureInfo.CurrentCulture;
            // th-TH formats with the Thai Buddhist calendar by default, so a culture-sensitive
            // date would show a different year.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            // The test relies on the request address being formatted during the synchronous part
            // of the call, before the culture is restored.
            _ = api.GetNewLogEntriesAsync(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero));
            CultureInfo.CurrentCulture = culture;
            using var server = await listener.AcceptTcpClientAsync();
            var requestLine = await new StreamReader(server.GetStream(), Encoding.ASCII).ReadLineAsync();
            // The date is written as "yyyy-MM-dd HH:mm:ss.fffffff" with the space escaped as %20;
            // the trailing space is the one that ends the path in the request line.
            Assert.Contains("newerThanUtc=2026-01-02%2003:04:05.0000000 ", requestLine);
        }

        private static async Task<StreamReader> ReadRequestAsync(TcpClient server)
        {
            var reader = new StreamReader(server.GetStream(), Encoding.ASCII);
            // Reads header lines up to the empty line that ends them, or up to the end of the
            // stream; a GET carries no body.
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            return reader;
        }

        public void Dispose() => listener.Stop();
    }
}
