/*
 * Web access methods that do no network work: downloads report NotSupportedException through
 * onError and finish at once, nothing counts as available, host names resolve to no addresses and
 * OpenWebsite does nothing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Common.Util
{
	/// <summary>
	/// Web access is not available: downloads report an error, nothing is reachable.
	/// </summary>
	internal sealed partial class NoWebIO
	{
		public Task<AbsoluteFilePath> DownloadRanorexRuntime(Version ranorexVersion, Action<int> progressChanged, Action<Exception> onError, CancellationToken cancel)
		{
			// onError runs synchronously, before the task is returned; progressChanged is never
			// called and the path is null.
			onError(new NotSupportedException("No web access."));
			return Task.FromResult<AbsoluteFilePath>(null);
		}

		public Task DownloadAsync(ResourceUri webResource, ResourceUri localFile, Action<int> progressChanged, Action<Exception> onError, CancellationToken cancel)
		{
			onError(new NotSupportedException("No web access."));
			return Task.FromResult(0);
		}

		public Task<bool> IsWebsiteAvailableAsync(CommonUrls url)
		{
			return Task.FromResult(false);
		}

		public void OpenWebsite(CommonUrls url)
		{
		}

		public Task<List<IPAddress>> ResolveHostNameAsync(string hostName)
		{
			// An empty list, not null.
			return Task.FromResult(new List<IPAddress>());
		}
	}
}
