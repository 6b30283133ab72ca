using System.Windows.Forms;

namespace Ranorex.Core.Remoting.Controls
{
  /// <summary>
  /// Indicates a Control
  /// </summary>
  public interface IRemoteControl
  {
    /// <summary>
    /// Gets the control.
    /// </summary>
    /// <value>The control.</value>
    Control Control { get; }
  }
}
