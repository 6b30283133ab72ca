using System;
using System.Threading.Tasks;
using Ranorex.Core.Contracts;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Remote communication provider (server side), can be on the same machine or remote.
	/// </summary>
	public sealed class CommunicationProvider : IProxyCommunication
	{
		public Task<bool> RegisterAutomationAsync(string[] assemblyPathsToLoad, string interfaceName, int remoteProcId)
		{
			KnownTypesResolver.LoadAssemblies(assemblyPathsToLoad);

			var implType = KnownTypesResolver.GetImplTypeFromInterfaceName(interfaceName);
			var instance = Activator.CreateInstance(implType);
			var server = ServerStateHandler.FromProcessId(remoteProcId);
			if (server == null)
			{
				return Task.FromResult(false);
			}

			server.Attach(instance);
			return Task.FromResult(true);
		}
	}
}
