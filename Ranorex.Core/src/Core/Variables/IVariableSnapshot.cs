/*
 * Read-only map from variable names to values, returned by IVariableService.GetSnapshot.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Core.Variables
{
    internal interface IVariableSnapshot
    {
        IReadOnlyDictionary<CIName, object> Vars { get; }
    }
}
