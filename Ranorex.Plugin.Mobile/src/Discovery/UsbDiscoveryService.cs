using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;

namespace Ranorex.Plugin.Mobile.Discovery
{
    internal class UsbDiscoveryService : SyncToAsyncDiscoveryWrapper
    {
        public delegate IList<string> GetDeviceSerialsDelegate();
        delegate EndpointInformation EndpointInformationCreator(string s, int discoveryPort);
        delegate bool Predicate(string s);

        public UsbDiscoveryService(IToolRunner toolRunner)
        {
            ToolRunner = toolRunner ?? throw new System.ArgumentNullException(nameof(toolRunner));
        }

        IToolRunner ToolRunner { get; set; }

        protected override IList<IRemoteEndpointInformation> DiscoverInternal()
        {
            // Example: serials "abc123" and "emulator-5554" yield "USB-abc123" over Usb and
            // "emulator-5554" over Emulator, with USB devices listed first.
            var allSerials = ToolRunner.GetDeviceSerials();
            var usbDeviceSerials = GetUsbDeviceSerials(allSerials);
            var emulatorSerials = GetEmulatorSerials(allSerials);

            var usbDevices = GetDevices(usbDeviceSerials, UsbDeviceFromSerial);
            var emulators = GetDevices(emulatorSerials, EmulatorFromSerial);

            usbDevices.AddRange(emulators);
            return usbDevices;
        }

        private static EndpointInformation UsbDeviceFromSerial(string serial, int discoveryPort)
        {
            // Metadata holds the bare serial, so it stays available apart from the prefixed
            // display name.
            return new EndpointInformation("USB-" + serial, "127.0.0.1", discoveryPort,
                EndpointInformation.DefaultDevicePort, true, false, Platform.GetAndroidDefault(), RemoteConnectionType.Usb, serial);
        }

        private static EndpointInformation EmulatorFromSerial(string serial, int discoveryPort)
        {
            return new EndpointInformation(serial, "127.0.0.1",
                discoveryPort, EndpointInformation.DefaultDevicePort, true, false, Platform.GetAndroidDefault(), RemoteConnectionType.Emulator, serial);
        }

        /// <summary>
        /// Every endpoint gets the default discovery port; the creator decides name and connection
        /// type.
        /// </summary>
        private static List<IRemoteEndpointInformation> GetDevices(IList<string> serials, EndpointInformationCreator c)
        {
            var epis = new List<IRemoteEndpointInformation>();
            foreach (var serial in serials) {
                var info = c(serial, EndpointInformation.DefaultDiscoveryPort);
                epis.Add(info);
            }

            return epis;
        }

        private static IList<string> GetEmulatorSerials(IList<string> serials)
        {
            return GetSerials(serials, s => IsEmulator(s));
        }

        private static IList<string> GetUsbDeviceSerials(IList<string> serials)
        {
            return GetSerials(serials, s => !IsEmulator(s));
        }

        private static IList<string> GetSerials(IList<string> serials, Predicate p)
        {
            var filtered = new List<string>();
            foreach (var s in serials) {
                if (p(s))
                    filtered.Add(s);
            }

            return filtered;
        }

        /// <summary>
        /// A substring test, so a serial containing "emulator" anywhere counts, and the match is
        /// case-sensitive.
        /// </summary>
        private static bool IsEmulator(string deviceSerial)
        {
            return deviceSerial.IndexOf("emulator") >= 0;
        }
    }
}
