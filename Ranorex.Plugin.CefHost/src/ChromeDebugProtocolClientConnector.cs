using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The debug-protocol clients of one debug port: one per target (tab), kept in step with the port's target
    /// list, with the framework that embeds them.
    /// </summary>
    internal sealed class ChromeDebugProtocolClientConnector : IDisposable
    {
        private readonly IChromeDebugProtocolEndpointDiscoverer discoverer;
        private readonly IChromeDebugProtocolClientFactory clientFactory;
        private readonly object sync = new object();
        private List<ChromeDebugProtocolClient> endpoints = new List<ChromeDebugProtocolClient>();

        public ChromeDebugProtocolClientConnector(IChromeDebugProtocolEndpointDiscoverer discoverer,
                                                  IChromeDebugProtocolClientFactory clientFactory, int port)
        {
            this.discoverer = discoverer;
            this.clientFactory = clientFactory;
            Port = port;
            ConnectionStartupResult = CefResult.Error<CefUnit>(CefErrorType.NotStarted);
        }

        public int Port { get; }

        public ChromeVersion Version { get; private set; }

        public CefFramework? Framework { get; private set; }

        public ReplaceSourceFlavor? SourceFlavor { get; private set; }

        /// <summary>
        /// The result of the first update of the targets.
        /// </summary>
        public CefResult<CefUnit> ConnectionStartupResult { get; private set; }

        public IEnumerable<ChromeDebugProtocolClient> Endpoints
        {
            get { lock (sync) return endpoints.ToList(); }
        }

        /// <summary>
        /// Whether a target's websocket is connected.
        /// </summary>
        public bool HasOccupiedEndpoints()
        {
            return Endpoints.Any(e => e.IsAlive);
        }

        public ChromeDebugProtocolClient GetEndpointById(string tabId)
        {
            return Endpoints.FirstOrDefault(e => e.Id == tabId);
        }

        /// <summary>
        /// Reads the port's targets: known ones are updated, new ones connected, gone ones closed.
        /// </summary>
        public void UpdateTabEndpoints()
        {
            var pages = discoverer.GetTabPages();
            if (Version == null)
                Version = discoverer.GetVersion();
            lock (sync)
            {
                var known = endpoints.ToDictionary(e => e.Id);
                var updated = new List<ChromeDebugProtocolClient>();
                foreach (var page in pages.Where(p => p.WebSocketDebuggerUrl != null))
                {
                    if (known.TryGetValue(page.Id, out var endpoint))
                    {
                        endpoint.Update(page);
                        known.Remove(page.Id);
                    }
                    else
                    {
                        endpoint = clientFactory.Create(page);
                    }
                    updated.Add(endpoint);
                }
                foreach (var gone in known.Values)
                    gone.Dispose();
                endpoints = updated;
            }
            ConnectionStartupResult = CefResult.Unit();
        }

        public void Dispose()
        {
            lock (sync)
            {
                foreach (var endpoint in endpoints)
                    endpoint.Dispose();
                endpoints.Clear();
            }
        }

        /// <summary>
        /// Reverses the order in which the targets are offered to the window mapping.
        /// </summary>
        public void ReverseKnownEndpoints()
        {
            lock (sync)
                endpoints.Reverse();
        }

        /// <summary>
        /// The framework and source flavor of the port's targets: the known ones, else the flavor of the windows
        /// and the framework that the browser's user agent names (CefSharp for .NET windows, JCEF for Java).
        /// </summary>
        public void GetSourceFlavorAndFramework(ReplaceWindowInfo[] windowInfos, out CefFramework? framework,
                                                out ReplaceSourceFlavor? sourceFlavor)
        {
            sourceFlavor = SourceFlavor ?? windowInfos.Select(w => (ReplaceSourceFlavor?)w.SourceFlavor).FirstOrDefault();
            framework = Framework ?? FrameworkOf(Version?.UserAgent ?? string.Empty, sourceFlavor);
        }

        public void SetSourceFlavorAndFramework(CefFramework? framework, ReplaceSourceFlavor? sourceFlavor)
        {
            Framework = framework;
            SourceFlavor = sourceFlavor;
        }

        private static CefFramework FrameworkOf(string userAgent, ReplaceSourceFlavor? sourceFlavor)
        {
            var byAgent = new[]
            {
                Tuple.Create("Electron/", CefFramework.Electron),
                Tuple.Create("QtWebEngine/", CefFramework.QtWebEngine),
                Tuple.Create("JxBrowser", CefFramework.JxBrowser),
                Tuple.Create("DotNetBrowser", CefFramework.DotNetBrowser),
                Tuple.Create("nwjs", CefFramework.NWJs),
                Tuple.Create("Edg/", CefFramework.WebView2)
            };
            var named = byAgent.FirstOrDefault(a => userAgent.IndexOf(a.Item1, StringComparison.OrdinalIgnoreCase) >= 0);
            if (named != null)
                return named.Item2;
            if (sourceFlavor == ReplaceSourceFlavor.Java)
                return CefFramework.JCEF;
            if (sourceFlavor == ReplaceSourceFlavor.Wpf || sourceFlavor == ReplaceSourceFlavor.WinForms)
                return CefFramework.CefSharp;
            return CefFramework.Unknown;
        }
    }
}
