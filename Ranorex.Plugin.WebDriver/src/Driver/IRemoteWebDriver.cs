/*
 * Describes one remote WebDriver session. It combines script execution and rxid lookup from its
 * two base interfaces with navigation, window, frame and alert switching, screenshots, DevTools
 * access, closing windows, deleting the remote session and native input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenQA.Selenium;
using OpenQA.Selenium.DevTools;
using OpenQA.Selenium.Interactions;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// A session on a remote web driver.
    /// </summary>
    internal interface IRemoteWebDriver : IScriptable, ILocatable
    {
        BrowserId BrowserId { get; }
        IDriverCapabilities Capabilities { get; }
        /// <summary>
        /// The window that later frame, alert and script calls act on; SwitchToWindow changes it.
        /// </summary>
        WindowHandle CurrentWindowHandle { get; }
        IWebDriver Driver { get; }

        void GoToUrl(string url);
        IEnumerable<WindowHandle> GetWindowHandles();
        void CloseWindow(WindowHandle handle);
        Bitmap GetScreenshot();
        DevToolsSession GetDevToolsSession();
        void SwitchToWindow(WindowHandle handle);
        void SwitchToFrame(By selector);
        void SwitchToParent();
        void SwitchToAlert();
        bool IsAlertPresent();
        IAlert GetAlert();
        void MaximizeCurrentWindow();
        void DeleteRemoteSession();
        /// <summary>
        /// The callback receives a Selenium Actions builder for composing input sequences on this
        /// session.
        /// </summary>
        void ExecuteNativeAction(Action<Actions> operation);
    }
}
