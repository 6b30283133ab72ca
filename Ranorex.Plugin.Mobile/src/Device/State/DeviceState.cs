/*
 * Holds one snapshot of a device's connection state: its state id, the open device and app
 * channels, the active app and the list of Ranorex-compatible apps. Each constructor chains to the
 * simpler one, so the app list starts empty unless a caller passes its own.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.State
{
   class DeviceState : IDeviceState
   {
      public static readonly List<AppInformation> NoApps = new List<AppInformation>();

      public DeviceState(DeviceStateId id)
      {
         this.RanorexCompatibleApps = new List<AppInformation>();
         this.Id = id;
      }

      public DeviceState(DeviceStateId id, IDeviceLogicChannel channel, List<AppInformation> ranorexCompatibleApps)
         : this(id)
      {
         this.DeviceChannel = channel;
         this.RanorexCompatibleApps = ranorexCompatibleApps;
      }

      public DeviceState(DeviceStateId id, IDeviceLogicChannel deviceChannel, List<AppInformation> ranorexCompatibleApps,
                         IAppLogicChannel appChannel, AppInformation activeApp)
         : this(id, deviceChannel, ranorexCompatibleApps)
      {
         AppChannel = appChannel;
         ActiveApp = activeApp;
      }

      public DeviceStateId Id { get; set; }

      public IDeviceLogicChannel DeviceChannel { get; private set; }
      public IAppLogicChannel AppChannel { get; private set; }
      public AppInformation ActiveApp { get; private set; }
      public List<AppInformation> RanorexCompatibleApps { get; private set; }
      public Platform RuntimePlatformInfo { get; set; }
      public Exception Error { get; set; }

      /// <summary>
      /// Disposes the channel and clears the property, so a second call does nothing.
      /// </summary>
      public void CloseAppChannel()
      {
         if (AppChannel != null)
         {
            AppChannel.Dispose();
            AppChannel = null;
         }
      }

      /// <summary>
      /// Same pattern as CloseAppChannel: dispose once, then clear, so repeated calls do nothing.
      /// </summary>
      public void CloseDeviceChannel()
      {
         if (DeviceChannel != null)
         {
            DeviceChannel.Dispose();
            DeviceChannel = null;
         }
      }

      /// <summary>
      /// Replaces the app list only when a device channel is open and Id is Idle or later in
      /// DeviceStateId's order; otherwise the previous list stays.
      /// </summary>
      public void UpdateAppList()
      {
         if (DeviceChannel != null && Id >= DeviceStateId.Idle)
         {
            RanorexCompatibleApps = DeviceChannel.GetInstalledAppsList();
         }
      }
   }
}
