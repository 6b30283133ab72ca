/*
 * Declares choosing the property converter for a remote endpoint.
 */
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;

namespace Ranorex.Plugin.Mobile.PlatformComponents
{
	internal interface IPlatformConverterFactory
	{
		IPlatformRanorexConversion Create(IRemoteEndpointInformation info);
	}
}
