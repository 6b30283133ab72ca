/*
 * Probes WebDriver endpoints over HTTP. GetActiveBrowsers sends a WebDriver Status command. If the
 * reply has a "nodes" entry, it walks nodes, then slots, then sessions, and returns a BrowserInfo
 * for every occupied slot whose session carries a capabilities dictionary. IsReachableAsync runs
 * three probes in parallel: the status URL expecting JSON, and the grid console over https and
 * over http expecting HTML or plain text. The endpoint counts as reachable if any probe succeeds.
 * Network failures are logged and treated as "nothing found" or "not reachable".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using OpenQA.Selenium;
using OpenQA.Selenium.Remote;

using Ranorex.Common;
using Ranorex.Common.Validation;

using Newtonsoft.Json;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// A service that can detect endpoints.
    /// </summary>
    [DebuggerDisplay("EndpointService(attachToOpenSessions = {this.attachToOpenSessions()}")]
    internal sealed class EndpointService : IEndpointService
    {
        /// <summary>
        /// The callback itself is stored, not its result, so it is asked again on every
        /// GetActiveBrowsers call.
        /// </summary>
        public EndpointService(Func<bool> attachToOpenSessions)
        {
            this.attachToOpenSessions = attachToOpenSessions.CheckNotNull(nameof(attachToOpenSessions));
        }

        public IEnumerable<BrowserInfo> GetActiveBrowsers(string endpointUrl)
        {
            // This check runs before endpointUrl is validated, so a null URL simply yields an
            // empty result while attaching is off.
            if (!attachToOpenSessions())
            {
                return Enumerable.Empty<BrowserInfo>();
            }

            endpointUrl.CheckNotNull(nameof(endpointUrl));

            var httpCommandExecutor = new HttpCommandExecutor(new Uri(endpointUrl), TimeSpan.FromSeconds(60));
            // A Status command needs no session, hence the null session id.
            var cmd = new Command(null, DriverCommand.Status, null);

            Response response = null;
            try
            {
                // Only WebException and JsonException are caught below; any other exception from
                // Execute reaches the caller.
                response = httpCommandExecutor.Execute(cmd);
            }
            catch (Exception ex) when (ex is WebException || ex is JsonException)
            {
                // Endpoint doesn't exist or is not reachable.
                // Or we have found an endpoint not supporting Status requests.
                logger.Debug(ex, $"Get active browsers from {endpointUrl} failed.");
                return Enumerable.Empty<BrowserInfo>();
            }

            // Only a dictionary reply containing "nodes" is treated as a grid. Any other reply,
            // such as a plain driver status, yields no browsers.
            if (response.Value is Dictionary<string, object> value && value.ContainsKey("nodes"))
            {
                // This endpoint is a ranorex grid server.
                var browsers = new List<BrowserInfo>();

                // The pattern matches only an actual Dictionary<string, object>[]. Any other shape
                // leaves the list empty, and that empty list is returned.
                if (value["nodes"] is Dictionary<string, object>[] nodes)
                {
                    // Retrieve all sessions from the nodes.
                    foreach (var node in nodes)
                    {
                        if (node.ContainsKey("slots"))
                        {
                            if (node["slots"] is Dictionary<string, object>[] slots)
                            {
                                foreach (var slot in slots)
                                {
                                    // Slots without a session entry, or with a null one, are free
                                    // and are skipped.
                                    if (slot.ContainsKey("session") && slot["session"] != null)
                                    {
                                        if (slot["session"] is Dictionary<string, object> session)
                                        {
                                            // Check if slot is taken (ie. there is a session).
                                            var sessionId = session["sessionId"] as string;
                                            // A session whose "sessionId" is not a string is
                                            // skipped.
                                            if (sessionId != null)
                                            {
                                                // Get all session capabilities from this session.
                                                if (session["capabilities"] is Dictionary<string, object> dict)
                                                {
                                                    // Only sessions whose "capabilities" value is a
                                                    // dictionary are reported.
                                                    browsers.Add(
                                                        new BrowserInfo(sessionId, dict));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return browsers;
            }

            // Nothing found
            return Enumerable.Empty<BrowserInfo>();
        }

        /// <summary>
        /// A null URL throws synchronously. A URL that is not absolute and well formed returns an
        /// already completed false task without touching the network.
        /// </summary>
        public Task<bool> IsReachableAsync(string endpointUrl)
        {
            endpointUrl.CheckNotNull(nameof(endpointUrl));

            // some crummy sanity check on the endpoint url
            if (!Uri.IsWellFormedUriString(endpointUrl, UriKind.Absolute))
            {
                return Task.FromResult(false);
            }

            var epUri = new Uri(endpointUrl);
            var taskFactory = new TaskFactory<bool>();

            // Everything, the grid console and the old Selenium UI, return 200, so we are looking for more specific information.
            var tasks = new[]
            {
                taskFactory.StartNew(() => EndpointRespondsToStatusRequest(epUri)),
                taskFactory.StartNew(() => EndpointRespondsToGridRequest("https://", epUri)),
                taskFactory.StartNew(() => EndpointRespondsToGridRequest("http://", epUri))
            };

            // ContinueWhenAll waits for all three probes, even after one has already succeeded, so
            // a slow host can take up to the probes' 5-second timeouts.
            return taskFactory.ContinueWhenAll(tasks, t => t.Any(task => task.Result));
        }

        /// <summary>
        /// True only for a 200 response whose content type starts with application/json, compared
        /// case-insensitively, so "application/json; charset=utf-8" also passes.
        /// </summary>
        private bool EndpointRespondsToStatusRequest(Uri endpointUrl)
        {
            var result = false;
            Uri statusUri = null;

            try
            {
                // ensure we have a trailing '/', so combination with relative part works.
                if (!endpointUrl.AbsolutePath.EndsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    endpointUrl = new Uri(endpointUrl.ToString() + "/");
                }

                statusUri = new Uri(endpointUrl, DriverCommand.Status);

                var statusRequest = WebRequest.Create(statusUri) as HttpWebRequest;
                // KeepAlive is off so the probe does not hold a pooled connection open.
                statusRequest.KeepAlive = false;
                // HttpWebRequest.Timeout is in milliseconds, so this is 5 seconds.
                statusRequest.Timeout = 5000; // some crummy timeout.

                var response = statusRequest.GetResponse() as HttpWebResponse;
                result = response.StatusCode == HttpStatusCode.OK &&
                              response.ContentType.StartsWith(JsonMimeType, StringComparison.OrdinalIgnoreCase);

                response.Close();
            }
            catch (WebException ex)
            {
                logger.Trace($"Checking status response from '{statusUri}' failed.", ex);
            }

            return result;
        }

        /// <summary>
        /// Checks whether a ranorex grid console responds.
        /// </summary>
        /// <param name="protocol">The protocol to use, HTTP or HTTPS.</param>
        /// <param name="endpointUrl">The endpoint we are checking.</param>
        private bool EndpointRespondsToGridRequest(string protocol, Uri endpointUrl)
        {
            var result = false;
            Uri gridConsoleUrl = null;

            try
            {
                // ensure we have a trailing '/', so combination with relative part works.
                if (!endpointUrl.AbsolutePath.EndsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    endpointUrl = new Uri(endpointUrl.ToString() + "/");
                }

                // we have to chop the endpointUrl,
                // it is in the form http://host:port/wd/hub, but we need 'http://host:port/grid/console'
                gridConsoleUrl = new Uri(new Uri(protocol + endpointUrl.Authority), "grid/console");

                var gridConsoleRequest = WebRequest.Create(gridConsoleUrl) as HttpWebRequest;
                gridConsoleRequest.KeepAlive = false;
                gridConsoleRequest.Timeout = 5000; // some crummy timeout.

                var response = gridConsoleRequest.GetResponse() as HttpWebResponse;
                // A grid console counts if it answers 200 with an HTML or plain-text content type.
                result = response.StatusCode == HttpStatusCode.OK &&
                         (response.ContentType.StartsWith(TextHtmlMimeType, StringComparison.OrdinalIgnoreCase) ||
                          response.ContentType.StartsWith(TextPlainMimeType, StringComparison.OrdinalIgnoreCase));

                response.Close();
            }
            catch (WebException ex)
            {
                logger.Trace($"Checking grid console response from '{gridConsoleUrl}' failed.", ex);
            }

            return result;
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private const string JsonMimeType = "application/json";
        private const string TextHtmlMimeType = "text/html";
        private const string TextPlainMimeType = "text/plain";

        private readonly Func<bool> attachToOpenSessions;
    }
}
