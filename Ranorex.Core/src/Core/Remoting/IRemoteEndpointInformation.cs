using System.Net;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Interface for remote platform information.
    /// </summary>
    public interface IRemoteEndpointInformation
    {
        /// <summary>Communication type between Ranorex Studio and remote platform.</summary>
        RemoteConnectionType ConnectionType { set; get; }

        /// <summary>Display name.</summary>
        string DisplayName { set; get; }

        /// <summary>Remote network settings IPAddress.</summary>
        IPAddress Address { set; get; }

        /// <summary>Host or IP address</summary>
        string Host { get; }

        /// <summary>Remote network settings Port.</summary>
        int Port { set; get; }

        /// <summary>Remote port to perform the discovery.</summary>
        int DiscoveryPort { set; get; }

        /// <summary>Flag if device is discoverable.</summary>
        bool IsDiscoverable { get; set; }

        /// <summary>Is remote platform information enabled.</summary>
        bool Enabled { get; set; }

        /// <summary>RemotePlatform of remote machine.</summary>
        Platform Platform { get; set; }

        /// <summary>Version text.</summary>
        string VersionText { get; }

        /// <summary>
        ///  Additional metadata information for the remote platform, e.g. MAC addresses of network interfaces.
        /// </summary>
        string Metadata { get; set; }

        bool AllFieldsEqual(IRemoteEndpointInformation epi);

        IRemoteEndpointInformation Copy();

        string ToString();
    }
}
