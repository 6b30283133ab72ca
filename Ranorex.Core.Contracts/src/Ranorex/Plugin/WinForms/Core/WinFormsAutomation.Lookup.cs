using System;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
    public sealed partial class WinFormsAutomation
    {
        /// <summary>
        /// The control that owns the handle, or the child control with that handle found through
        /// the open forms; null if there is none.
        /// </summary>
        private static Control GetControl(IntPtr handle)
        {
            return Control.FromHandle(handle) ?? TryGetControlFromOpenForms(handle);
        }
    }
}
