/*
 * Describes one device endpoint found by discovery or entered by hand: display name, network
 * identity, discovery and device ports, platform, connection type and flags. The address lives in
 * a private NetworkId that Address, Host, IsResolving and HostAddress read or replace. Of these,
 * only HostAddress takes part in XML serialization, so an address round-trips through its full
 * string form. Equals and GetHashCode use the display name plus connection type, while
 * AllFieldsEqual compares a wider set. Copy and CopyFrom duplicate the same fields and give the
 * target its own NetworkId.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using Ranorex.Common.Data;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Discovery
{
    /// <summary>
    /// Represents the device endpoint information - ip address, display name, etc.
    /// </summary>
    [Serializable]
    public class EndpointInformation : IRemoteEndpointInformation
    {
        public static readonly int IosFallbackDeviceChannelPort = 29999;
        public static readonly int DefaultDiscoveryPort = 31000;
        public static readonly int DefaultDevicePort = 31000;
        public static readonly int[] AuxiliaryDefaultPort = { 31901, 32902, 33903, 34904, 35905, 36906, 37907, 38908, 39909, 40910 };

        /// <summary>
        /// Sets platform and port defaults only; networkId stays unset until the other constructor,
        /// Address or HostAddress assigns it, and Address, Host and ToString read it.
        /// </summary>
        public EndpointInformation()
        {
            Platform = Platform.GetDefault();
            DiscoveryPort = DefaultDiscoveryPort;
            Port = DefaultDevicePort;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so every value set here overrides those
        /// defaults.
        /// </summary>
        public EndpointInformation(string displayname, string host, int discoveryPort, int devicePort, bool enabled, bool discoverable,
            Platform platform, RemoteConnectionType rct, string metadata = "") : this()
        {
            // A null or empty name is rejected; the name is half of the identity used by Equals
            // and GetHashCode.
            if (string.IsNullOrEmpty(displayname))
                throw new ArgumentException("Name cannot be null or empty.", displayname);

            DisplayName = displayname;
            networkId = CreateNetworkId(host);
            DiscoveryPort = discoveryPort;
            Port = devicePort;
            Enabled = enabled;
            IsDiscoverable = discoverable;
            // Always true for endpoints built through this constructor, while the parameterless
            // constructor leaves it false.
            AskForAddressChange = true;
            Platform = platform;
            ConnectionType = rct;
            Metadata = metadata;
        }

        /// <summary>
        /// Shared by all endpoints and read from the plugin configuration on each access.
        /// </summary>
        public static TimeSpan ConnectTimeout
        {
            get
            {
                return MobilePluginConfig.ConnectTimeout.TimeSpan;
            }
        }

        public string Metadata {
            get;
            set;
        }

        public string DisplayName {
            get;
            set;
        }

        public int DiscoveryPort {
            get;
            set;
        } = EndpointInformation.DefaultDiscoveryPort;

        public int Port {
            get;
            set;
        } = EndpointInformation.DefaultDevicePort;

        public RemoteConnectionType ConnectionType {
            get;
            set;
        }

        /// <summary>
        /// Example: an iOS platform whose OSVersionNumber is 16.4 gives "iOS 16.4".
        /// </summary>
        public string VersionText {
            get {
                return string.Format("{0} {1}", this.ReadableOsName, this.Platform.OSVersionNumber);
            }
        }

        /// <summary>
        /// Any platform value other than Android or iOS reads as "Unknown".
        /// </summary>
        public string ReadableOsName {
            get {
                string readableOSName;
                switch (Platform.MobilePlatform) {
                case RemotePlatform.Android:
                    readableOSName = "Android";
                    break;
                case RemotePlatform.Ios:
                    readableOSName = "iOS";
                    break;
                default:
                    readableOSName = "Unknown";
                    break;
                }

                return readableOSName;
            }
        }

        /// <summary>
        /// Left out of XML because HostAddress carries the address in serialized form.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IPAddress Address {
            get {
                return this.networkId.Address;
            }
            // Replaces the whole NetworkId with one built from the address rather than editing the
            // existing one.
            set {
                this.networkId = NetworkId.CreateFromAddress(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Host {
            get {
                return this.networkId.ToString();
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsResolving {
            get {
                return !this.networkId.Resolved;
            }
        }

        /// <summary>
        /// Serialized form of the address: the getter writes the full string and the setter parses
        /// it back into a NetworkId.
        /// </summary>
        public string HostAddress {
            get {
                return networkId.ToFullString();
            }
            set {
                this.networkId = NetworkId.CreateFromAny(value);
            }
        }

        public bool AskForAddressChange {
            get;
            set;
        }

        public Platform Platform {
            get;
            set;
        }

        public bool IsDiscoverable {
            get;
            set;
        }

        public bool Enabled {
            get;
            set;
        }

        /// <summary>
        /// Stricter than Equals: also compares Address, Enabled, IsDiscoverable and mobile
        /// platform, but not ports, metadata or AskForAddressChange.
        /// </summary>
        public bool AllFieldsEqual(IRemoteEndpointInformation epi) {
            return this.DisplayName == epi.DisplayName &&
                this.Address.Equals(epi.Address) &&
                this.Enabled == epi.Enabled &&
                this.IsDiscoverable == epi.IsDiscoverable &&
                this.Platform.MobilePlatform == epi.Platform.MobilePlatform &&
                this.ConnectionType == epi.ConnectionType;
        }

        /// <summary>
        /// Only DisplayName and ConnectionType count, so "USB-abc" over Usb equals another
        /// "USB-abc" over Usb even when their addresses or ports differ.
        /// </summary>
        public override bool Equals(object obj) {
            var other = obj as EndpointInformation;
            if (other == null)
                return false;

            if (string.Equals(this.DisplayName, other.DisplayName))
                return this.ConnectionType.Equals(other.ConnectionType);
            else
                return false;
        }

        /// <summary>
        /// Hashes the same two fields Equals compares, keeping hash-based collections consistent
        /// with Equals.
        /// </summary>
        public override int GetHashCode() {
            return HashHelper.HashCode(DisplayName, ConnectionType);
        }

        public override string ToString()
        {
            // The resource format takes four arguments: a newline, the name, the network id and
            // the device port.
            var format = MobileResources.EndpointInformationFormatString4A;
            return string.Format(format, Environment.NewLine, this.DisplayName, this.networkId, this.Port );
        }

        /// <summary>
        /// The NetworkId is copied so the new endpoint has its own; every other member is assigned
        /// as it is.
        /// </summary>
        public IRemoteEndpointInformation Copy() {
            return new EndpointInformation() {
                networkId = this.networkId.Copy(),
                ConnectionType = this.ConnectionType,
                DisplayName = this.DisplayName,
                Enabled = this.Enabled,
                IsDiscoverable = this.IsDiscoverable,
                Platform = this.Platform,
                DiscoveryPort = this.DiscoveryPort,
                Port = this.Port,
                AskForAddressChange = this.AskForAddressChange,
                Metadata = this.Metadata
            };
        }

        /// <summary>
        /// Overwrites this instance in place with the same fields Copy takes, so existing
        /// references to this object see the new values.
        /// </summary>
        public void CopyFrom(EndpointInformation src) {
            this.networkId = src.networkId.Copy();
            this.DisplayName = src.DisplayName;
            this.Enabled = src.Enabled;
            this.IsDiscoverable = src.IsDiscoverable;
            this.Platform = src.Platform;
            this.DiscoveryPort = src.DiscoveryPort;
            this.Port = src.Port;
            this.AskForAddressChange = src.AskForAddressChange;
            this.Metadata = src.Metadata;
            this.ConnectionType = src.ConnectionType;
        }

        private static NetworkId CreateNetworkId(string host)
        {
           NetworkId id;
           // Falls back to CreateNone(host) when the string cannot be parsed, so construction does
           // not fail on the host value.
           return NetworkId.TryCreateFromAny(host, out id) ? id : NetworkId.CreateNone(host);
        }



        private NetworkId networkId;
    }
}
