/*
 * Each discoverer is bound to one port. It reads the port's target list and version as JSON over
 * HTTP GET on the loopback address, and Json.NET deserializes them. Each request uses a new
 * WebClient that is disposed after the download.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Discovers the targets of a debug port over its HTTP endpoints on 127.0.0.1.
    /// </summary>
    internal sealed class HttpTabDiscovererFactory : IChromeDebugProtocolEndpointDiscovererFactory
    {
        public IChromeDebugProtocolEndpointDiscoverer CreateDiscoverer(int port)
        {
            return new HttpTabDiscoverer(port);
        }

        private sealed class HttpTabDiscoverer : IChromeDebugProtocolEndpointDiscoverer
        {
            private readonly int port;

            public HttpTabDiscoverer(int port)
            {
                this.port = port;
            }

            public TabPage[] GetTabPages()
            {
                // The "json/list" array has one entry per target.
                return JsonConvert.DeserializeObject<TabPage[]>(Get("json/list"));
            }

            public ChromeVersion GetVersion()
            {
                return JsonConvert.DeserializeObject<ChromeVersion>(Get("json/version"));
            }

            private string Get(string path)
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // WebClient reports a failed download as a WebException, and nothing here
                    // catches it.
                    return client.DownloadString($"http://127.0.0.1:{port}/{path}");
                }
            }
        }
    }
}
