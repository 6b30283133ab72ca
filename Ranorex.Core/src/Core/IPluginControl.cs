using System;
using System.Windows.Forms;

namespace Ranorex.Core
{
    /// <summary>
    /// Interface of a control provided by a plugin.
    /// </summary>
    public interface IPluginControl : IDisposable
    {
        /// <summary>
        /// Raised when the value of <see cref="Show"/> changed.
        /// </summary>
        event EventHandler<EventArgs> ShowChangedEvent;

        /// <summary>
        /// Gets the control.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets a value indicating whether the control is shown.
        /// </summary>
        bool Show { get; }

        /// <summary>
        /// Updates the control.
        /// </summary>
        void UpdateControl();
    }
}
