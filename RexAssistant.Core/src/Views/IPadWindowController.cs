using System;

namespace RexAssistant.Core.Views
{
    /// <summary>
    /// Controls window-level dock/undock/close operations for the RexAssistant pad.
    /// </summary>
    public interface IPadWindowController
    {
        /// <summary>
        /// Undocks the pad from its current dock position and floats it as a separate window.
        /// </summary>
        void UndockWindow();

        /// <summary>
        /// Docks the pad back into its dock position.
        /// </summary>
        void RedockWindow();

        /// <summary>
        /// Closes the pad.
        /// </summary>
        void CloseWindow();

        /// <summary>
        /// Gets whether the pad is currently floating (undocked).
        /// Returns <c>null</c> when the state is unknown.
        /// </summary>
        bool? IsFloating { get; }

        /// <summary>
        /// Raised when the pad transitions between docked and floating states.
        /// </summary>
        event EventHandler? DockStateChanged;
    }
}
