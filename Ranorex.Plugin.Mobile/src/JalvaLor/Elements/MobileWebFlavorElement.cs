/*
 * Represents a web view on a mobile device as a container whose HTML content is a tree of DOM
 * elements. The tree is built by deserializing the JSON "RxDom" attribute, and it is rebuilt on
 * every Update. Its nodes are exposed as DomFlavorElement wrappers. Click, set-value, highlight
 * and ensure-visible requests for a DOM element first check that the element belongs to the
 * current tree, then go to the app logic channel with this element as the container. The
 * constructor builds the tree, derives page, domain and path attributes from "pageurl", and then
 * registers the Close, ExecuteScript and GetHtml action handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using Ranorex.Core;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Actions.External;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.JalvaLor.Elements.Web;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    internal sealed class MobileWebFlavorElement : GenericUiElement
    {
        private List<MobileFlavorElement> children = MobileFlavorElement.NoChildren;

        public MobileWebFlavorElement(MobileFlavorElement ele, MobileFlavorElement parent)
            : base(ele.AppLogicChannel, ele.PlatformConverter, ele.Properties, parent)
        {
            // The tree comes first so that DomTree is set, when "RxDom" is present, before the
            // derived attributes and action handlers are added.
            this.CreateDomTree();
            this.AddCustomAttributes();

            InitInvokeActionHandlers();
        }

        public DomElementTree DomTree { get; private set; }

        /// <summary>
        /// Reads the stored "ScrollX" property: 0 when the key is absent, and -1 when the stored
        /// value cannot be converted to an int.
        /// </summary>
        public int ScrollX
        {
            get
            {
                try
                {
                    object valObj;
                    if (propertiesClsComp.TryGetValue("ScrollX", out valObj))
                    {
                        return Convert.ToInt32(valObj);
                    }

                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        public int ScrollY
        {
            get
            {
                try
                {
                    object valObj;
                    if (propertiesClsComp.TryGetValue("ScrollY", out valObj))
                    {
                        return Convert.ToInt32(valObj);
                    }

                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Same pattern as ScrollX and ScrollY: 0 when "Scale" is absent, -1 when conversion to
        /// double fails.
        /// </summary>
        public double Scale
        {
            get
            {
                try
                {
                    object valObj;
                    if (propertiesClsComp.TryGetValue("Scale", out valObj))
                    {
                        return Convert.ToDouble(valObj);
                    }

                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        public override IList<MobileFlavorElement> Children
        {
            get
            {
                // With no DOM tree (the "RxDom" attribute was empty), the element has no children.
                if (this.DomTree == null)
                {
                    return new List<MobileFlavorElement>();
                }

                // Only the root's direct children are wrapped, and new DomFlavorElement objects
                // are created on every read, so callers should not rely on reference equality
                // between reads.
                return this.DomTree.RootElement.Children.Select((de) => new DomFlavorElement(de, this, this)).Cast<MobileFlavorElement>().ToList();
            }
        }

        /// <summary>
        /// Returning true goes with GetChildLineageFromUid below, which resolves uids against this
        /// element's own DOM tree.
        /// </summary>
        public override bool IsUidDomainRoot
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Clicks a given DomElement
        /// </summary>
        public void ClickDomElement(DomFlavorElement domElement, TouchEvent te)
        {
            // Membership is tested by Id through DomElementTree.Contains, so the element must come
            // from the current tree. This requires DomTree to have been built.
            if (!this.DomTree.Contains(domElement.DomElement))
            {
                throw new ArgumentException(MobileResources.ExcCannotClickDomElementNotFoundReason);
            }

            this.AppLogicChannel.TouchChild(this, domElement, false, te);
        }

        /// <summary>
        /// Sets the value of a given DomElement.
        /// </summary>
        public void SetDomElementValue(DomFlavorElement domElement, object value, string attribute)
        {
            if (!this.DomTree.Contains(domElement.DomElement))
            {
                throw new ArgumentException(MobileResources.ExcCannotSetDomElementValueNotFoundReason);
            }

            // Unlike click and highlight, the raw DomElement is passed here rather than its
            // wrapper.
            this.AppLogicChannel.SetValueChild(this, domElement.DomElement, value, attribute);
        }

        /// <summary>
        /// Highlights a completely transparent rectangle of the given DomElement's size
        /// at its exact position and size, ignoring possible visibility issues.
        /// </summary>
        public void HighlightDomElement(DomFlavorElement domElement, int msTimeout)
        {
            if (!this.DomTree.Contains(domElement.DomElement))
            {
                throw new ArgumentException(MobileResources.ExcCannotHighlightDomElementReasonNotFound);
            }

            this.AppLogicChannel.HighlightChild(this, domElement, msTimeout);
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

            // Both inserts go to index 0, so the final order is the container role name, then
            // "webdocument", then the base capabilities.
            var caps = new List<string>(capabilities);
            caps.Insert(0, "webdocument");
            caps.Insert(0, Role.Container.Name.ToLowerInvariant());
            preferredCap = "webdocument";
            capabilities = caps.ToArray();
        }

        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            // Finds the first element in pre-order whose "id" attribute equals the uid, then walks
            // up to the root, excluding the root. When no element matches, the lineage is empty
            // and the result is NotFound.
            var lineage = DomElementTree.GetChildLineage(this.DomTree.FindElementWithId(uidValue), this.DomTree.RootElement);

            result = lineage.Count > 0 ? UidFindResult.Found : UidFindResult.NotFound;

            var lineageList = new LinkedList<FlavorElement>();
            // The lineage runs from child up to ancestor, and AddFirst reverses it. For root >
            // body > div#x, the lineage [div, body] becomes [body, div], and adding the container
            // gives [this, body, div].
            foreach (var l in lineage)
            {
                lineageList.AddFirst(new DomFlavorElement(l, this, null));
            }

            // Add the container itself.
            lineageList.AddFirst(this);
            return lineageList;
        }

        public override void Update()
        {
            try
            {
                base.Update();

                // The tree is rebuilt after the base refresh so it reflects the freshly read
                // "RxDom". If that attribute is now empty, the previous DomTree is kept.
                this.CreateDomTree();
            }
            catch
            {
                // Any failure in either step marks the element invalid instead of propagating.
                this.isValid = false;
            }
        }

        public DomElement TryGetDomElementById(long id)
        {
            // Depth-first search by RxId; null when no element in the tree has that id.
            return this.DomTree.TryFindElementWithRxId(id);
        }

        internal bool EnsureDomElementVisible(DomFlavorElement domElement)
        {
            // Unlike the other DOM operations, an element outside the tree yields false here
            // instead of an exception.
            if (!this.DomTree.Contains(domElement.DomElement))
            {
                return false;
            }

            var result = this.AppLogicChannel.EnsureVisibleChild(this, domElement);
            // Refreshes properties and the DOM tree after the device may have scrolled, so
            // rectangles and scroll values match the new position.
            this.Update();

            return result;
        }

        /// <summary>
        /// Captures a screenshot of this element for use by its DOM elements.
        /// </summary>
        /// <returns>Bitmap of the current element if successful, otherwise <c>null</c>.</returns>
        internal Bitmap CaptureScreenshotForDomElement()
        {
            return this.CaptureScreenshot();
        }

        private static string GetDomainFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            try
            {
                Uri uri;
                // Only absolute URIs are accepted; relative strings yield null.
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    // Local file and UNC paths have no meaningful domain, so they yield null.
                    if (uri.IsFile || uri.IsUnc)
                    {
                        return null;
                    }

                    // The port is appended only when it is not the scheme's default. A host on
                    // port 8080 yields "host:8080"; on the default port it yields just "host".
                    return uri.Host + (uri.IsDefaultPort ? "" : ":" + uri.Port);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetPathFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            try
            {
                // The Uri constructor throws for relative or malformed URLs, which the catch turns
                // into null.
                var uri = new Uri(url);
                return uri.AbsolutePath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetPageFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            try
            {
                var uri = new Uri(url);
                // The page is the last path segment. A path ending in '/' yields an empty string,
                // and the root path "/" yields "".
                var tokens = uri.AbsolutePath.Split('/');
                return tokens[tokens.Length - 1];
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static object ActionClose(Element element, params object[] args)
        {
            return MobileResources.ErrorCloseActionNoSupportedForMobileDoms;
        }

        /// <summary>
        /// Derives "page", "domain" and "path" from a non-empty "pageurl" property. Each is added
        /// only when the key is not already present, so values supplied by the device take
        /// precedence.
        /// </summary>
        private void AddCustomAttributes()
        {
            object pageurlObj;
            if (this.propertiesClsComp.TryGetValue("pageurl", out pageurlObj))
            {
                var pageurl = (string)pageurlObj;
                if (!string.IsNullOrEmpty(pageurl))
                {
                    if (!this.propertiesClsComp.ContainsKey("page"))
                    {
                        this.propertiesClsComp.Add("page", GetPageFromUrl(pageurl));
                    }
                    if (!this.propertiesClsComp.ContainsKey("domain"))
                    {
                        this.propertiesClsComp.Add("domain", GetDomainFromUrl(pageurl));
                    }
                    if (!this.propertiesClsComp.ContainsKey("path"))
                    {
                        this.propertiesClsComp.Add("path", GetPathFromUrl(pageurl));
                    }
                }
            }
        }

        private void InitInvokeActionHandlers()
        {
            this.actionHandlers.Add("Close", MobileWebFlavorElement.ActionClose);
            this.actionHandlers.Add("ExecuteScript", this.ActionExecuteScript);
            this.actionHandlers.Add("GetHtml", this.ActionGetHtml);
        }

        /// <summary>
        /// Deserializes the JSON DOM snapshot into a root DomElement. The DomElementTree
        /// constructor then fills in the Parent links that the JSON only implies through the
        /// Children lists.
        /// </summary>
        private void CreateDomTree()
        {
            // create the dom tree.
            string domString = (string)this.GetAttributeValue(null, "RxDom");
            if (!string.IsNullOrEmpty(domString))
            {
                var root = JsonConvert.DeserializeObject<DomElement>(domString);
                this.DomTree = new DomElementTree(root);
            }
        }

        private object ActionExecuteScript(Element element, params object[] args)
        {
            // Arguments are validated locally before any round trip to the device.
            ExecuteScriptAction.ParamsContract.Validate(args);
            return this.AppLogicChannel.InvokeAction(this, "ExecuteScript", args);
        }

        private object ActionGetHtml(Element element, params object[] args)
        {
            GetHtmlAction.ParamsContract.Validate(args);
            var snippetEncoded = (string)this.AppLogicChannel.InvokeAction(this, "GetHtml", args);
            // The channel returns the HTML snippet Base64-encoded; it is decoded before being
            // handed to the caller.
            var snippet = StringTools2.DecodeFromBase64(snippetEncoded);
            return snippet;
        }
    }
}
