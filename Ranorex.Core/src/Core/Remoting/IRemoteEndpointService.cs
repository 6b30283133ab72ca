using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remoting
{

  /// <summary>
  /// A service for dealing with endpoint importing, persisting and usage
  /// </summary>
  public interface IRemoteEndpointService
  {
    /// <summary>
    /// This event is raised whenever the list of <code>AllKnownEndpoints</code> changes, regardless
    /// if it is an <code>IRemoteEndpoint</code> is added, removed or changed
    /// </summary>
    event EventHandler EndpointsChangedEvent;

    /// <summary>
    /// The connect timeout that is used by the IRemoteEndpointService for opening new connections
    /// </summary>
		System.TimeSpan ConnectTimeout {  get;  }

    /// <summary>
    /// A list of all endpoints the IRemoteEndpointService knows about. The list is updated regularly
    /// by the IRemoteEndpointService and contents might change over time.
    /// </summary>
    ICollection<IRemoteEndpoint> AllKnownEndpoints { get; }

    /// <summary>
    /// Returns the endpoint that matches the endpoint info. This is useful to re-gain an endpoint that was
    /// previously persited e.g. in the GUI.
    /// </summary>
    /// <param name="info">Info about the endpoint</param>
    /// <returns>The endpoint represented by the infos. Null if there is no endpoint</returns>
    IRemoteEndpoint GetRemoteEndpointFromInfo(IRemoteEndpointInformation info);

    /// <summary>
    ///  Returns the endpoint that matches the provided display name, or null if its not found
    /// </summary>
    /// <param name="displayName">The display name of the endpoint</param>
    IRemoteEndpoint GetByDisplayName(string displayName);

    /// <summary>
    /// Returns true if the remote endpoint for the information exists
    /// </summary>
    /// <param name="info">Info about the endpoint to check for</param>
    /// <returns>True if its present in this instance, false otherwise</returns>
    bool Exists(IRemoteEndpointInformation info);

    /// <summary>
    /// Sends a refresh request to all endpoint sources. This tells them to discard
    /// any information they might have about the available endpoints, and refetch.
    /// 
    /// One typical example for this would be to rediscover devices.
    /// </summary>
    void Refresh();
		
    /// <summary>
    /// Adds a remote device to the list of known endpoints that will be persisted.
    /// Information may later be refreshed through the discovery mechanism. 
    /// </summary>
    /// <param name="name">Friendly name of the device</param>
    /// <param name="platform">Platform on which the device is running</param>
    /// <param name="type">Type of connection (e.g. WLAN)</param>
    /// <param name="address">Device address (IP)</param>
    IRemoteEndpoint AddDevice(string name, RemotePlatform platform, RemoteConnectionType type, string address);

    /// <summary>
    /// Adds a remote device to the list of known endpoints that will be persisted.
    /// Information may later be refreshed through the discovery mechanism. 
    /// </summary>
    /// <param name="name">Friendly name of the device</param>
    /// <param name="platform">Platform on which the device is running</param>
    /// <param name="type">Type of connection (e.g. WLAN)</param>
    /// <param name="address">Device address (IP)</param>
    /// <param name="devicePort">Port on which the companion app (server) is listening</param>
    /// <param name="discoveryPort">Port for discovery requests</param>
    IRemoteEndpoint AddDevice(string name, RemotePlatform platform, RemoteConnectionType type, string address, int devicePort, int discoveryPort);
		
		/// <summary>
		/// Creates a control that conforms with the interface T
		/// </summary>
		/// <typeparam name="T">The interface type</typeparam>
		/// <returns>An instance that conforms to T or null</returns>
		T CreateControl<T>();
    
    /// <summary>
    /// Resolve a remote service for given interface.
    /// </summary>
    T Resolve<T>();
    
    /// <summary>
    /// Install and start RxBrowser on the device described through the passed discovery information.
    /// If Rx browser is already running, it will be shut down before starting a new process.
    /// Most basic communication failures such as no or wrong permissions are blocking and will
    /// will case an exception. More advanced communication problems will be reported asynchronously
    /// through the failed callback.
    /// </summary>
    void InstallRxBrowser(IRemoteEndpointInformation info, DeployProcessChangedDelegate progress, Action<Exception> onFailed);
  }
}
