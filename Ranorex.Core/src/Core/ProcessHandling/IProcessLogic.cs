/*
 * Supplies information on running processes, either all of them or a prefiltered set; the alias
 * fixes ProcessInfo to the transfer-object type.
 */
using Ranorex.Core.ProcessHandling.DataTransferObjects;
using ProcessInfo = Ranorex.Core.ProcessHandling.DataTransferObjects.ProcessInfo;
using System.Collections.Generic;

namespace Ranorex.Core.ProcessHandling
{
    internal interface IProcessLogic
    {
        IEnumerable<ProcessInfo> GetRunningProcessInfos();
        
        IEnumerable<ProcessInfo> GetPrefilteredRunningProcessInfos();
    }
}
