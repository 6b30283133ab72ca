/*
 * Gathers the remote endpoints known to the remote plugin service, flattening each plugin's
 * runtime endpoints and keeping only those that hold an endpoint value.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;

namespace Ranorex.Core
{
	public sealed class RemoteEndpointFactory
	{
		public IEnumerable<IRemoteEndpoint> GetAll()
		{
			return RemotePluginService.Instance.GetAll()
				.SelectMany(mapEntry => mapEntry.Value)
				.Where(runtimeEndpoint => runtimeEndpoint.Endpoint.HasValue)
				.Select(runtimeEndpoint => runtimeEndpoint.Endpoint.Value)
				.ToList();
		}

		internal IEnumerable<IRemoteEndpoint> GetAllByTechnology(string technology)
		{
			// Names are compared case-insensitively, and Take(1) lets only the first matching
			// plugin contribute, even if several share that technology name.
			return RemotePluginService.Instance.GetAll()
				.Where(plugin => plugin.Key.Technology.Name.Value.ToLowerInvariant() == technology.ToLowerInvariant())
				.Take(1)
				.SelectMany(plugin => plugin.Value)
				.Where(runtimeEndpoint => runtimeEndpoint.Endpoint.HasValue)
				.Select(runtimeEndpoint => runtimeEndpoint.Endpoint.Value)
				.ToList();
		}
	}
}
