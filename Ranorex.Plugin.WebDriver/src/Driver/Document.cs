/*
 * Represents one browser window, reached through a remote WebDriver, as a document that holds a
 * cached DOM snapshot and screenshot. A DOM update strategy pushes these in through the two
 * callbacks registered in the constructor. OnNewDom deserializes JSON into DomElementData, reads
 * the root's rxid and rebuilds the child list. Url, Id, ScrollOffset and ElementRectangle are read
 * from that cached data, while highlight, style, focus and HTML calls send the cached rxid to the
 * driver. Most operations call CheckNotDisposed first, and equality depends only on the window
 * handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NLog;
using OpenQA.Selenium;
using OpenQA.Selenium.Remote;
using Ranorex.Plugin.Extensions;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Plugin.DomUpdate;

namespace Ranorex.Plugin.Driver
{
    internal class Document : IDocument
    {
        private readonly WindowHandle handle;
        private readonly IRemoteWebDriver driver;
        private readonly IDomUpdateStrategy update;

        public Document(IDomUpdateStrategy update, WindowHandle handle, IRemoteWebDriver driver)
        {
            this.update = update.CheckNotNull("update");
            this.handle = handle.CheckNotNull("handle");
            this.driver = driver.CheckNotNull("driver");
            // From here on the strategy can call OnNewScreenshot and OnNewDom. Until the first DOM
            // arrives, data is an empty DomElementData and children is empty.
            this.update.RegisterOnNewScreenshot(OnNewScreenshot);
            this.update.RegisterOnNewDom(OnNewDom);
        }

        public WindowHandle Handle => handle;

        public IRemoteWebDriver Driver => driver;

        public Rectangle ElementRectangle
        {
            get
            {
                // A height of zero or less counts as unknown, so the size is taken from the
                // wndSize attribute instead.
                var rect = data.ElementRectangle;
                if (rect.Height <= 0)
                {
                    // try read rect from attributes
                    var sizeString = (string)TryGetAttribute("wndSize".ToName());
                    // When there is no wndSize attribute the result is Rectangle.Empty, so the
                    // document reports a 0x0 rectangle.
                    rect = sizeString == null ? Rectangle.Empty : sizeString.ToRectangle();
                }

                // Always start at 0/0.
                return new Rectangle(0, 0, rect.Width, rect.Height);
            }
        }

        public string Url => TryGetAttribute("url".ToName()) as string;

        public Opt<Name> Tag => Opt<Name>.None;

        /// <summary>
        /// Gets the document id.
        /// </summary>
        public Opt<Name> Id
        {
            get
            {
                var id = TryGetAttribute("id".ToName()) as string;
                return id == null ? Opt<Name>.None : id.ToName().ToOpt();
            }
        }

        /// <summary>
        /// ToList returns a new list, so an enumeration already handed out does not see a later
        /// replacement or the appended alert placeholder.
        /// </summary>
        public IEnumerable<IDocElement> Children => children.ToList();

        /// <summary>
        /// The document owns this bitmap and disposes it when a newer screenshot arrives or when
        /// the document is disposed.
        /// </summary>
        public Bitmap Screenshot => screeenshot;

        public Size ScrollOffset
        {
            get
            {
                // The attributes are unboxed as long before narrowing to int, and a missing
                // attribute becomes 0L. For example, sx = 120L and no sy gives Size(120, 0).
                var offsetX = (int)(long)(TryGetAttribute("sx".ToName()) ?? 0L);
                var offsetY = (int)(long)(TryGetAttribute("sy".ToName()) ?? 0L);

                return new Size(offsetX, offsetY);
            }
        }

        private DomElementData RootElement => GetRootElement(data);

        public object TryGetAttribute(Name attribute)
        {
            // The four dictionaries of the current snapshot are passed in this order:
            // RanorexProperties, Properties, Attributes, Meta.
            return DomElementData.TryGetFromDictionaries(attribute, data.RanorexProperties, data.Properties, data.Attributes, data.Meta);
        }

        /// <summary>
        /// The top-level deserialized DomElementData is itself the root, so the root's rxid and its
        /// children come straight from the snapshot.
        /// </summary>
        private static DomElementData GetRootElement(DomElementData dom)
        {
            return dom;
        }

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private IList<DocElement> children = new List<DocElement>();

        /// <summary>
        /// This is true only when the tag property is "html", compared ignoring case. A missing or
        /// non-string tag gives false.
        /// </summary>
        private static bool IsRootElement(DomElementData element)
        {
            var tagName = element.Properties.TryGet("tag") as string;
            return tagName?.Equals("html", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        /// <summary>
        /// A null root gives an empty list. Otherwise each child data node is wrapped in a
        /// DocElement, with the driver passed for both driver parameters.
        /// </summary>
        private IList<DocElement> CreateChildren(DomElementData root)
        {
            if (root == null)
            {
                return new DocElement[0].ToList();
            }

            return root.Children.Select(cd => new DocElement(cd, driver, driver)).ToList();
        }

        private DomElementData data = new DomElementData();

        /// <summary>
        /// Before throwing, this stops the registered updater, so a callback that arrives after
        /// Dispose also ends further updates.
        /// </summary>
        private Document CheckNotDisposed()
        {
            if (disposed)
            {
                update.StopRegisteredUpdater();
                throw new ObjectDisposedException(Localization.ErrorObjectDisposed);
            }

            return this;
        }

        /// <summary>
        /// The previous bitmap is disposed before it is replaced, so only one screenshot is held at
        /// a time.
        /// </summary>
        private void OnNewScreenshot(Bitmap bitmap)
        {
            CheckNotDisposed();

            if (screeenshot != null)
            {
                screeenshot.Dispose();
            }

            screeenshot = bitmap;
        }

        private void OnNewDom(UpdateResult updateResult)
        {
            // A null result means no DOM was fetched. If an alert is open, a single tag-only
            // "alertbox" placeholder child is appended, and the Any check stops repeated null
            // results from adding duplicates.
            if (updateResult == null)
            {
                if (Driver.IsAlertPresent() && !children.Any(d => d.Tag.HasValue && d.Tag.Value.Value.Equals("alertbox", StringComparison.OrdinalIgnoreCase)))
                {
                    // Show some wildcard element for alert dialogs.
                    var alertBoxCaptureData = new DomElementData();
                    alertBoxCaptureData.Properties.Add("tag", "alertbox");
                    children.Add(new DocElement(alertBoxCaptureData, driver, driver));
                }

                return;
            }

            Logger.Debug($"Updating DOM for {this} - status: {updateResult.Status}");

            CheckNotDisposed();

            // Any status other than New leaves the cached snapshot and children untouched.
            switch (updateResult.Status)
            {
                case DomFetchResult.Unchanged:
                    break;

                case DomFetchResult.New:
                    CreateNewDom(updateResult.JsonDom);
                    break;
            }
        }

        private void CreateNewDom(string json)
        {
            // The JSON deserialization runs inside a performance-logging scope with this label.
            using (Performance.ThreadScope(45, "updatedom-deser"))
            {
                var jsonDom = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonDom>(json);
                data = jsonDom.ToDomElementData();

                var rootElement = GetRootElement(data);
                // This rxid is the handle that Highlight, GetStyle, SetStyle, GetHtml, Focus and
                // SetAttribute send to the driver.
                rxId = rootElement.RanorexProperties["rxid"] as string;
                // The children are replaced wholesale, which also drops any alert placeholder
                // added earlier.
                children = CreateChildren(rootElement);
            }
        }

        #region implementation of IDisposable

        public event EventHandler<EventArgs> Disposed;

        private bool disposed;
        private string rxId;
        private Bitmap screeenshot;

        /// <summary>
        /// A second call returns at once, so the screenshot is released and Disposed is raised only
        /// once. The updater is not stopped here; the next callback stops it through
        /// CheckNotDisposed.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;

            if (screeenshot != null)
            {
                screeenshot.Dispose();
                screeenshot = null;
            }

            Disposed?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Two documents are equal when their window handles are equal, whatever DOM they hold.
        /// GetHashCode uses the same handle, so the two stay consistent.
        /// </summary>
        public bool Equals(IDocument otherDocument)
        {
            if (otherDocument == null)
            {
                return false;
            }

            return Handle.Equals(otherDocument.Handle);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IDocument);
        }

        public override int GetHashCode()
        {
            return Handle.GetHashCode();
        }

        public void UpdateDom()
        {
            // The driver works on its current window, so it is switched to this handle before the
            // update is triggered.
            EnsureVisible();
            update.UpdateDomNow();
        }

        public void UpdateScreenshot()
        {
            EnsureVisible();
            update.UpdateScreenshotNow();
        }

        public void RequestDomUpdate()
        {
            EnsureVisible();
            update.RequestDomUpdate();
        }

        public void RequestScreenshotUpdate()
        {
            EnsureVisible();
            update.RequestScreenshotUpdate();
        }

        public void EnsureDomUpToDate()
        {
            // This only waits for a pending update: it neither switches window nor checks for
            // disposal.
            update.WaitForPendingDomUpdate();
        }

        public void Highlight(TimeSpan duration)
        {
            CheckNotDisposed();
            driver.HighlightElement(rxId, duration);
        }

        public IEnumerable<string> GetSupportedPropertiesAndAttributes()
        {
            // The keys are lowercased and duplicates across dictionaries are kept. Meta keys are
            // not included, even though TryGetAttribute searches Meta.
            return data.Attributes.Keys.Concat(data.Properties.Keys).Concat(data.RanorexProperties.Keys).Select(x => x.ToLowerInvariant()).ToList();
        }

        public void EnsureVisible()
        {
            CheckNotDisposed();

            driver.TryExecute(d => d.SwitchToWindow(handle));
        }

        public object ExecuteJavascript(string script)
        {
            CheckNotDisposed();
            script.CheckIsReadable("script");

            return driver.TryExecute(d => d.ExecuteJavascript(script), (object)null);
        }

        public object GetStyle(string name)
        {
            CheckNotDisposed();
            name.CheckIsReadable("name");

            return driver.TryExecute(d => d.GetStyle(rxId, name), (object)null);
        }

        public void SetStyle(string name, string value)
        {
            CheckNotDisposed();
            name.CheckIsReadable("name");
            value.CheckIsReadable("value");

            driver.TryExecute(d => d.SetStyle(rxId, name, value));
        }

        public string GetHtml()
        {
            CheckNotDisposed();

            return driver.TryExecute(d => d.GetOuterHtml(rxId) as string, string.Empty);
        }

        public bool IsEqual(IDocElement e)
        {
            CheckNotDisposed();

            // Only another Document with the same handle matches; any other IDocElement gives
            // false.
            if (e is Document d)
            {
                return handle.Equals(d.handle);
            }

            return false;
        }

        public void Focus()
        {
            CheckNotDisposed();

            driver.TryExecute(d => d.Focus(rxId));
        }

        public void SetAttribute(string name, string value)
        {
            CheckNotDisposed();
            name.CheckIsReadable("name");

            driver.TryExecute(d => d.SetAttribute(rxId, name, value));
        }

        public void GoToUrl(string url)
        {
            CheckNotDisposed();
            url.CheckIsReadable("url");

            driver.TryExecute(d => d.GoToUrl(url));
        }

        public void MaximizeCurrentWindow()
        {
            CheckNotDisposed();

            driver.TryExecute(d => d.MaximizeCurrentWindow());
        }

        public void SwitchToFrame(By selector)
        {
            CheckNotDisposed();

            driver.SwitchToFrame(selector);
        }

        public void SwitchToParent()
        {
            CheckNotDisposed();

            driver.SwitchToParent();
            // After leaving the inner frame, the DOM is flagged as changed so the snapshot taken
            // in that frame is not treated as current.
            driver.MarkDomAsChanged();
        }

        public void CloseBrowser()
        {
            CheckNotDisposed();

            // The remote session is deleted first. Dispose then releases the screenshot and raises
            // Disposed.
            driver.DeleteRemoteSession();
            Dispose();
        }

        public void MoveTo(TouchEvent evt)
        {
            // Touch movement is not handled for WebDriver documents.
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return $"WebDriverDocument {handle}.";
        }

        public OpenQA.Selenium.IAlert GetAlert()
        {
            return driver.GetAlert();
        }
    }
}
