using System;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The tab-to-window mapping of an <see cref="ICefDom"/>, for the plug-in's window strategies.
    /// </summary>
    public interface ICefDomInternal
    {
        CefResult<bool> RemoveCachedTabWindowMapping(Guid id);
        CefResult<ReplaceWindowInfo[]> GetAlreadyMappedWindowInfos();
    }
}
