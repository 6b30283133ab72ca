/*
 * Creates the child elements of a web document or web element for two kinds of source: in-process
 * Internet Explorer DOM objects reached through mshtml COM interfaces, and remote elements reached
 * through a proxy. For local sources it picks a root node, and may replace it with a frame's or an
 * HTC document's node. It then lists children by calling the page-side helper "_rx_getchildelem"
 * in edge or sane document mode, or by walking the DOM children collection otherwise. Remote
 * children come from the proxy as object arrays, and the handles they reference are reported back
 * to the proxy in one batch.
 */
namespace Ranorex.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using mshtml;

    using NLog;

    using Ranorex.Core;
    using Ranorex.Core.Repository;
    using Ranorex.Plugin.TridentIpc;
    using Ranorex.Core.WinApi;

    /// <summary>
    /// Rule hooking up default child elements.
    /// </summary>
    public class WebChildrenRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor of default children rules.
        /// </summary>
        public WebChildrenRule()
            : base("web_child_elements",
                   "Creates the default child elements in the IE DOM.",
                   "web",
                   "web",
                   LineageGlueRule.Action.Create
        )
        {
            // Empty
        }

        /// <summary>
        /// Each child found is handed to state.AddElement in the order the source returns it. A
        /// source that matches none of the four flavor types gets no children.
        /// </summary>
        public override void Execute(GlueRuleExecutionState state)
        {
            IHTMLElement root = null;
            var flavWebDocument = state.SourceFlavorElement as WebDocumentFlavorElement;
            var flavWebElement = state.SourceFlavorElement as WebFlavorElement;
            if (flavWebDocument != null || flavWebElement != null)
            {
                if (flavWebDocument != null)
                {
                    // When the IE add-on is enabled in configuration and the document is hosted in
                    // Internet Explorer, a technology limitation is attached to the source
                    // element. Its children are still listed afterwards.
                    if (Ranorex.Core.Configuration.Current.Get<bool>("plugins.web.EnableIeAddon") &&
                        WebFlavor.IsInternetExplorerHosted(new Win32FlavorElement(flavWebDocument.IeHandle)))
                    {
                        var limitation = TechnologyLimitation.Build(
                            "IEAddon",
                            "Internet Explorer",
                            CoreResourcesLimitationWarnings.IELimitation)
                        .Help(Core.Utils.Help.HelpKeywords.LimitationBrowser)
                        .MaybeProcessInfo(state.SourceElement)
                        .Create();
                        state.SourceElement.Limitations.Add(limitation);
                    }

                    // A document's children are listed only once it reports "complete" or
                    // "interactive". For any other state, such as "loading", root stays null and
                    // the local branch adds nothing.
                    var readyState = flavWebDocument.RootDocument.readyState;
                    if (readyState == "complete" || readyState == "interactive")
                    {
                        root = flavWebDocument.RootElement;
                    }
                }
                else if (flavWebElement != null)
                {
                	root = flavWebElement.HtmlElement;
                }

                if (root != null)
                {
                    IHTMLDOMNode parent = null;
                    WebFlavorElement webElement = flavWebElement;
                    var isFrameAccess = false;
                    if (webElement != null)
                    {
                        // For a frame or iframe, children are taken from the document inside the
                        // frame rather than from the frame element itself. isFrameAccess records
                        // that these children live in another document.
                        if ((webElement.Tag == "frame" || webElement.Tag == "iframe") && root is IHTMLFrameBase2)
                        {
                            parent = (ComUtil.GetDocumentElementFromFrameElement(root as IHTMLFrameBase2) as IHTMLDOMNode);
                            if (parent == null)
                            {
                                // If the frame's document cannot be reached, the method returns at
                                // once and the element gets no children.
                                return;
                            }

                            isFrameAccess = true;
                        }
                    }

                    // For a source whose preferred capability is "webelement", an HTC document
                    // element takes over as the parent node when one exists. That case also counts
                    // as frame access.
                    if (state.SourceElement != null && state.SourceElement.PreferredCapability.Name == "webelement")
                    {
                        var docObj = WebFlavor.GetHtmlHtcDocumentElement(root) as IHTMLDOMNode;
                        if (docObj != null)
                        {
                            parent = docObj;
                            isFrameAccess = true;
                        }
                    }

                    if ((flavWebDocument != null && flavWebDocument.IsEdgeOrSaneDocumentMode) ||
                        (flavWebElement != null && flavWebElement.IsEdgeOrSaneDocumentMode))
                    {
                        // The loop has no end condition of its own. It asks the helper for child
                        // index 0, 1, 2 and so on, and stops at the first null result or
                        // ArgumentException. The call goes to parent when one is set, otherwise to
                        // root.
                        for (int i = 0; ; i++)
                        {
                            try
                            {
                                var curDoc = flavWebElement != null ?
                                    flavWebElement.HtmlParentDoc : (root.document as IHTMLDocument2);

                                var htmlElement = WebFlavorElement.CallJsFunctionInternal(
                                    (object)parent ?? root, curDoc, "_rx_getchildelem", new object[] { i }, true) as IHTMLElement;
                                if (htmlElement != null)
                                {
                                    // Under frame access the source element becomes the frame
                                    // element of every child. Otherwise children inherit the
                                    // source's own parentFrameElement, which is null for a
                                    // document source.
                                    var popUpFrameElement = isFrameAccess ? flavWebElement : (flavWebElement != null ?
                                        flavWebElement.parentFrameElement : null);
                                    // superParent passes the top-level document down. A child of a
                                    // document gets that document itself, and a child of an
                                    // element gets the element's superParent.
                                    var f = new WebFlavorElement(htmlElement,
                                        curDoc,
                                        flavWebElement != null ? flavWebElement.superParent : flavWebDocument,
                                        popUpFrameElement);
                                    state.AddElement(f);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            catch (ArgumentException)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // parent is the frame or HTC document node when one was chosen above,
                        // otherwise root.
                        parent = parent ?? root as IHTMLDOMNode;
                        var col = (parent as IHTMLElement).children as IHTMLElementCollection;
                        // The count is read once, so the loop covers the collection as it was at
                        // this point. Items that are not IHTMLElement are skipped, and an
                        // ArgumentException stops the walk.
                        var count = col.length;

                        for (var i = 0; i < count; i++)
                        {
                            try
                            {
                                var elem = col.item(i, Type.Missing) as IHTMLElement;
                                if (elem != null)
                                {
                                    var popUpFrameElement = isFrameAccess ? flavWebElement : (flavWebElement != null ?
                                        flavWebElement.parentFrameElement : null);
                                    var f = new WebFlavorElement(
                                        elem,
                                        flavWebElement != null ? flavWebElement.HtmlParentDoc : (elem.document as IHTMLDocument2),
                                        flavWebElement != null ? flavWebElement.superParent : flavWebDocument,
                                        popUpFrameElement);
                                    state.AddElement(f);
                                }
                            }
                            catch (ArgumentException)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            var remoteWebDocument = state.SourceFlavorElement as WebDocumentRemoteFlavorElement;
            var remoteWebElement = state.SourceFlavorElement as WebRemoteFlavorElement;
            // Collects the handles referenced by every created remote child, so they can be passed
            // to the proxy's AddRefCounts in a single call.
            var allRefedHandles = new List<nint>();
            if (remoteWebDocument != null)
            {
                var dom = remoteWebDocument.Proxy;
                try
                {
                    // Each entry is an object array holding the element handle at index 0, the tag
                    // name at 1 and the id at 2. The element branch below also reads an optional
                    // frame flag at index 3.
                    var children = dom.GetDocumentOrElementChildren(remoteWebDocument.BrowserRef, IntPtr.Zero);
                    foreach (object[] child in children)
                    {
                        // The tag name and id prefill the new element's info dictionary.
                        var cinfo = new Dictionary<string, object>();
                        cinfo["tagname"] = child[1];
                        cinfo["id"] = child[2];

                        var f = new WebRemoteFlavorElement(
                            (nint)child[0],
                            remoteWebDocument.BrowserRef,
                            new List<nint>(),
                            remoteWebDocument.IeHandle,
                            dom,
                            cinfo,
                            false);
                        allRefedHandles.AddRange(f.RefedHandles);

                        state.AddElement(f);
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged as a warning, including one part way through the list.
                    // Children added before the failure stay in state.
                    logger.Warn(() => $"Failed to get remote web child elements from document: {e?.ToString()}");
                }
                finally
                {
                    // Runs even after an exception, so the handles of children already created are
                    // still counted. In this branch the call is made even when the array is empty.
                    dom.AddRefCounts(allRefedHandles.ToArray());
                }
            }

            if (remoteWebElement != null)
            {
                var proxy = remoteWebElement.Proxy;
                // A frame or iframe source makes every one of its children a frame-access child.
                var isFrameAccess = remoteWebElement.Tag == "frame" || remoteWebElement.Tag == "iframe";
                try
                {
                    var children = proxy.GetDocumentOrElementChildren(IntPtr.Zero, remoteWebElement.ElemRef);
                    foreach (object[] child in children)
                    {
                        // Each child gets its own fresh copy of the source's frame reference
                        // chain, so the source element's list is not passed on directly.
                        var newParents = new List<nint>(remoteWebElement.ParentFrameElemRefs);
                        var cinfo = new Dictionary<string, object>();
                        cinfo["tagname"] = child[1];
                        cinfo["id"] = child[2];
                        // A child's own frame flag applies to that child only.
                        var childFrameAccess = isFrameAccess || (child.Length >= 4 && (bool)child[3]);

                        var f = new WebRemoteFlavorElement(
                            (nint)child[0],
                            remoteWebElement.BrowserRef,
                            newParents,
                            remoteWebElement.IeHandle,
                            proxy,
                            cinfo,
                            false);
                        allRefedHandles.AddRange(f.RefedHandles);
                        // For frame-access children the source element's reference is appended to
                        // the chain. The chain therefore grows by one reference for each frame
                        // level crossed.
                        if (childFrameAccess)
                        {
                            f.ParentFrameElemRefs.Add(remoteWebElement.ElemRef);
                        }

                        state.AddElement(f);
                    }
                }
                catch (Exception e)
                {
                    logger.Warn(() => $"Failed to get remote web child elements from element: {e?.ToString()}");
                }
                finally
                {
                    // Unlike the document branch, the proxy is called only when at least one
                    // handle was collected.
                    if (allRefedHandles.Count > 0)
                    {
                        proxy.AddRefCounts(allRefedHandles.ToArray());
                    }
                }
            }
        } // Execute
    } // WebChildrenRule
}
