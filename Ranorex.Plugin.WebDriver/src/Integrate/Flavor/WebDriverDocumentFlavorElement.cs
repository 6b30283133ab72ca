using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Libs.Collections;
using Ranorex.Plugin.Driver;
using Ranorex.Plugin.Integrate.Capabilities;
using Ranorex.Plugin.Integrate.Capabilities.Actions;
using Name = Ranorex.Common.Types.Name;
using Remoting = Ranorex.Core.Remoting;
using Recorder = Ranorex.Core.Recorder;

namespace Ranorex.Plugin.Integrate.Flavor {
    /// <summary>
    /// Represents a flavor element for a Web document (DOM).
    /// </summary>
    internal sealed class WebDriverDocumentFlavorElement : WebDriverFlavorElement, Remoting.IRemoteElement, ISelfHighlight, ICloseApplication {
        #region Private fields

        /// <summary>
        /// The one and only logger instance.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The associated browser.
        /// </summary>
        private readonly IBrowser browser;

        /// <summary>
        /// The associated document.
        /// </summary>
        private readonly IDocument document;

        /// <summary>
        /// The dictionary with the action invokers.
        /// </summary>
        private readonly CaseInsensitiveDictionary<Func<WebDriverDocumentFlavorElement, object[], object>> actionInvokers =
            new CaseInsensitiveDictionary<Func<WebDriverDocumentFlavorElement, object[], object>>();

        /// <summary>
        /// The dictionary with the attribute getters.
        /// </summary>
        private readonly CaseInsensitiveDictionary<Func<object>> attributeGetters =
            new CaseInsensitiveDictionary<Func<object>>();

        /// <summary>
        /// The dictionary with the attribute setters.
        /// </summary>
        private readonly CaseInsensitiveDictionary<Action<Element, string, object>> attributeSetters =
            new CaseInsensitiveDictionary<Action<Element, string, object>>();

