/*
 * Declares one browser session on an endpoint, with its WebDriver, identity, name, version and
 * open documents, and operations to refresh it, end the remote side, take screenshots or open a
 * DevTools session; a Disposed event lets holders learn when the session goes away.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenQA.Selenium;
using OpenQA.Selenium.DevTools;
using Ranorex.Common.Types;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// A browser session of an endpoint with its documents.
    /// </summary>
    internal interface IBrowser : IDisposable
    {
        event EventHandler<EventArgs> Disposed;

        IWebDriver Driver { get; }
        BrowserId Id { get; }
        bool Valid { get; }
        Name Name { get; }
        string Version { get; }
        IEnumerable<IDocument> Documents { get; }

        bool IsActiveDocument(IDocument document);
        void KillRemote();
        void Update();
        DevToolsSession GetDevToolsSession();
        Bitmap GetScreenshot();
    }
}
