/*
 * Reads the whitelisted process names and saves a new set of them to configuration.
 */
using System.Collections.Generic;

namespace Ranorex.Core.ProcessHandling
{
    internal interface IProcessConfigLogic
    {
        IEnumerable<string> GetWhitelistedProcessNames();
        
        void SaveWhitelistedProcessesToConfig(IEnumerable<string> processNames);
    }
}
