using System;
using System.Threading.Tasks;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Interface for WebView2 lifecycle and interaction management.
    /// Handles initialization, navigation, JavaScript communication, and resource cleanup.
    /// </summary>
    public interface IWebView2Manager
    {
        /// <summary>
        /// Initializes the WebView2 control asynchronously.
        /// Must be called before any other operations.
        /// </summary>
        /// <returns>Task that completes when WebView2 is fully initialized</returns>
        Task InitializeAsync();

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="url">The URL to navigate to</param>
        /// <returns>Task that completes when navigation starts</returns>
        Task NavigateAsync(string url);

        /// <summary>
        /// Disposes WebView2 resources asynchronously.
        /// </summary>
        /// <returns>Task that completes when disposal is finished</returns>
        Task DisposeAsync();

        /// <summary>
        /// Executes JavaScript code in the WebView2 context.
        /// </summary>
        /// <param name="script">JavaScript code to execute</param>
        /// <returns>Task containing the result of the script execution as a string</returns>
        Task<string> ExecuteScriptAsync(string script);

        /// <summary>
        /// Notifies the WebView2 that the parent window position has changed.
        /// Call this when the HwndHost is repositioned or resized.
        /// </summary>
        void NotifyParentWindowPositionChanged();

        /// <summary>
        /// Event raised when navigation is starting.
        /// </summary>
        event EventHandler NavigationStarting;

        /// <summary>
        /// Event raised when a web message is received from JavaScript.
        /// </summary>
        event EventHandler WebMessageReceived;
    }
}
