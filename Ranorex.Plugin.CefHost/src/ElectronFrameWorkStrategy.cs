/*
 * Computes the document rectangle inside the page by adding assumed window-frame offsets to the
 * screen position, then parses the result into a rectangle.
 */
using System.Drawing;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class ElectronFrameWorkStrategy : IFrameworkStrategy
    {
        Rectangle? IFrameworkStrategy.GetDocumentRectangle(DomNode node)
        {
            var result = ElectronGetDocumentRectangle(node);

            return result.ParseRectangle();
        }

        internal static CefResult<Newtonsoft.Json.Linq.JToken> ElectronGetDocumentRectangle(DomNode node)
        {
            // Half of the horizontal frame is taken as the side border, and the rest of the
            // vertical frame as the title bar. For example, outer 1016x839 and inner 1000x800 give
            // offsetX 8 and offsetY 39, so x = screenLeft + 8 and y = screenTop + 31. The result
            // is "x;y;w;h".
            return node.RuntimeObject.Invoke(@"function(){
                        var offsetX = Math.max(0, (window.outerWidth - window.innerWidth) / 2);
                        var offsetY = Math.max(0, window.outerHeight - window.innerHeight);

                        var windowX = window.screenLeft + offsetX;
                        var windowY = window.screenTop + (offsetY - offsetX);

                        var windowWidth = window.innerWidth;
                        var windowHeight = window.innerHeight;

                        return windowX + ';' + windowY  + ';' + windowWidth + ';' + windowHeight;
                }", true);
        }
    }
}
