using System;
using System.Collections.Generic;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Defines <see cref="DiffScope{T}"/> and its utilities.
    /// </summary>
    public class DiffScope<T>
    {
        /// <summary>
        /// Identifier of scope (By default, it is DataBinding id to which they are declared)
        /// </summary>
        public string ScopeId { get; internal set; }

        /// <summary>
        /// List of <see cref="DiffItem{T}"/> associated with scope
        /// </summary>
        public IList<DiffItem<T>> DiffItems { get; internal set; }

        /// <summary>
        /// Sorts difference item to corresponding scopes in which they are declared.
        /// This is needed for reordering to not take atoms which are declared in another scopes.
        /// </summary>
        public static IDictionary<string, DiffScope<T>> BuildScopes(IList<DiffItem<T>> diffItems)
        {
            var scopes = new Dictionary<string, DiffScope<T>>(StringComparer.Ordinal);

            foreach (var di in diffItems)
            {
                // Items without a scope share the "DEFAULT" bucket. That bucket would also collide
                // with a real scope literally named DEFAULT.
                var scopeId = di.RelatedNode.Scope ?? "DEFAULT";

                if (!scopes.TryGetValue(scopeId, out var scope))
                {
                    scopes[scopeId] = scope = new DiffScope<T>
                    {
                        ScopeId = scopeId,
                        DiffItems = new List<DiffItem<T>>()
                    };
                }

                scope.DiffItems.Add(di);
            }

            return scopes;
        }
    }
}
