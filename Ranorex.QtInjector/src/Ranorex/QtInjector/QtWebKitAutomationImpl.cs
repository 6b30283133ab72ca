/*
 * Keeps the base Qt automation passed at construction; Ping is virtual and does nothing.
 */
using Ranorex.Core;

namespace Ranorex.QtInjector
{
  /// <summary>
  /// Qt WebKit Support.
  /// </summary>
  public partial class QtWebKitAutomationImpl : IQtWebKitAutomation {

    IQtBaseAutomation @base;

    public QtWebKitAutomationImpl(IQtBaseAutomation qtBase)
    {
      @base = qtBase;
    }

    public virtual void Ping()
    {
    }
  }
}
