using System;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.PlatformComponents.Ios.Conversion;


namespace Ranorex.Plugin.Mobile.PlatformComponents
{
	/// <summary>
	/// Implementation of the <see cref="IPlatformConverterFactory"/> interface.
	/// </summary>
	[CLSCompliant(true)]
	internal class PlatformConverterFactory : IPlatformConverterFactory
	{
		#region IPlatformConverterFactory members
		/// <summary>
		/// Creates a platform converter appropriate for the specified remote endpoint.
		/// </summary>
		/// <param name="info"><see cref="IRemoteEndpointInformation"/> containing information
		/// about the remote endpoint.</param>
		/// <returns>Platform converter appropriate for the specified remote endpoint.</returns>
		public IPlatformRanorexConversion Create(IRemoteEndpointInformation info)
		{
			RemotePlatform platform = info.Platform.MobilePlatform;
			switch(platform) {
				case RemotePlatform.Android:
					return new AndroidRanorexConversion();
				case RemotePlatform.Ios:
					return new IosRanorexConversion();
				default:
					return null;
			}
		}
		
		#endregion
	}
}
