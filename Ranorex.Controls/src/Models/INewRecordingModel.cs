using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Models
{
  /// <summary>
  /// The data the new-recording dialog's pages show and keep: recent applications and addresses, browsers, devices
  /// and their apps.
  /// </summary>
  internal interface INewRecordingModel
  {
    List<DesktopAppInfo> Applications { get; set; }
    List<string> Urls { get; set; }
    List<BrowserInfo> Browsers { get; }
    List<IRemoteEndpointInformation> Devices { get; }
    List<AppInformation> Apps (IRemoteEndpointInformation device);
    void AddUrl (string url);
    void SetDeviceAsHostIfExists (IRemoteEndpointInformation choosenDevice);
    AppInformation GetRxBrowserApp (IRemoteEndpointInformation remoteEndpointInformation);
    void InstallRxBrowser (IRemoteEndpointInformation info, DeployProcessChangedDelegate progress, Action<Exception> onFailed);
  }
}
