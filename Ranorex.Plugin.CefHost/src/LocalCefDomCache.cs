using System.Collections.Concurrent;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The DOM services the automation process keeps for itself, one per target process.
    /// </summary>
    internal sealed class LocalCefDomCache
    {
        private readonly ConcurrentDictionary<int, ICefDom> doms = new ConcurrentDictionary<int, ICefDom>();

        internal static LocalCefDomCache Instance { get; } = new LocalCefDomCache();

        internal ICefDom GetOrAddDom(int processId)
        {
            return doms.GetOrAdd(processId, pid => new CefDom(pid));
        }
    }
}
