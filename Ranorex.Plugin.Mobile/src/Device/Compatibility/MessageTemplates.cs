/*
 * Holds the format strings for compatibility messages, keyed by LimitationMessageType. The public
 * constructor first chains to the private one, which adds the beta text from resources, and then
 * stores the three texts the caller supplies. GetMessage fills {0} to {5} with min, max, current
 * version, device name, app name and download link.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.Device.Compatibility
{
    internal class MessageTemplates
    {
        public MessageTemplates(string deviceVersionToHigh, string deviceVersionToLow, string notLatestDeviceVersion) : this()
        {
            messageTemplates[LimitationMessageType.DeviceVersionToHigh] = deviceVersionToHigh;
            messageTemplates[LimitationMessageType.DeviceVersionToLow] = deviceVersionToLow;
            messageTemplates[LimitationMessageType.NotLatestDeviceVersion] = notLatestDeviceVersion;
        }

        private readonly Dictionary<LimitationMessageType, string> messageTemplates = new Dictionary<LimitationMessageType, string>();

        private MessageTemplates()
        {
            messageTemplates[LimitationMessageType.IsBetaVersion] = MobileResources.MsgIsBetaVersion;
        }

        public string GetMessage(LimitationMessageType type, Version min, Version max, Version current, string deviceName, string appName,
            string downloadLink)
        {
            // The dictionary indexer throws KeyNotFoundException for a type that has no stored
            // template.
            string template = messageTemplates[type];
            return string.Format(template, min, max,current, deviceName, appName, downloadLink);
        }
    }
}
