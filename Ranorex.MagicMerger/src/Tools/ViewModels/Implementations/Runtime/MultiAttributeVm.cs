/*
 * Turns a name-to-value map of attributes into AttributeVm rows sorted by name, each built without
 * node or parent info, so a row carries only its name and value.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Tools.ViewModels.Implementations.Runtime.Utils;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    /// <summary>
    /// The attributes of the conflicted node that the conflict shows, by name.
    /// </summary>
    internal sealed class MultiAttributeVm : StructuredDiffPartBaseVm
    {
        public MultiAttributeVm(IReadOnlyDictionary<string, string> attributes)
        {
            // OrderBy uses the default string comparer, so "id" sorts before "Name".
            Attributes = attributes
                .OrderBy(a => a.Key)
                .Select(a => new AttributeVm(new AttributeConflictInfo(Opt<ConflictedNodeInfo>.None, Opt<ConflictedNodeInfo>.None, a.Key, a.Value)))
                .ToList();
        }

        public IReadOnlyList<AttributeVm> Attributes { get; }
    }
}
