/*
 * Glue rule that turns a Qt widget of class QWebView or QGraphicsWebView into one "qtweb" document
 * element. Any other source adds nothing.
 */
using Ranorex.Core;
using System;

namespace Ranorex.Plugin
{
    public class QtWebDocumentRule : LineageGlueRule
    {
        public QtWebDocumentRule()
            : base("qt_web_documents", "Creates the default top level web document for the Qt Webkit DOM.", "qt", "qtweb", Action.Create)
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            var sourceFlavorElement = state.SourceFlavorElement as QtWidgetFlavorElement;

            if (sourceFlavorElement != null)
            {
                if (sourceFlavorElement.IsClazz("QWebView") || sourceFlavorElement.IsClazz("QGraphicsWebView"))
                {
                    // The document's WebKit proxy is obtained from the widget's base automation
                    // proxy.
                    var webkitProxy = sourceFlavorElement.QtBaseProxy.GetWebKitAutomation();

                    var itemId = sourceFlavorElement.ElemId;
                    // When the widget is proxied by a graphics item, that item backs the
                    // document's geometry and pass-through calls; otherwise the widget itself
                    // does.
                    var webView = (FlavorElement)sourceFlavorElement.ProxyGfxItem ?? sourceFlavorElement;
                    var documentElement = new QtWebDocumentFlavorElement(webkitProxy, itemId, webView);

                    state.AddElement(documentElement);
                }
            }
        }
    }
}
