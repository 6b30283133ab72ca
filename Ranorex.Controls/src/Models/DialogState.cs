/*
 * Carries the selections made in a dialog: browser and URL, desktop application, remote device and
 * app, plus free-form Metadata. Technology stays None until one is chosen.
 */
using System.Collections.Generic;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Models
{
  internal sealed class DialogState
  {
    public BrowserInfo ChoosenBrowser { get; set; }
    public string ChoosenUrl { get; set; }
    public bool ResetInitialState { get; set; }
    public DesktopAppInfo ChoosenApplication { get; set; }
    public IRemoteEndpointInformation ChoosenDevice { get; set; }
    public AppInformation ChoosenApp { get; set; }
    public Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public Technology ChoosenTechnology { get; set; } = Technology.None;
  }
}
