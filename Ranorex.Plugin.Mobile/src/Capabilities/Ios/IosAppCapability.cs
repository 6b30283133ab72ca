/*
 * Registers an iOS application capability named "IosApp" that carries four actions and no
 * attributes, passing both lists to the Capability base constructor.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting.Data;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Ios
{
	internal class IosAppCapability : Capability
	{

		public static readonly string NAME = "IosApp";

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
				};
			}
		}

		/// <summary>
		/// Each read builds a new array, so the constructor's single read fixes the action set for
		/// that instance.
		/// </summary>
		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
					new CloseAppAction(),
					new StartAppAction(),
					new FetchStartableAppsListAction(),
					new GetDeviceInfoAction<IosDeviceInfo>()
				};
			}
		}

		public IosAppCapability()
			: base(NAME, NAME,
                MobileResources.DescMobileApplicationCapability,
                MobileResources.Icons_Mobile_Device,
				true, InitActions, InitAttributes)
		{
		}
	}
}
