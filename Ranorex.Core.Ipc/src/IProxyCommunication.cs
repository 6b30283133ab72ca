using System.Threading.Tasks;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Remote interface of the communication provider in the target process.
	/// </summary>
	public interface IProxyCommunication
	{
		/// <summary>
		/// Loads the assemblies, creates an instance of the class implementing the named interface
		/// and makes it callable by the client process.
		/// </summary>
		Task<bool> RegisterAutomationAsync(string[] assemblyPathsToLoad, string interfaceName, int remoteProcId);
	}
}
