using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment
{
	/// <summary>
	/// Resolves the tool, payload and working paths of one platform.
	/// </summary>
	public interface IPlatformPathService
	{
		bool PlatformSupported(RemotePlatform platform);
		bool SpecialPathSupported(string specialDir);
		string GetSpecialPath(string specialDir);
		bool OperationSupported(string operation);
		string GetOperationResultPath(string sourcePath, string operation);
	}
}
