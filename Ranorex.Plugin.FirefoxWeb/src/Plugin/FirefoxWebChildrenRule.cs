using System;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The child glue rule is a <see cref="LineageGlueRule"/> that creates the
    /// default child elements in the FirefoxWeb DOM.
    /// </summary>
    /// <seealso cref="LineageGlueRule"/>
    public class FirefoxWebChildrenRule : LineageGlueRule
    {
        /// <summary>
        /// Constructor of the FirefoxWebChildrenRule class.
        /// </summary>
        public FirefoxWebChildrenRule()
            : base("firefox_web_child_elements", "Creates the default child elements in the Firefox DOM.",
            "firefoxweb", "firefoxweb", Action.Create)
        { }

        /// <summary>
        /// Executes <see cref="FirefoxWebChildrenRule">
        /// child rule</see> to retrieve all children of
        /// given <see cref="GlueRuleExecutionState"/>.
        /// </summary>
        /// <param name="state">State of the rule's execution.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            FirefoxWebDocumentFlavorElement docElem = (state.SourceFlavorElement as FirefoxWebDocumentFlavorElement);
            if (docElem != null)
            {
                var children = docElem.Proxy.GetDocumentChildren(docElem.CalcWindowId(), docElem.TabId, 0);
                if (children != null)
                    foreach (var child in children)
                    {
                        var childElem = new FirefoxWebFlavorElement(docElem, null, null, child, null);
                        if (childElem.Tag != "embed") // because embed in Firefox is most probably plugged object.
                            state.AddElement(childElem);
                    }
            }

            FirefoxWebFlavorElement webElem = (state.SourceFlavorElement as FirefoxWebFlavorElement);
            if (webElem != null)
            {
                if (!webElem.IsFrameElement)
                {
                    var children = webElem.ParentDocument.Proxy.GetElementChildren(webElem.ElemId);
                    if (children != null)
                        foreach (var childRef in children)
                            state.AddElement(new FirefoxWebFlavorElement(webElem.ParentDocument, webElem, webElem.ParentFrameElement, childRef.Ref, childRef.TagName));
                }
                else
                {
                    var children = webElem.FrameElementFrameId == NpPtr.BlankFrameId ?
                        webElem.ParentDocument.Proxy.GetFrameElementChildren(webElem.ElemId) :
                        webElem.ParentDocument.Proxy.GetDocumentChildren(webElem.ElemId.WndId, webElem.ElemId.TabId, webElem.FrameElementFrameId);
                    if (children != null)
                        foreach (var child in children)
                            state.AddElement(new FirefoxWebFlavorElement(webElem.ParentDocument, null, webElem, child, null));
                }
            }
        }
    }

    /// <summary>
    /// Firefox web object child rule is a <see cref="LineageGlueRule"/> that creates the
    /// win32 child element for embedded object tags in Firefox.
    /// </summary>
    public class FirefoxWebObjectChildrenRule : LineageGlueRule
    {
        /// <summary>
        /// Constructor of the FirefoxWebObjectChildrenRule class.
        /// </summary>
        public FirefoxWebObjectChildrenRule()
            : base("firefox_web_object_child_elements", "Creates the win32 child element for embedded object tags in Firefox.",
            "firefoxweb", "win32", Action.Create, new string[0], new string[0])
        { }

        /// <summary>
        /// Executes <see cref="FirefoxWebObjectChildrenRule">
        /// child rule</see> to retrieve all children of
        /// given <see cref="GlueRuleExecutionState"/>.
        /// </summary>
        /// <param name="state">State of the rule's execution.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            FirefoxWebFlavorElement webElem = (state.SourceFlavorElement as FirefoxWebFlavorElement);
            if (webElem == null || webElem.Tag != "object")
                return;

            Rectangle screenRect = state.SourceElement.ScreenRectangle;
            Point spotPoint = screenRect.Location + new Size(screenRect.Width / 2, screenRect.Height / 2);
            IntPtr foundHwnd = Win32.WindowFromPointEx(spotPoint, webElem.ParentDocument.RootHwnd);
            if (foundHwnd == IntPtr.Zero)
                foundHwnd = Win32.DeepestDescendantFromPoint(spotPoint, webElem.ParentDocument.RootHwnd);

            if (foundHwnd != IntPtr.Zero && !Win32Flavor.Instance.IsFilteredWindow(foundHwnd, false))
                state.AddElement(new Win32FlavorElement(foundHwnd));
        }
    }
}
