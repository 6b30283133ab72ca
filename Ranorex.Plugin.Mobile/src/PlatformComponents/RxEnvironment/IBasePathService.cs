/*
 * Declares the host base folders that platform path services combine with relative subpaths.
 */
namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment
{
	internal interface IBasePathService
	{
		string GetRanorexBinPath();
		string GetInstallPath();
		string GetExecutePath();
		string GetTempPath();
		string GetRanorexDocumentsPath();
	}
}
