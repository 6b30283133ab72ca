/*
 * Describes the EnableBluetooth action: one bool argument, "enabled", with false as its default
 * value, and no return argument.
 */
using Ranorex.Core;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
    public class EnableBluetoothAction : ActionDescriptor
    {
        public const string ActionName = "EnableBluetooth";

        public EnableBluetoothAction()
            : base(ActionName, MobileResources.DescEnableBluetoothAction, null, new List<Argument>() {
                new Argument("enabled", typeof(bool), MobileResources.DescEnableBluetoothEnableArgument, false)
            })
        {
        }
    }
}
