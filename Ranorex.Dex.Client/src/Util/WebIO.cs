/*
 * Maps each CommonUrls value to a fixed address, and wraps WebClient, WebRequest, Dns and the
 * shell to download files, check and open those addresses and resolve host names. No state is kept
 * apart from the static table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Common.Util
{
    /// <summary>
    /// Web access of the client programs: opens links in the browser, checks and resolves
    /// addresses and downloads files.
    /// </summary>
    public sealed class WebIO : IWebIO
    {
        /// <summary>
        /// Values missing from this table resolve to the main-page entry in ToUri.
        /// </summary>
        private static readonly Dictionary<CommonUrls, string> Urls = new Dictionary<CommonUrls, string>
        {
            { CommonUrls.LinkRanorexMainPage, "http://www.vendor.example" },
            { CommonUrls.LinkRanorexRemoteLandingPage, "http://www.vendor.example" },
            { CommonUrls.LinkRanorexDownloadArchive, "http://www.vendor.example/download/download-archive.html" },
            { CommonUrls.LinkRanorexRemoteTroubleshooting, "https://help.example/latest/" }
        };

        public Task<AbsoluteFilePath> DownloadRanorexRuntime(Version ranorexVersion, Action<int> progressChanged, Action<Exception> onError, CancellationToken cancel)
        {
            throw new NotSupportedException();
        }

        public async Task DownloadAsync(ResourceUri webResource, ResourceUri localFile, Action<int> progressChanged, Action<Exception> onError, CancellationToken cancel)
        {
            try
            {
                using (var client = new WebClient())
                using (cancel.Register(client.CancelAsync))
                {
                    client.DownloadProgressChanged += (s, e) => progressChanged(e.ProgressPercentage);
                    await client.DownloadFileTaskAsync(webResource.Value, localFile.Value.LocalPath);
                }
            }
            catch (Exception ex)
            {
                // Errors, cancellation included, go to onError and the returned task still
                // completes normally, so callers learn of failure only through the callback.
                onError(ex);
            }
        }

        public async Task<bool> IsWebsiteAvailableAsync(CommonUrls url)
        {
            try
            {
                var request = WebRequest.Create(ToUri(url));
                // HEAD asks only for headers; WebRequest throws WebException for failing HTTP
                // statuses, which become false here, while other exception types propagate.
                request.Method = "HEAD";
                using (await request.GetResponseAsync())
                {
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        public void OpenWebsite(CommonUrls url)
        {
            // Shell execution lets the system's default handler, usually the browser, open the
            // address.
            Process.Start(new ProcessStartInfo(ToUri(url)) { UseShellExecute = true });
        }

        public async Task<List<IPAddress>> ResolveHostNameAsync(string hostName)
        {
            // Resolution failures are not caught and reach the caller.
            return (await Dns.GetHostAddressesAsync(hostName)).ToList();
        }

        private static string ToUri(CommonUrls url)
        {
            return Urls.TryGetValue(url, out var uri) ? uri : Urls[CommonUrls.LinkRanorexMainPage];
        }
    }
}
