namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The DOM node types (the numbers the debug protocol reports as nodeType).
    /// </summary>
    internal enum NodeType
    {
        Element = 1,
        Text = 3,
        Document = 9,
        DocumentFragment = 11
    }
}