        /// <summary>
        /// The flag that indicates whether this element is valid.
        /// </summary>
        private bool valid = true;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebDriverDocumentFlavorElement"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="document">The document.</param>
        /// <exception cref="ArgumentNullException"><paramref name="browser"/> or <paramref name="document"/> is null.</exception>
        public WebDriverDocumentFlavorElement(IBrowser browser, IDocument document) {
            this.browser = browser.CheckNotNull("browser");
            this.document = document.CheckNotNull("document");

            InitInvokeActionDelegates();
            InitGetAttributeDelegates();
            InitSetAttributeDelegate();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the rectangle of the document element.
        /// </summary>
        public override Rectangle ElementRectangle => TryGetDocumentProperty(d => d.ElementRectangle, Rectangle.Empty);

        /// <summary>
        /// Gets a value indicating whether the window is enabled.
        /// </summary>
        public override bool Enabled => true;

        /// <summary>
        /// Gets a value indicating whether the window has the keyboard focus.
        /// </summary>
        public override bool HasFocus => false;

        /// <summary>
        /// Gets a value indicating whether the element uses the rectangle of its client area.
        /// </summary>
        public override bool IsClientRectangle => false;

        /// <summary>
        /// Gets a value indicating whether this element is valid.
        /// </summary>
        public override bool Valid => valid;

        /// <summary>
        /// Gets a value indicating whether the element is visible.
        /// </summary>
        public override bool Visible => browser.IsActiveDocument(document);

        /// <summary>
        /// Behavior type of that element when EnsureVisible() is called.
        /// This method returns the behavior of that element's EnsureVisible() method.
        /// Default implementation: ParentChildrenHandling.
        /// </summary>
        public override EnsureVisibleBehaviorType EnsureVisibleBehavior => EnsureVisibleBehaviorType.Never;

        /// <summary>
        /// Document elements are UID root.
        /// </summary>
        public override bool IsUidDomainRoot => true;

        #endregion

        #region Members

        #region Public

        /// <summary>
        /// Makes this element visible to the user, if it is currently not visible.
        /// This typically makes sense if the element has children that need to be accessible but are not yet visible,
        /// e.g. items at the bottom of a scroll pane that are only visible if the pane is scrolled down.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the element has been made visible, otherwise <c>false</c>.
        /// </returns>
        public override bool EnsureVisible() {
            TryExecute(d => d.EnsureVisible());

            return true;
        }

        /// <summary>
        /// Gets the child elements.
        /// </summary>
        /// <returns>
        /// An enumerable containing all child elements.
        /// </returns>
        public override IEnumerable<WebDriverFlavorElement> GetChildren() {
            document.EnsureDomUpToDate();
            return
                TryGetDocumentProperty(d => d.Children, Enumerable.Empty<IDocElement>())
                    .Where(e => e.Tag.HasValue)
                    .Select(e => GetFlavorElement(e));
        }

        private WebDriverFlavorElement GetFlavorElement(IDocElement element) {
            switch(element.Tag.Value.Value) {
                case "alertbox":
                    return new WebDriverDocumentAlertFlavorElement(document, element);
                default:
                    return new WebDriverDocumentElementFlavorElement(document, element);
            }
        }

        /// <summary>
        /// Set keyboard focus to the element.
        /// </summary>
        /// <remarks>This method does nothing if the element has already keyboard focus (<see cref="HasFocus"/>).</remarks>
        public override void Focus() {
            TryExecute(d => d.Focus());
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name.</param>
        /// <returns>Attribute-value</returns>
        public override object GetAttributeValue(Element element, string name) {
            Func<object> getter;
            if (attributeGetters.TryGetValue(name, out getter)) {
                return getter();
            }

            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap) {
            role = Role.Container;
            capabilities = new[] { WebDocumentCapability.Identifier, WebDriverDocumentCapability.Identifier };
            preferredCap = WebDocumentCapability.Identifier;
        }

        /// <summary>
        /// Invokes the specified action.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>
        /// A object which corresponds to the return value of the invoked action.
        /// </returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public override object InvokeAction(Element element, string name, object[] args) {
            Func<WebDriverDocumentFlavorElement, object[], object> invoker;
            if (actionInvokers.TryGetValue(name, out invoker)) {
                return invoker(this, args);
            }

            throw new InvalidOperationException(string.Format(Localization.ErrorActionNotSupported2A,
                nameof(WebDriverDocumentFlavorElement), name));
        }

        /// <summary>
        /// Sets the attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public override void SetAttributeValue(Element element, string name, object value) {
            Action<Element, string, object> setter;
            if (attributeSetters.TryGetValue(name, out setter)) {
                setter(element, name, value);
                return;
            }

            throw new NotImplementedException();
        }

        #endregion
        #region Internal

