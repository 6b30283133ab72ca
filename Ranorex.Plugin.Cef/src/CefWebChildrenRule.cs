using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin
{
    /// <summary>Rule to populate the children of a Cef Web Flavor Element.</summary>
    public class CefWebChildrenRule : LineageGlueRule
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public CefWebChildrenRule() : base("cef_web_child_elements",
                                           "Creates the default child elements in the cef DOM.",
                                           "cefweb", "cefweb", Action.Create)
        {
        }

        /// <summary>Execute this rule.</summary>
        /// <param name="state">The state of the current glue rule for the element.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // Don't walk the DOM if the top-level ancestor is disabled
            if (!state.SourceElement.TopLevelAncestor.Enabled)
                return;

            //if last child node is a document create child elements of first level
            if (state.SourceFlavorElement is CefWebDocumentFlavorElement sourceDocument)
            {
                // Only a document's top-level nodes are added here; deeper nodes come from this
                // rule running again on each new element.
                var cefResult = sourceDocument.Proxy.GetDocumentChildren();
                if (cefResult.IsSuccess)
                {
                    // An error result adds nothing, so the document shows no children and no
                    // exception reaches the caller.
                    foreach (var childNode in cefResult.Success)
                    {
                        var element = new CefWebFlavorElement(sourceDocument, null, null, childNode.Id, childNode.TagName);
                        state.AddElement(element);
                    }
                }
            }

            //if last child node is not a document check if the current last sibling is a web_view
            if (state.SourceFlavorElement is CefWebFlavorElement cwfe)
            {
                // if child element is only a web wrapper, go to child document object
                // empty summary, no text, but has source-object - components that are marked
                // as web_view in chrome accessibility tree are only wrapper to document object and should have the same coordinates
                if (cwfe.IsWebViewElement)
                {
                    // The top-level handle is the fallback for an element that has no handle of
                    // its own.
                    var webViewParentHwnd = (nint)state.SourceElement.TopLevelAncestor.GetAttributeValue("handle");
                    // A handle attribute that is not an nint also falls back to the top-level
                    // handle.
                    var hwnd = state.SourceElement.GetAttributeValue("handle") as nint? ?? webViewParentHwnd;
                    // A missing src becomes an empty string, so the match below then needs a tab
                    // whose Url is empty.
                    var src = state.SourceElement.GetAttributeValue("src") as string ?? "";
                    var replaceWindowsResult = cwfe.ParentDocument.Proxy.GetAlreadyMappedWindowInfos();
                    // An error from the mapped-window or tab call leaves the wrapper without
                    // children.
                    if (replaceWindowsResult.IsError)
                        return;
                    var allTabsResult = cwfe.ParentDocument.Proxy.GetAllTabs(replaceWindowsResult.Success);
                    if (allTabsResult.IsError)
                        return;
                    // A tab matches only on same window handle, same URL and same size as the
                    // wrapper, since the web_view wrapper and its document share the same bounds.
                    var tabs = allTabsResult.Success.Where(t =>
                                               t.WindowInfo.Hwnd.Equals(hwnd) && t.Url.Equals(src) &&
                                               t.WindowInfo.Bounds.Size.Equals(
                                                   state.SourceElement.Size))
                                           .ToArray();
                    // With no matching tab nothing is added and the rule falls through to the end,
                    // so the wrapper has no children.
                    if (tabs.Any())
                    {
                        // Several matching tabs are possible; only the first is published.
                        var webDocument = tabs.Select(v =>
                            new CefWebDocumentFlavorElement(cwfe, v.WindowInfo, state.SourceElement.TopLevelAncestor, 
                                                            cwfe.ParentDocument.DomProxy, new CefTab(cwfe.ParentDocument.DomProxy, v.Id),
                                                            useParentElementRectangle: true)).First();
                        state.AddElement(webDocument);
                        // The wrapper gets the document as its single child, and none of its own
                        // DOM children.
                        return;
                    }
                }
                else
                {
                    // Prevent cycles
                    var parentElement = cwfe.IsFrameElement ? (CefWebFlavorElement) null : cwfe;
                    // A frame becomes the frame parent of its own children; other nodes pass their
                    // frame on, so each child knows the nearest enclosing frame.
                    var parentFrameElement = cwfe.IsFrameElement ? cwfe : cwfe.ParentFrameElement;
                    // An error result adds no children and skips the frame fallback below.
                    var childrenResult = cwfe.Proxy.GetChildren();
                    if (childrenResult.IsSuccess)
                    {
                        foreach (var childNode in childrenResult.Success)
                        {
                            state.AddElement(new CefWebFlavorElement(cwfe.ParentDocument, parentElement, parentFrameElement,
                                                                     childNode.Id, childNode.TagName));
                        }

                        // a frame element without children gets the children of its matching document
                        if (cwfe.IsFrameElement && !childrenResult.Success.Any())
                        {
                            // Same tab lookup as the web_view case, but without the size check, so
                            // a frame is matched on handle and URL alone.
                            var webViewParentHwnd = (nint)state.SourceElement.TopLevelAncestor.GetAttributeValue("handle");
                            var hwnd = state.SourceElement.GetAttributeValue("handle") as nint? ?? webViewParentHwnd;
                            var src = state.SourceElement.GetAttributeValue("src") as string ?? "";
                            var replaceWindowsResult = cwfe.ParentDocument.Proxy.GetAlreadyMappedWindowInfos();
                            if (replaceWindowsResult.IsError)
                                return;
                            var allTabsResult = cwfe.ParentDocument.Proxy.GetAllTabs(replaceWindowsResult.Success);
                            if (allTabsResult.IsError)
                                return;
                            var tabs = allTabsResult.Success.Where(t => t.WindowInfo.Hwnd.Equals(hwnd) && t.Url.Equals(src))
                                                    .ToArray();
                            if (tabs.Any())
                            {
                                var webDocument = tabs.Select(v =>
                                    new CefWebDocumentFlavorElement(cwfe, v.WindowInfo, state.SourceElement.TopLevelAncestor,
                                                                    cwfe.ParentDocument.DomProxy, new CefTab(cwfe.ParentDocument.DomProxy,
                                                                                                            v.Id),
                                                                    useParentElementRectangle: false)).First();
                                // The document is only used to load its top-level nodes and is
                                // never added itself, so its nodes show up directly under the
                                // frame.
                                var docChildrenResult = webDocument.Proxy.GetDocumentChildren();
                                // On error the rule returns, and the frame keeps its empty child
                                // list.
                                if(docChildrenResult.IsError)
                                    return;

                                foreach (var doc in docChildrenResult.Success)
                                {
                                    // The children point at the new document but keep the frame as
                                    // their frame parent.
                                    state.AddElement(new CefWebFlavorElement(webDocument, null, cwfe, doc.Id, doc.TagName));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
