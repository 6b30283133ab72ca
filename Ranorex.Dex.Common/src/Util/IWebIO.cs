/*
 * Groups network access: cancellable downloads reporting integer progress and errors through
 * callbacks, reachability checks and opening of CommonUrls entries, and host name resolution.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Common.Util;

public interface IWebIO {
    Task<AbsoluteFilePath> DownloadRanorexRuntime(Version ranorexVersion, Action<int> progressChanged, Action<Exception> onError, CancellationToken cancel);
    /// <summary>
    /// The local target is a ResourceUri, not a file path.
    /// </summary>
    Task DownloadAsync(ResourceUri webResource, ResourceUri localFile, Action<int> progressChanged, Action<Exception> onError, CancellationToken cancel);
    Task<bool> IsWebsiteAvailableAsync(CommonUrls url);
    void OpenWebsite(CommonUrls url);
    Task<List<IPAddress>> ResolveHostNameAsync(string hostName);
}
