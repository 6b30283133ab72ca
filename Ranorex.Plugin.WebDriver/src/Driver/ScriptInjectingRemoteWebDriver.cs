/*
 * Wraps another remote web driver and passes every member straight through to it, except
 * ExecuteJavascript. ExecuteJavascript first makes sure the page has the automation API object
 * window.RxWdAutoApi before it runs the caller's script. The check and the caller's script travel
 * together in one call. Only when the page reports the API missing is the stored automation script
 * sent, prefixed to the caller's script, so the API is injected again whenever it is absent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenQA.Selenium;
using OpenQA.Selenium.DevTools;
using OpenQA.Selenium.Interactions;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Driver
{
    internal sealed class ScriptInjectingRemoteWebDriver : IRemoteWebDriver
    {
        /// <summary>
        /// Sentinel that the guard script returns when the API is absent; the GUID part keeps an
        /// ordinary script result from being mistaken for it.
        /// </summary>
        internal const string RxInjectMissing = "rx-missing:606163BA-E441-416C-949F-177057FA3FCA";
        private readonly IRemoteWebDriver driver;
        /// <summary>
        /// Script source that defines window.RxWdAutoApi; ExecuteJavascript prepends it only on
        /// demand.
        /// </summary>
        private readonly string automationScript;

        public ScriptInjectingRemoteWebDriver (IRemoteWebDriver driver, string automationScript)
        {
            this.driver = driver.CheckNotNull(nameof(driver));
            this.automationScript = automationScript.CheckNotNull(nameof(automationScript));
        }

        public BrowserId BrowserId { get { return driver.BrowserId; } }
        public IDriverCapabilities Capabilities { get { return driver.Capabilities; } }
        public WindowHandle CurrentWindowHandle { get { return driver.CurrentWindowHandle; } }
        public IWebDriver Driver { get { return driver.Driver; } }

        public void CloseWindow (WindowHandle handle)
        {
            driver.CloseWindow(handle);
        }

        /// <summary>
        /// We check if the script exists. If not we inject it (with script).
        /// </summary>
        public object ExecuteJavascript(string script)
        {
            // The caller's script sits inside the else branch, so a 'return' in it still becomes
            // the result of the whole script body. When the API is absent, none of the caller's
            // script runs and the sentinel comes back instead.
            string scriptChecking = $"if (!window.RxWdAutoApi) {{ return '{RxInjectMissing}' }} else {{ {script} }}";
        
            object result = driver.ExecuteJavascript(scriptChecking);
            // Equals on the returned object compares it with the sentinel string by value; a null
            // result, from a script that returned nothing, never triggers injection.
            if (result != null && result.Equals(RxInjectMissing))
            {
                // The semicolon separates the injected API definition from the caller's statement
                // so both run in one call; the result of this second call is returned as is, with
                // no further check.
                string injectWithScript = automationScript + ";" + script;
                return driver.ExecuteJavascript(injectWithScript);
            }
            return result;
        }

        public IEnumerable<WindowHandle> GetWindowHandles ()
        {
            return driver.GetWindowHandles();
        }

        public Bitmap GetScreenshot ()
        {
            return driver.GetScreenshot();
        }

        public void GoToUrl (string url)
        {
            driver.GoToUrl(url);
        }

        public void SwitchToWindow(WindowHandle handle)
        {
            driver.SwitchToWindow(handle);
        }

        public void SwitchToFrame (By selector)
        {
            driver.SwitchToFrame(selector);
        }

        public void SwitchToParent ()
        {
            driver.SwitchToParent();
        }

        public void SwitchToAlert ()
        {
            driver.SwitchToAlert();
        }

        public bool IsAlertPresent ()
        {
            return driver.IsAlertPresent();
        }

        public IAlert GetAlert ()
        {
            return driver.GetAlert();
        }

        public void MaximizeCurrentWindow ()
        {
            driver.MaximizeCurrentWindow();
        }

        public IWebElement FindElementByRxId (string rxId)
        {
            return driver.FindElementByRxId(rxId);
        }

        public void DeleteRemoteSession ()
        {
            driver.DeleteRemoteSession();
        }

        public DevToolsSession GetDevToolsSession ()
        {
            return driver.GetDevToolsSession();
        }

        public void ExecuteNativeAction (Action<Actions> operation)
        {
            driver.ExecuteNativeAction(operation);
        }
    }
}
