using System;

namespace Ranorex
{
    /// <summary>
    /// Handles key events.
    /// </summary>
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    /// <summary>
    /// Handles mouse events.
    /// </summary>
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    /// <summary>
    /// Callback invoked for a repository item of a popup.
    /// </summary>
    public delegate void PopupItemCallback(Ranorex.Core.Repository.RepoItemInfo info, Ranorex.Core.Element target);

    /// <summary>
    /// Callback invoked for a path of a popup.
    /// </summary>
    public delegate void PopupPathCallback(Ranorex.Core.RxPath path, Ranorex.Core.Element target);

    /// <summary>
    /// Options for running an application.
    /// </summary>
    [Flags]
    public enum RunAppFlags
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0,

        /// <summary>
        /// Runs the application without elevation.
        /// </summary>
        NoElevation = 1,
    }
}
