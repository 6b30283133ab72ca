/*
 * Offsets the page's screen position by the whole frame size to get the document rectangle, then
 * parses the "x;y;w;h" result.
 */
using System.Drawing;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class JCefFrameworkStrategy : IFrameworkStrategy
    {
        Rectangle? IFrameworkStrategy.GetDocumentRectangle(DomNode node)
        {
            var result = JCefGetDocumentRectangle(node);

            return result.ParseRectangle();
        }

        internal static CefResult<Newtonsoft.Json.Linq.JToken> JCefGetDocumentRectangle(DomNode node)
        {
            // Unlike the Electron script, the full horizontal difference is added. For example,
            // outer 1016x839 and inner 1000x800 give x = screenLeft + 16 and y = screenTop + 39,
            // with size 1000x800.
            return node.RuntimeObject.Invoke(@"function(){
                        var offsetX = Math.max(0, window.outerWidth - window.innerWidth);
                        var offsetY = Math.max(0, window.outerHeight - window.innerHeight);

                        var windowX = window.screenLeft + offsetX;
                        var windowY = window.screenTop + offsetY;

                        var windowWidth = window.innerWidth;
                        var windowHeight = window.innerHeight;

                        return windowX + ';' + windowY  + ';' + windowWidth + ';' + windowHeight;
                }", true);
        }
    }
}
