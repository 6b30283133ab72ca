/*
 * Defines the CefWeb flavor as one shared static instance, together with the Chromium window class
 * names that CefWebDocumentFlavorElement matches against host windows. It also builds the
 * JavaScript wrapper used for script execution and resolves uids into element chains. Uid lookup
 * asks the document's tab proxy for the node chain and turns it into linked CefWebFlavorElement
 * objects.
 */
using Ranorex.Core;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
    public class CefWebFlavor : Flavor
    {
        //used to be internal but needs to be public until Ranorex.Core.Testing becomes a dependency
        public const string ChromiumRenderWidgetClassName = "Chrome_RenderWidgetHostHWND";
        /// <summary>
        /// A prefix: the document element compares the host class against it with "0" appended.
        /// </summary>
        public const string ChromiumTargetClassName = "Chrome_WidgetWin_";
        public const string ChromiumFormsBrowserWindow = "CefBrowserWindow";
        public const string ChromiumCefSharpBrowserWindow = "ChromiumBrowserWindow";
        public const string ChromiumIntermediateD3DWindowClassName = "Intermediate D3D Window";

        private CefWebFlavor() : base("CefWeb", "The Chromium frameworks DOM flavor.")
        {
        }

        public static CefWebFlavor Instance { get { return instance; } }

        public override string UidAttributeName { get { return "id"; } }

        public override bool UseDesktopImageCapture { get { return true; } }

        /// <summary>
        /// Wraps the code in a function expression without invoking it, so "return 1" becomes
        /// "(function() {\r\nreturn 1\r\n})".
        /// </summary>
        internal static string GetJavascriptCallWrapper(string code)
        {
            return "(function() {\r\n" + code + "\r\n})";
        }

        internal static LinkedList<FlavorElement> GetElementFromUid(string uidValue, CefWebDocumentFlavorElement parentDoc, CefWebFlavorElement parentFrame, out UidFindResult result)
        {
            // The search starts at the frame's element id, or at id 1 when there is no frame.
            var lineageResult = parentDoc.Proxy.GetLineageFromUid(uidValue, parentFrame != null ? parentFrame.ElemId : 1);
            if (lineageResult.IsError)
            {
                result = UidFindResult.NotFound;
                return null;
            }
            
            var lineage = lineageResult.Success;
            
            if(lineage.Length == 0)
            {
                result = UidFindResult.NotFound;
                return null;
            }

            var resultLineage = new LinkedList<FlavorElement>();

            // Without a frame, an html element with id 1 is put first so that the chain starts at
            // the document root. With a frame, the first element found has no previous link.
            if (parentFrame == null)
            {
                resultLineage.AddLast(new CefWebFlavorElement(parentDoc, null, null, 1, "html"));
            }

            CefWebFlavorElement previousElement = parentFrame == null ? (CefWebFlavorElement)resultLineage.First.Value : null;
            foreach (var cefNodeRef in lineage)
            {
                var fe = new CefWebFlavorElement(parentDoc, previousElement, parentFrame, cefNodeRef.Id, cefNodeRef.TagName);
                previousElement = fe;
                resultLineage.AddLast(fe);
            }

            result = UidFindResult.Found;
            return resultLineage;
        }

        private static readonly CefWebFlavor instance = new CefWebFlavor();
    }
}
