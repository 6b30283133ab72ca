/*
 * Declares creating a path service for the mobile plug-in.
 */
using Ranorex.Core.Instrumentation;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment
{
	internal interface IPathServiceFactory
	{
		IPathService Create();
	}
}
