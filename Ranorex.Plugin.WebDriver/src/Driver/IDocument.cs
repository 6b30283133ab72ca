/*
 * Describes one browser window or tab as a document: its handle, driver, URL, rectangle, scroll
 * offset, cached screenshot and top-level elements, with operations for navigation, frames,
 * alerts, script execution, styles and attributes. DOM and screenshot refreshes are requested
 * separately from the reads that consume them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenQA.Selenium;
using Ranorex.Common.Types;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// A document (window or tab) of a browser.
    /// </summary>
    internal interface IDocument : IDisposable
    {
        event EventHandler<EventArgs> Disposed;

        WindowHandle Handle { get; }
        IRemoteWebDriver Driver { get; }
        Rectangle ElementRectangle { get; }
        string Url { get; }
        Opt<Name> Tag { get; }
        Opt<Name> Id { get; }
        IEnumerable<IDocElement> Children { get; }
        /// <summary>
        /// The element wrapper clones this bitmap for root captures and cuts element regions
        /// straight out of it.
        /// </summary>
        Bitmap Screenshot { get; }
        /// <summary>
        /// Subtracted from the body element's rectangle by the element wrapper, because the body
        /// rectangle is measured on the document size and ignores scrolling.
        /// </summary>
        Size ScrollOffset { get; }

        object TryGetAttribute(Name attribute);
        bool Equals(IDocument otherDocument);
        void UpdateScreenshot();
        /// <summary>
        /// The element wrapper calls this after every action, attribute write, touch or key press
        /// that may change the page.
        /// </summary>
        void RequestDomUpdate();
        /// <summary>
        /// Called by the element wrapper after an action only when UpdateScreenshotAfterInvalidate
        /// is switched on in the configuration.
        /// </summary>
        void RequestScreenshotUpdate();
        void EnsureDomUpToDate();
        void Highlight(TimeSpan duration);
        IEnumerable<string> GetSupportedPropertiesAndAttributes();
        void EnsureVisible();
        object ExecuteJavascript(string script);
        object GetStyle(string name);
        void SetStyle(string name, string value);
        string GetHtml();
        bool IsEqual(IDocElement e);
        void Focus();
        void SetAttribute(string name, string value);
        void GoToUrl(string url);
        void MaximizeCurrentWindow();
        void SwitchToFrame(By selector);
        void SwitchToParent();
        void CloseBrowser();
        void MoveTo(TouchEvent evt);
        IAlert GetAlert();
    }
}