        /// <summary>
        /// Gets a uid referenced child lineage from UID.
        /// </summary>
        /// <param name="uidValue">The uid value.</param>
        /// <param name="result">The result.</param>
        /// <returns>
        /// A linked-list of FlavorElements which specfies the found child-lineage.
        /// </returns>
        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result) {
            var lineage = new LinkedList<FlavorElement>();
            result = UidFindResult.NotFound;

            document.EnsureDomUpToDate();
            var state = GetAttributeValue(null, "state") as string;
            if (!string.Equals(state, "complete", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(state, "interactive", StringComparison.OrdinalIgnoreCase)) {
                return lineage;
            }

            var uidElement = GetElementById(uidValue, GetChildrenWithParents(document.Children));

            if (uidElement != null) {
                result = UidFindResult.Found;

                // Traverse the path inside the DOM upwards till te root of the DOM to create the element path.
                for (var e = uidElement; e != null; e = e.Parent) {
                    lineage.AddFirst(new WebDriverDocumentElementFlavorElement(document, e.Element));
                }
                lineage.AddFirst(new WebDriverDocumentFlavorElement(browser, document));
            }

            return lineage;
        }

        private static DocElementWithParent GetElementById(string id, IList<DocElementWithParent> children) {
            if (children.Count == 0) {
                return null;
            }

            // First search in the children if the wanted element is contained
            var element = children.FirstOrDefault(c => c.Element.Id.HasValue && c.Element.Id.Value.Value.Equals(id, StringComparison.OrdinalIgnoreCase));
            if (element != null) {
                return element;
            }

            // If not search in the children of the children (breadth-first search)
            var nextChildren = children.SelectMany(p => p.Element.Children, (p, c) => new DocElementWithParent(p, c)).ToList();
            return GetElementById(id, nextChildren);
        }

        private static IList<DocElementWithParent> GetChildrenWithParents(IEnumerable<IDocElement> children) {
            return children.Select(c => new DocElementWithParent(null, c)).ToList();
        }

        #endregion
        #region Initialization

        /// <summary>
        /// Initialize the dictionary with the action invoke delegates.
        /// </summary>
        private void InitInvokeActionDelegates() {
            actionInvokers.Add(CloseDocumentAction.ActionName, CloseDocumentAction.Invoke);
            actionInvokers.Add("executescript", ExecuteScript);
            actionInvokers.Add("gethtml", GetHtml);
            actionInvokers.Add("_UpdateScreenshotNow", (_, __) => { document.UpdateScreenshot(); return null; });
            actionInvokers.Add(SwitchToFrameAction.ActionName, SwitchToFrameAction.Invoke);
            actionInvokers.Add(SwitchToParentAction.ActionName, SwitchToParentAction.Invoke);
        }

        /// <summary>
        /// Initialize the dictionary with the attribute getters.
        /// </summary>
        private void InitGetAttributeDelegates() {
            Func<string> urlAccessor = () => TryGetDocumentProperty(d => d.Url, string.Empty);

            attributeGetters.Add("caption", () => TryExecute(d => d.TryGetAttribute("title".ToName()), null));
            attributeGetters.Add("pageurl", () => urlAccessor());
            attributeGetters.Add("domain", () => WebFlavor.GetDomainFromUrl(urlAccessor()));
            attributeGetters.Add("page", () => WebFlavor.GetPageFromUrl(urlAccessor()));
            attributeGetters.Add("path", () => WebFlavor.GetPathFromUrl(urlAccessor()));
            attributeGetters.Add("State", () => TryExecute(d => d.TryGetAttribute("readyState".ToName()), null));
            attributeGetters.Add("browsername", () => TryGetBrowserProperty(b => b.Name, new Name("invalid")));
            attributeGetters.Add("browserversion", () => TryGetBrowserProperty(b => b.Version, string.Empty));
        }

        /// <summary>
        /// Initialize the dictionary with the attribute setter.
        /// </summary>
        private void InitSetAttributeDelegate() {
            attributeSetters.Add("pageurl", SetPageUrl);
            attributeSetters.Add("fullscreen", SetFullscreen);
        }
        #endregion

        #region Action invokers

        /// <summary>
        /// Executes the JavaScript supplied in the argument list.
        /// Possible raw event names for the event raise:
        /// https://www.w3.org/TR/uievents/#event-type-change
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="args">The argument list.</param>
        /// <returns>The script result.</returns>
        private object ExecuteScript(WebDriverDocumentFlavorElement element, object[] args) {
            // Special command to raise events.
            if ((string)args[0] == "raiseEvent") {
                AssertArgumentTypes(new[] { typeof(string), typeof(string), typeof(bool), typeof(string) }, args);

                var eventName = (string)args[1];
                var usedTempId = (bool)args[2];
                var id = (string)args[3];

                var script = CreateRaiseEventJs(eventName, usedTempId, id);
                return TryExecute<object>(d => d.ExecuteJavascript(script), null);
            }

            AssertArgumentTypes(new[] { typeof(string) }, args);

            return TryExecute<object>(d => d.ExecuteJavascript((string)args[0]), null);
        }

        private string CreateRaiseEventJs(string eventName, bool usedTempId, string id) {
            return
@"let _rxtag = document.getElementById('" + id + @"');
                                   window.setTimeout(function(){" + (usedTempId ? "_rxtag.removeAttribute('id'); " : "") +
"if (document.createEvent){ var ev = document.createEvent('UIEvents'); ev.initUIEvent('" + eventName + @"', true, true, window, 1);
                                   _rxtag.dispatchEvent(ev);} else { var evt = document.createEventObject();evt.button = 1;_rxtag.fireEvent('on" + eventName + @"', evt);}}, 1);";
        }

        /// <summary>
        /// Gets the elements html.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="args">The argument list.</param>
        /// <returns>The element html</returns>
        private object GetHtml(WebDriverDocumentFlavorElement element, object[] args) {
            AssertArgumentTypes(Type.EmptyTypes, args);

