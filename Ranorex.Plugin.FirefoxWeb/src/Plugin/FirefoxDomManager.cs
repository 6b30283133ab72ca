/*
 * Caches one IDom per Firefox process id. The first lookup creates it through FirefoxDom, and
 * later lookups for that id return the cached instance.
 */
using System.Collections.Generic;

using Ranorex.Plugin.FirefoxIpc;

namespace Ranorex.Plugin
{
    public static class FirefoxDomManager
    {
        public static IDom GetFirefoxClientInterface(int processId)
        {
            if (doms.ContainsKey(processId))
                return doms[processId];

            var dom = FirefoxDom.GetFirefoxClientInterface(processId);
            doms[processId] = dom;
            return dom;
        }

        static Dictionary<int, IDom> doms = new Dictionary<int, IDom>();
    }
}
