/*
 * Defines the Android application capability. It passes NAME for both of its first two constructor
 * values, takes its icon and description from MobileResources, and marks itself as a useful
 * container. Its descriptors come from two static properties that build new arrays on each read,
 * so each capability instance gets its own descriptor objects.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Capabilities.Actions;

namespace Ranorex.Plugin.Mobile.Capabilities.Android
{
    internal class AndroidAppCapability : Capability
    {
        public const string NAME = "AndroidApp";

        public AndroidAppCapability() :
            base(NAME, NAME,
                MobileResources.DescMobileApplicationCapability,
                MobileResources.Icons_Mobile_Device,
                isUsefulContainer: true,
                actions: InitActions,
                attributes: InitAttributes)
        {
        }

        private static AttributeDescriptor[] InitAttributes
        {
            get
            {
                // This capability declares no attributes; the array is empty, not null.
                return new AttributeDescriptor[]
			        {
			        };
            }
        }

        private static ActionDescriptor[] InitActions
        {
            get
            {
                // Lists fourteen actions. The device info action is bound to AndroidDeviceInfo as
                // its return type, and CloseAppAction is the parameterless close variant.
                return new ActionDescriptor[]
			        {
                        new PressBackKeyAction(),
                        new PressMenuKeyAction(),
                        new StartAppAction(),
                        new FetchStartableAppsListAction(),
                        new CloseAppAction(),
                        new SaveAdbLogAction(),
                        new GetCallsAction(),
                        new GetSmsAction(),
                        new GetDeviceInfoAction<Ranorex.Core.Remoting.Data.AndroidDeviceInfo>(),
                        new GetContactsAction(),
			            new EnableWifiAction(),
			            new EnableBluetoothAction(),
			            new MockGpsAction(),
			            new MockGpsOffAction()
			        };
            }
        }
    }
}
