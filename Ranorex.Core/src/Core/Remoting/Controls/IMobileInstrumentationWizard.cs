using System;
using System.Windows.Forms;

namespace Ranorex.Core.Remoting.Controls
{
  /// <summary>
  /// Control for using the Mobile Instrumentation Wizard.
  /// </summary>
  internal interface IMobileInstrumentationWizard
  {
    /// <summary>
    /// Starts the wizard for the given control and endpoint.
    /// </summary>
    /// <param name="c">The control the wizard is started for</param>
    /// <param name="info">Information about the endpoint</param>
    /// <param name="onCloseCallback">Called when the wizard is closed</param>
    void StartForControl(Control c, IRemoteEndpointInformation info, Action onCloseCallback);
  }
}
