using System;
using System.CodeDom;
using System.Collections.Generic;
using Ranorex.Core.Messaging;

namespace Ranorex.Core.Remoting
{
  /// <summary>
  /// ITools 2 is the new Tooling API which abstracts away connection types TCP/USB so that consumers
  /// of the API do not need to care about this. Internally this sidesteps much of the quircky
  /// RxTool code generation, by building the necessary commandline directly 
  /// </summary>
  public interface ITools
  {
    /// <summary>
    /// Retrieve information about the devices connected to the system
    /// </summary>
    /// <returns>A list of device infos</returns>
    IList<IRemoteEndpointInformation> GetDeviceInfos();

    /// <summary>
    /// Lists not system related applications installed the device. The app info can be used
    /// to connect to a specific application if its install data is present.
    /// </summary>
    /// <param name="deviceInfo">Device informations to talk to the device</param>
    /// <returns>The list of found device infos or an empty diction if nothing was found</returns>
    IList<AppInformation> GetDeviceApps(IRemoteEndpointInformation deviceInfo);

    /// <summary>
    /// Run an application instrumentation
    /// </summary>
    /// <param name="options">The options, which should at least have the instrument options set</param>
    /// <param name="progressCallback">Delegate to track progress, parameters are % and the current part, never <c>null</c>.</param>
    /// <param name="messageCallback">Delegate to handle messages, never <c>null</c>.</param>
    void Instrument(IOptions options, Action<int, string> progressCallback, Action<Message> messageCallback);
  }
}
