/*
 * Extends the protocol-based device channel for Monkey-driven Android devices with a placeholder
 * system app. That placeholder is reported when no active app is known and is appended to the
 * installed-app list. A pause status is re-raised as a started event for the placeholder.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.Device.RequestHandlers;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Implementation of the <see cref="IDeviceLogicChannel"/> based on Monkey API.
    /// </summary>
    internal sealed class MonkeyDeviceChannel: DeviceLogicChannel
    {
        /// <summary>
        /// Shared by all instances; GetInstalledAppsList adds this same object to each list it
        /// returns.
        /// </summary>
        public static readonly AppInformation SystemApp = new AppInformation("Android OS", "Android OS", 0, AndroidVersions.Library.ToString(3), false, "", "");

        public MonkeyDeviceChannel(IProtocolChannel protocolChannel)
            : base(protocolChannel)
        {
        }

        /// <inheritdoc />
        public override string GetActiveApplication()
        {
            return base.GetActiveApplication() ?? SystemApp.PlatformName;
        }

        /// <inheritdoc />
        public override List<AppInformation> GetInstalledAppsList()
        {
            var list = base.GetInstalledAppsList();
            list.Add(SystemApp);
            return list;
        }

        protected override void HandleProtocolChannelRemoteCallEvent(object sender, RemoteCallEventArgs e)
        {
            // The status is read from the incoming call before the base handler runs and before
            // the call is changed below.
            var status = AppStatusChangedHandler.TryGetMethod(e.Call);

            base.HandleProtocolChannelRemoteCallEvent(sender, e);

            if (status != null && status.Status == "pause")
            {
                // a specific pause call is sent, that we cannot handle. Convert to a start event for system "app"
                e.Call.Parameters[0].Value = Value.Create(SystemApp.PlatformName);
                // The same MethodCall object is changed in place and raised again, after the base
                // handler has already seen the original pause values.
                e.Call.Parameters[2].Value = Value.Create("started");
                RaiseRemoteCallEvent(new RemoteCallEventArgs(e.Call));
            }
        }
    }
}
