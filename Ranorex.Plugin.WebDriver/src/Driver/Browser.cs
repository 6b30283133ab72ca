using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs;
using OpenQA.Selenium;
using OpenQA.Selenium.DevTools;
using static Ranorex.Core.BaseServices;
using Ranorex.Plugin.DomUpdate;
using Ranorex.Plugin.Integrate;
using NLog;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    ///     Represents a browser.
    /// </summary>
    internal sealed class Browser : IBrowser
    {
        public event EventHandler<EventArgs> Disposed;

        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly BrowserId id;
        private Name name;
        private string version;
        private IRemoteWebDriver driver;
        private bool disposed;
        private WindowHandle activeWindowHandle;

        #endregion

        #region Private members

        private readonly IDictionary<WindowHandle, IDocument> documents = new ConcurrentDictionary<WindowHandle, IDocument>();
        private readonly ConcurrentBag<WindowHandle> closedDocuments = new ConcurrentBag<WindowHandle>();

        private IWebDriverConfig config;

        #endregion

        /// <summary>
        /// The underlying web driver used to communicate.
        ///
        /// Check <see cref="Valid"/> before using.
        /// </summary>
        public IWebDriver Driver => driver.Driver;

        /// <summary>
        ///     Initialization.
        /// </summary>
        public Browser(BrowserId id, IRemoteWebDriver driver, IWebDriverConfig config)
        {
            this.id = id.CheckNotNull("id");
            this.driver = driver.CheckNotNull("driver");

            this.config = config.CheckNotNull("config");
        }


        #region IBrowser method implementations

        public BrowserId Id => id;

        /// <summary>
        /// Returns <code>true</code> if the underlying web driver has not been disposed jet, <code>false</code>
        /// otherwise. All references to objects of this type become invalid if Dispose was being called.
        /// </summary>
        public bool Valid => !disposed;

        /// <summary>
        /// The name of the reported browser name.
        /// </summary>
        public Name Name => name ?? new Name("invalid");

        /// <summary>
        /// The version of the browser.
        /// </summary>
        public string Version => version ?? string.Empty;

        /// <inheritdoc cref="IBrowser"/>
        public IEnumerable<IDocument> Documents => documents.Values.ToList();

        /// <summary>
        /// Disposes this browser. A call to any other methode after calling this method leads to
        /// undefined behavior. 
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            foreach (var d in documents.Values)
            {
                d.Disposed -= HandleDocumentDisposed;
            }
            foreach (var d in documents.Values)
            {
                d.Dispose();
            }
            documents.Clear();

            try
            {
                Disposed?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                driver = null;
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Returns true if the specified document is the active one.
        /// </summary>
        /// <param name="document"> The document to check for being the active one.</param>
        public bool IsActiveDocument(IDocument document)
        {
            return document.Handle.Equals(activeWindowHandle);
        }

        /// <inheritdoc cref="IApplication"/>
        public void KillRemote()
        {
            CheckNotDisposed();
            driver.DeleteRemoteSession();
        }

        /// <summary>
        ///     Updates the browser and associated documents.
        /// </summary>
        public void Update()
        {
            Threading.DebugAssertNotMainThread();
            Logger.Debug($"Updating browser {this}.");
            CheckNotDisposed();

            // Fetch at least name and version once
            if (name == null)
            {
                name = driver.TryExecute(d => d.Capabilities.BrowserName);
            }
            if (version == null)
            {
                version = driver.TryExecute(d => d.Capabilities.BrowserVersion);
            }

            // active tab may be null if it has been closed intentionally
            activeWindowHandle = driver.TryExecute(d => d.CurrentWindowHandle);

            var handles = new List<WindowHandle>();
            if (config.BrowserTabAutomation)
            {
                handles.AddRange(driver.GetWindowHandles());
            }
            else if (activeWindowHandle != null)
            {
                handles.Add(activeWindowHandle);
            }

            // Remove deleted ones
            RemoveNotExistingAnymore(documents, handles);
            var handlesWithoutDocument = GetHandlesWithoutDocuments(documents, handles);
            AddNewDocuments(handlesWithoutDocument);
        }

        // source: https://github.com/SeleniumHQ/selenium/blob/trunk/dotnet/src/webdriver/DevTools/DevToolsSession.cs
        public DevToolsSession GetDevToolsSession()
        {
            CheckNotDisposed();
            return driver.TryExecute(d => d.GetDevToolsSession());
        }

        /// <inheritdoc cref="IBrowser"/>
        public Bitmap GetScreenshot()
        {
            return ActiveDocument?.Screenshot;
        }
        
        public override string ToString()
        {
            return "WebDriverBrowser " + id;
        }

        #endregion

        #region private methods

        private static void RemoveNotExistingAnymore(IDictionary<WindowHandle, IDocument> documents, IEnumerable<WindowHandle> handles)
        {
            documents.RemoveAll(key => !handles.Contains(key));
        }

        private static IEnumerable<WindowHandle> GetHandlesWithoutDocuments(IDictionary<WindowHandle, IDocument> documents, IEnumerable<WindowHandle> handles)
        {
            return handles.Where(h => !documents.Keys.Contains(h)).ToList();
        }

        /// <summary>
        /// For all given handles, the associated document is created and added as new document. 
        /// </summary>
        /// <param name="handlesWithoutDocument">The handles for which documents are to be created.</param>
        private void AddNewDocuments(IEnumerable<WindowHandle> handlesWithoutDocument)
        {
            var documents = handlesWithoutDocument.Select(h => CreateDocument(h));
            foreach (var document in documents)
            {
                AddDocument(document);
            }
        }

        private void AddDocument(IDocument document)
        {
            document.Disposed += HandleDocumentDisposed;
            documents.Add(document.Handle, document);
        }

        private void HandleDocumentDisposed(object sender, EventArgs e)
        {
            var document = (IDocument)sender;
            document.Disposed -= HandleDocumentDisposed;
            documents.Remove(document.Handle);
            closedDocuments.Add(document.Handle);
            Dispose();
        }

        private IDocument CreateDocument(WindowHandle windowHandle)
        {
            var domUpdateStrategy = new DomUpdateStrategy(driver, config, windowHandle);
            return new Document(domUpdateStrategy, windowHandle, driver);
        }

        private Browser CheckNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(Localization.ErrorObjectDisposed);
            }
            return this;
        }

        private IDocument ActiveDocument
        {
            get
            {
                if (activeWindowHandle != null && !closedDocuments.Contains(activeWindowHandle))
                {
                    return documents[activeWindowHandle];
                }
                return null;
            }
        }

        #endregion
    }
}
