using System;
using System.Drawing;
using Ranorex.Core.Injection;

namespace Ranorex.Core
{
    /// <summary>
    /// The common controls access that the BitBridge of a bitness serves to engines of the other bitness
    /// (channel <c>CommonControls_Bridge32/64</c>); the engine's side is <see cref="BridgedCommonControls"/>.
    /// </summary>
    public interface IBitBridgeCommonControls : IpcRemotingService.IPingable
    {
        /// <summary>Gets the rectangle of a toolbar button, relative to the toolbar's client area.</summary>
        bool GetToolBarItemRect(IntPtr toolbarHandle, int index, out Rectangle rect);

        /// <summary>Gets the name of the Windows Forms control of the window, or null.</summary>
        string GetControlName(IntPtr handle);

        /// <summary>
        /// Injects the managed endpoint into the process of the window; the id of that process, whose endpoint the
        /// caller reaches over its native pipe, or the error.
        /// </summary>
        Result<int> InjectManagedEndpoint(IntPtr hwnd, int callerProcessId, Injector.InjectionFlags injectionFlags);
    }
}
