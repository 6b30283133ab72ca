/*
 * Supports mobile recording by choosing the remote device that acts as the current root, or
 * falling back to localhost. It can also collect the endpoints matching a recording's mobile app
 * launch steps, connect an endpoint to the recorder, and ask the user for a device when a
 * recording resumes. Each path that yields an endpoint passes it through
 * CheckVersionCompatibility, which reports an incompatible device to the user in a message box
 * parented to the owner window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Utils;
using IRemoteEndpoint = Ranorex.Core.Remoting.IRemoteEndpoint;

namespace Ranorex.Controls.Models
{
  internal class NewRecodingMobileUtils
  {
    private readonly IWin32Window owner;

    public NewRecodingMobileUtils (IWin32Window owner) { this.owner = owner; }

    /// <summary>
    /// A null device resets the current root to localhost; otherwise the device's display name
    /// becomes the current root.
    /// </summary>
    public static void EnsureCorrectDeviceOrLocalhost (IRemoteEndpointInformation choosenDevice)
    {
      if (choosenDevice == null)
      {
        RemotePluginService.Instance.ResetCurrentRootToLocalhost ();
      }
      else
      {
        RemotePluginService.Instance.MakeCurrentRoot (new Ranorex.Common.Types.Name (choosenDevice.DisplayName));
      }
    }

    public void EnsureCorrectDeviceOrLocalhostSelected (IRemoteEndpoint ep)
    {
      EnsureCorrectDeviceOrLocalhost(ep.RemoteInfo);
    }

    /// <summary>
    /// Yields at most one endpoint per display name, in the order the recorded items are visited.
    /// For example, two launch steps for the same device add that device once.
    /// </summary>
    public IEnumerable<IRemoteEndpoint> GetDevicesFromRecordTable (RecordTable table)
    {
      var devices = new List<IRemoteEndpoint>();
      foreach (var item in table.RecordedItems)
      {
        if (item is RunMobileAppRecordItem runMobileApp)
        {
          foreach (var ep in RemoteServiceLocator.Service.AllKnownEndpoints)
          {
            // An item whose device name is bound to a variable never contributes a device, because
            // its real target is known only at run time.
            bool priorSelectionNull = runMobileApp.GetBoundVariableName(DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget) == null;
            var deviceDisplayName = RemoveCurrentPrefix(runMobileApp.DeviceDisplayName);
            bool nameEqualAndNotInList = ep.RemoteInfo.DisplayName.Equals(deviceDisplayName) && !devices.Select(e => e.RemoteInfo.DisplayName).ToList().Contains(ep.RemoteInfo.DisplayName);
            bool platformEqual = ep.RunningApp != null && ep.RunningApp.PlatformName == runMobileApp.AppName;
            // Because && stops at the first false value, the compatibility check, and any error
            // box it shows, runs only for endpoints that already match the name and platform.
            if (priorSelectionNull && nameEqualAndNotInList && platformEqual && CheckVersionCompatibility(ep))
            {
              devices.Add(ep);
            }
          }
        }
      }
      return devices;
    }

    public void ConnectEndpointToRecording (IRemoteEndpoint ep)
    {
      ep.EnableEventSynchronization (true);
      // Registering the connector in AllConnectors is what connects the endpoint to recording;
      // event synchronization is switched on before that.
      var connector = new EndpointRecorderConnector (null, ep, false);
      EndpointRecorderConnector.AllConnectors.Add (connector);
    }

    public Opt<IRemoteEndpoint> AskUserToSelectDeviceToResumeRecording ()
    {
      var dlg = new ResumeRecordingSelectDeviceDialog ();
      if (dlg.ShowDialog (owner) == System.Windows.Forms.DialogResult.OK)
      {
        var ep = RemoteServiceLocator.Service.GetRemoteEndpointFromInfo (dlg.Selected);
        // An endpoint whose status ranks below DeviceConnected is reconnected before its
        // compatibility is checked.
        if ((int) ep.Status < (int) ChannelState.DeviceConnected)
        {
          ep.Reconnect ();
        }
        // Returns None both when the user cancels and when the selected device fails the
        // compatibility check.
        if (!CheckVersionCompatibility (ep)) return Opt<IRemoteEndpoint>.None;

        return Ranorex.Common.Types.Opt.From (ep);
      }
      return Opt<IRemoteEndpoint>.None;
    }

    public bool CheckVersionCompatibility (IRemoteEndpoint ep)
    {
      // Only the first reported entry is inspected: if it is an error, a message is shown and
      // false returned, and in every other case the result is true.
      var errors = ep.CheckCompatibility ();
      if (errors.Count > 0)
      {
        var err = errors[0];
        if (err.ErrorType == CompatibilityCheckError.ErrorTypes.Error)
        {
          ControlsUtil.ShowVersionIncompatibilityError (owner, err);
          return false;
        }
      }
      return true;
    }

    private static string RemoveCurrentPrefix (string s)
    {
      return RunMobileAppRecordItem.RemoveCurrentPrefix (s);
    }
  }
}
