/*
 * Uses the same offset script as the Electron strategy to get the document rectangle.
 */
using System.Drawing;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class NwJsFrameworkStrategy : IFrameworkStrategy
    {
        Rectangle? IFrameworkStrategy.GetDocumentRectangle(DomNode node)
        {
            var result = ElectronFrameWorkStrategy.ElectronGetDocumentRectangle(node);

            return result.ParseRectangle();
        }
    }
}
