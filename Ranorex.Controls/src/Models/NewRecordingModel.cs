/*
 * Holds the state behind the new recording wizard: histories of recent desktop applications and
 * URLs kept in a key-value store, the browsers offered for web recording, and the connected mobile
 * devices with their apps. The constructor loads the histories, and Save writes them back trimmed
 * to fixed maximum lengths. Device and app lists are queried from the remote service on each call
 * rather than cached. TrySave wraps Save so that a failure is reported through the IDE's error
 * handler instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.BaseServices;
using Ranorex.Core.Config;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Domain;
using Ranorex.Core.Utils.Xml;
using Ranorex.Libs.Domain;

namespace Ranorex.Controls.Models
{
  internal sealed class NewRecordingModel : INewRecordingModel
  {
    /// <summary>
    /// History limits applied only in Save; the in-memory lists can grow beyond them while the
    /// wizard is open.
    /// </summary>
    static readonly int maxApplicationsInHistory = 4;
    static readonly int maxUrlsInHistory = 8;

    readonly IKeyValueStore store;

    public NewRecordingModel (IKeyValueStore store)
    {
      this.store = store;
      // Load runs first so that Applications and Urls are set before any caller can reach them.
      Load ();
      Browsers = GetBrowserInfos (BrowserRequirements.IsAvailableOnSystem);
    }

    public List<DesktopAppInfo> Applications { get; set; }

    public List<string> Urls { get; set; }

    public List<BrowserInfo> Browsers { get; private set; }

    /// <summary>
    /// Builds a new list on every read, so repeated reads may differ as devices connect or
    /// disconnect.
    /// </summary>
    public List<IRemoteEndpointInformation> Devices { get { return GetAllDevicesCopy (); } }

    public static List<BrowserInfo> GetBrowserInfos (BrowserRequirements requirements)
    {
      List<BrowserInfo> browsers = new List<BrowserInfo> {
          new BrowserInfo { DisplayName = "Internet Explorer", LaunchTag = "IE", WhitelistProcessName = "iexplore", WizardImage = Images.Onboarding_Ie32 },
          new BrowserInfo { DisplayName = "Firefox", LaunchTag = "firefox", WhitelistProcessName = "firefox", WizardImage = Images.Onboarding_Firefox32 },
          new BrowserInfo { DisplayName = "Chrome", LaunchTag = "chrome", WhitelistProcessName = "chrome", WizardImage = Images.Onboarding_Chrome32 },
          new BrowserInfo { DisplayName = "Chromium", LaunchTag = "chromium", WhitelistProcessName = "chrome", WizardImage = Images.Onboarding_Chromium32 },
          new BrowserInfo { DisplayName = "Edge (Chromium-based)", LaunchTag = "EdgeChromium", WhitelistProcessName = "msedge", WizardImage = Images.Onboarding_EdgeChromium32 }
      };

      // The legacy Edge entry is appended only when Browser.IsEdgeInstalled reports it, so it is
      // always last in the list.
      if (Ranorex.Core.Utils.Domain.Browser.IsEdgeInstalled ())
      {
        browsers.Add (new BrowserInfo { DisplayName = "Edge (legacy)", LaunchTag = "edge", WhitelistProcessName = "MicrosoftEdge", WizardImage = Images.Onboarding_Edge32 });
      }

      return browsers;
    }

    public List<AppInformation> Apps (IRemoteEndpointInformation device)
    {
      // Refreshes the device's compatible apps and keeps only visible ones that are not the
      // RxBrowser app, which GetRxBrowserApp looks up separately.
      return new List<AppInformation> (RemoteServiceLocator.Service.GetRemoteEndpointFromInfo (device)
        .RefreshRanorexCompatibleApps (true).Where (a => a.Visible && a.PlatformName != AppNames.RxBrowser));
    }

    public void Save ()
    {
      // GetRange keeps the first entries, which are the most recent ones because AddUrl inserts at
      // index 0. For example, 10 URLs are saved as the first 8.
      ModelData data = new ModelData
      {
        Applications = Applications.GetRange (0, Math.Min (Applications.Count, maxApplicationsInHistory)),
        Urls = Urls.GetRange (0, Math.Min (Urls.Count, maxUrlsInHistory))
      };
      store.Save<ModelData> (ModelData.Key, data);
    }

    public void TrySave ()
    {
      try
      {
        Save ();
      }
      catch (Exception e)
      {
        Ide.HandleError (Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage (e), CoreResources.ErrorSavingSettings);
      }
    }

    public void Load ()
    {
      // When nothing is stored under the key, an empty new ModelData is used as the default.
      ModelData data = store.Load (ModelData.Key, new ModelData ());
      Applications = data.Applications;
      Urls = data.Urls;
    }

    public void InstallRxBrowser (IRemoteEndpointInformation info, DeployProcessChangedDelegate progress, Action<Exception> onFailed)
    {
      try
      {
        RemoteServiceLocator.Service.InstallRxBrowser (info, progress, onFailed);
      }
      catch (Exception e) when (onFailed != null)
      {
        onFailed (e);
      }
    }

    public AppInformation GetRxBrowserApp (IRemoteEndpointInformation remoteEndpointInformation)
    {
      // Matches the first app whose platform name contains the RxBrowser name, and returns null
      // when there is none.
      return RemoteServiceLocator.Service.GetRemoteEndpointFromInfo (remoteEndpointInformation)
        .RefreshRanorexCompatibleApps (true).FirstOrDefault (a => a.PlatformName.Contains (AppNames.RxBrowser));
    }

    public void AddUrl (string url)
    {
      // Removing before inserting keeps each URL once and moves a repeated one to the front.
      Urls.Remove (url);
      Urls.Insert (0, url);
    }

    public void SetDeviceAsHostIfExists (IRemoteEndpointInformation choosenDevice)
    {
      NewRecodingMobileUtils.EnsureCorrectDeviceOrLocalhost (choosenDevice);
    }

    private static List<IRemoteEndpointInformation> GetAllDevicesCopy ()
    {
      // Only endpoints whose status ranks at DeviceConnected or higher are listed, as their
      // RemoteInfo.
      return RemoteServiceLocator.Service.AllKnownEndpoints.Where (e => (int) e.Status >= (int) ChannelState.DeviceConnected).Select (d => d.RemoteInfo).ToList ();
    }
  }
}
