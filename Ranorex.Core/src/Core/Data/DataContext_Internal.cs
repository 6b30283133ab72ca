/*
 * Declares internal data-context extensions for walking lineage contexts that have sources and
 * resolving a variable's target context, plus a predicate interface that filters DataContext
 * instances.
 */
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Core.Data
{
    internal interface IDataContextInternal : IDataContext
    {
        IEnumerable<IDataContextInternal> GetLineageContextsWithSources();
        IDataContextInternal GetTargetContext(string variableName);  
    }

    internal interface IDataFilter
    {
        bool IsMatch(DataContext context);
    }
}
