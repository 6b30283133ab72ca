using System.Drawing;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Where a framework puts the document of a tab.
    /// </summary>
    internal interface IFrameworkStrategy
    {
        Rectangle? GetDocumentRectangle(DomNode node);
    }
}
