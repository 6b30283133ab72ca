/*
 * Reads the page's screen position and inner width and height, then parses them into a rectangle.
 */
using System.Drawing;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class CefSharpFrameworkStrategy : IFrameworkStrategy
    {
        Rectangle? IFrameworkStrategy.GetDocumentRectangle(DomNode node)
        {
            var x = GenericFrameworkStrategy.GetDocumentRectangleInner(node);

            return x.ParseRectangle();
        }
    }
}