            return TryExecute(d => d.GetHtml(), string.Empty);
        }
        #endregion
        #region SetAttribute handlers

        /// <summary>
        /// Sets location attribute of the browser.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute-name. <see cref="string.Empty"/>.</param>
        /// <param name="value">The value.</param>
        private void SetPageUrl(Element element, string name, object value) {
            AssertArgumentType(typeof(string), value);

            TryExecute(d => d.GoToUrl((string)value));
        }

        /// <summary>
        /// Sets the fullscreen attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute-name.</param>
        /// <param name="value">The value.</param>
        private void SetFullscreen(Element element, string name, object value) {
            AssertArgumentType(typeof(bool), value);

            var fullscreen = (bool)value;

            if (fullscreen) {
                TryExecute(d => d.MaximizeCurrentWindow());
            }
        }
        #endregion
        #region Document action classes

        /// <summary>
        /// Describes an action which closes the browser
        /// </summary>
        internal sealed class CloseDocumentAction : ActionDescriptor {
            public const string ActionName = "close";
            public CloseDocumentAction() : base(ActionName, string.Empty, null, InitArguments) {}

            private static IList<Argument> InitArguments => new List<Argument>();

            public static object Invoke(WebDriverDocumentFlavorElement wddfe, object[] args) {
                contract.Validate(args);

                wddfe.document.CloseBrowser();
                return null;
            }
            private static readonly Remoting.ParamsContract contract = new Remoting.ParamsContract();
        }

        /// <summary>
        /// Describes an action which enters a frame in the current browser window
        /// </summary>
        internal sealed class SwitchToFrameAction : ActionDescriptor {
            public const string ActionName = "SwitchToFrame";

            private static readonly Remoting.ParamsContract<string, string> ParamsContract =
                new Remoting.ParamsContract<string, string>(
                    new Remoting.ParamsContractEntry<string> { ArgumentName = ArgSelector, Required = true },
                    new Remoting.ParamsContractEntry<string> { ArgumentName = ArgSelectorType, Required = true });

            public SwitchToFrameAction() : base(ActionName, Localization.SwitchToFrameDescription,
                new ReturnArgument<string>(Localization.SwitchToFrameReturnDescription), InitArguments) {
                ProvideErrorMessage = CreateErrorMessage;
            }

            private static IList<Argument> InitArguments => new[] {
                new Argument(ArgSelector,
                    typeof(string), Localization.FrameSelectorArgDescription),
                new Argument(ArgSelectorType,
                    typeof(string), Localization.FrameSelectorTypeArgDescription)
            };

            internal const string ArgSelector = "Selector";
            internal const string ArgSelectorType = "SelectorType";

            public static object Invoke(WebDriverDocumentFlavorElement wdefe, object[] args) {
                ParamsContract.Validate(args);

                var selector = ParamsContract.Arg0(args).Trim();
                var selectorType = ParamsContract.Arg1(args).Trim().ToLowerInvariant();

                wdefe.TryExecute(e => e.SwitchToFrame(GetSelector(selector, selectorType)));

                return Localization.Success;
            }

            private static OpenQA.Selenium.By GetSelector(string selector, string type) {
                switch (type) {
                    case "css":
                        return OpenQA.Selenium.By.CssSelector(selector);
                    case "xpath":
                        return OpenQA.Selenium.By.XPath(selector);
                    case "name":
                        return OpenQA.Selenium.By.Name(selector);
                    case "id":
                        return OpenQA.Selenium.By.Id(selector);
                    default:
                        throw new NotSupportedException("selector type '" + type + "'");
                }
            }

            private string CreateErrorMessage(Exception exception, object[] argumentValues) {
                var selector = ParamsContract.Arg0(argumentValues).Trim();
                return string.Format(Localization.ErrorSwitchToFrameAction, selector);
            }
        }

        /// <summary>
        /// Describes an action which switches to the parent page of a current frame
        /// </summary>
        internal sealed class SwitchToParentAction: ActionDescriptor {
            public const string ActionName = "SwitchToParent";

            public SwitchToParentAction() : base(ActionName, Localization.SwitchToParentDescription,
                new ReturnArgument<string>(Localization.SwitchToParentReturnDescription), InitArguments) {
                ProvideErrorMessage = CreateErrorMessage;
            }

