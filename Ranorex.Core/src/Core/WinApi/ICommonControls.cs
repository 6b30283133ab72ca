using System;
using System.Drawing;
using Ranorex.Core.Injection;

namespace Ranorex.Core
{
    /// <summary>
    /// Access to the Windows common controls of another process (see <see cref="CommonControlsFactory"/>).
    /// </summary>
    internal interface ICommonControls
    {
        /// <summary>Gets the rectangle of a toolbar button, relative to the toolbar's client area.</summary>
        bool GetToolBarItemRect(IntPtr toolbarHandle, int index, out Rectangle rect);

        /// <summary>Gets the name of the Windows Forms control of the window, or null.</summary>
        string GetControlName(IntPtr handle);

        /// <summary>
        /// Injects the managed endpoint into the process of the window for the process <paramref name="callerProcessId"/>
        /// (see <see cref="Injector"/>) and connects to it.
        /// </summary>
        Result<IDotNetThingy> InjectManagedEndpoint(IntPtr hwnd, int callerProcessId, Injector.InjectionFlags injectionFlags);
    }
}