            private static readonly Remoting.ParamsContract contract = new Remoting.ParamsContract();

            private static IList<Argument> InitArguments => new List<Argument>();

            public static object Invoke(WebDriverDocumentFlavorElement wdefe, object[] args) {
                contract.Validate(args);

                wdefe.TryExecute(e => e.SwitchToParent());

                return Localization.Success;
            }

            private string CreateErrorMessage(Exception exception, object[] argumentValues) {
                return Localization.ErrorSwitchToParentAction;
            }
        }
        #endregion

        #region Invalidate & Try-Execute

        /// <summary>
        /// Invalidates this element.
        /// </summary>
        private void Invalidate() {
            valid = false;
        }

        /// <summary>
        /// Executes the specified function if possible.
        /// </summary>
        /// <typeparam name="T">The implicit function return type.</typeparam>
        /// <param name="func">The function.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The function return value or the default value if the document is disposed.</returns>
        private T TryExecute<T>(Func<IDocument, T> func, T defaultValue) {
            try {
                return func(document);
            }
            catch (ObjectDisposedException e) {
                Invalidate();
                Logger.Debug("Document disposed:", e);
            }
            return defaultValue;
        }

        /// <summary>
        /// Executes the specified command if possible.
        /// </summary>
        /// <param name="action">The action.</param>
        private void TryExecute(Action<IDocument> action) {
            try {
                action(document);
            }
            catch (ObjectDisposedException e) {
                Invalidate();
                Logger.Debug("Document disposed:", e);
            }
        }

        /// <summary>
        /// Gets a document property.
        /// </summary>
        /// <typeparam name="T">The implicit property type.</typeparam>
        /// <param name="accessor">The property accessor.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The property value or the default value if the document is disposed.</returns>
        private T TryGetDocumentProperty<T>(Func<IDocument, T> accessor, T defaultValue) {
            try {
                return accessor(document);
            }
            catch (ObjectDisposedException e) {
                Invalidate();
                Logger.Debug("Document disposed:", e);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets a browser property.
        /// </summary>
        /// <typeparam name="T">The implicit property type.</typeparam>
        /// <param name="accessor">The property accessor.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The property value or the default value if the browser is disposed.</returns>
        private T TryGetBrowserProperty<T>(Func<IBrowser, T> accessor, T defaultValue) {
            try {
                return accessor(browser);
            }
            catch (ObjectDisposedException e) {
                Invalidate();
                Logger.Debug("Browser disposed:", e);
            }
            return defaultValue;
        }

        #endregion

        #region Remoting

        Bitmap Remoting.IRemoteElement.CaptureRootScreenshot() {
            return (Bitmap)document.Screenshot?.Clone();
        }

        Bitmap Remoting.IRemoteElement.CaptureScreenshot() {
            return (Bitmap)document.Screenshot?.Clone();
        }

        void Remoting.IRemoteElement.Touch(Recorder.Touch.TouchEvent evt) { throw new NotImplementedException(); }
        void Remoting.IRemoteElement.Swipe(Recorder.Touch.SwipeEvent evt) { throw new NotImplementedException(); }
        void Remoting.IRemoteElement.PressKeys(string keySequence) {
            throw new NotImplementedException();
        }
        void Remoting.IRemoteElement.Update() { }

        public Remoting.Web.IDevToolsSession GetDevToolsSession() {
            throw new NotSupportedException("Dev tools session is not supported by WebDriver documents");
        }

        #endregion

        public void Highlight(int msTimeout) {
            TryExecute(d => d.Highlight(TimeSpan.FromMilliseconds(msTimeout)));
        }

        protected override object[] GetRuntimeTokenValues() {
            return new object[] { "browser", browser.Id, document.Handle };
        }

        public void CloseApplication() {
            CloseDocumentAction.Invoke(this, new object[] { });
        }

        private class DocElementWithParent {
            public DocElementWithParent(DocElementWithParent parent, IDocElement element) {
                Parent = parent;
                Element = element;
            }

            public DocElementWithParent Parent { get; }
            public IDocElement Element { get; }
        }

        #endregion
    }
}
