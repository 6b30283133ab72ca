/*
 * Matches a WPF node, its parent and its apparent parent against a fixed set of NodeDescription
 * rules by type name. For each of the three objects, the type lineage from ReflectionHelper is cut
 * down to the names that some rule uses in that slot, followed by a null, and the result is cached
 * per Type. Every combination of the three filtered lists becomes a candidate NodeDescription, and
 * the first candidate found in the rule set is the match. IsMatching also counts hits per rule.
 */
namespace Ranorex.Plugin.Wpf
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ranorex.Plugin.Wpf.Common;

    using global::System.Windows;

    internal sealed class NodesTypeMatcher
    {
        /// <summary>
        /// Candidates are looked up here by NodeDescription equality, and duplicate rules collapse
        /// into one entry.
        /// </summary>
        private readonly HashSet<NodeDescription>               rules                               = new HashSet<NodeDescription>();
        /// <summary>
        /// Starts at zero for every rule in the constructor, and only IsMatching increments it.
        /// </summary>
        private readonly Dictionary<NodeDescription, int>       ruleMatchCounter                    = new Dictionary<NodeDescription, int>();
        /// <summary>
        /// Type names used as Current by some rule; other names in a lineage can never complete a
        /// match, so they are dropped before combinations are built.
        /// </summary>
        private readonly HashSet<string>                        knownCurrentTypes                   = new HashSet<string>();
        private readonly HashSet<string>                        knownParentTypes                    = new HashSet<string>();
        private readonly HashSet<string>                        knownApparentParentTypes            = new HashSet<string>();
        /// <summary>
        /// One cache per slot, because each slot filters against a different set of known names.
        /// </summary>
        private readonly Dictionary<Type, string[]>             filteredCurrentTypeLineage          = new Dictionary<Type, string[]>();
        private readonly Dictionary<Type, string[]>             filteredParentTypeLineage           = new Dictionary<Type, string[]>();
        private readonly Dictionary<Type, string[]>             filteredApparentParentTypeLineage   = new Dictionary<Type, string[]>();
        /// <summary>
        /// Returned for a missing object, so only rules with null in that slot can match it.
        /// </summary>
        private static readonly IEnumerable<string>             NullItem                            = new[] {null as string};

        public NodesTypeMatcher(IEnumerable<NodeDescription> rules)
        {
            if (rules == null) throw new ArgumentNullException("rules");

            foreach (var rule in rules)
            {
                this.rules.Add(rule);
                // Uses the indexer rather than Add, so a duplicate rule does not throw.
                this.ruleMatchCounter[rule] = 0;

                if(rule.Current != null)        this.knownCurrentTypes.Add(rule.Current);
                if (rule.Parent != null)        this.knownParentTypes.Add(rule.Parent);
                if (rule.ApparentParent != null) this.knownApparentParentTypes.Add(rule.ApparentParent);
            }
        }

        public bool IsMatching(DependencyObject current, DependencyObject parent, DependencyObject apparentParent)
        {
            var match = FirstMatch(current, parent, apparentParent);

            if (match != null)
            {
                // The key exists because FirstMatch only returns items contained in rules, and
                // every rule got a counter in the constructor.
                ++this.ruleMatchCounter[match.Value];
            }

            return match != null;
        }

        internal NodeDescription? FirstMatch(DependencyObject current, DependencyObject parent, DependencyObject apparentParent)
        {
            var rgItems = GetPossibleRuleItems(current, parent, apparentParent).ToNullables();

            return rgItems.FirstOrDefault(x => this.rules.Contains(x.Value));
        }

        private static IEnumerable<string> GetFilteredTypeLineage(Type type, HashSet<string> knownTypes, Dictionary<Type, string[]> filteredTypeLineage)
        {
            if (type == null) return NullItem;

            string[] rgTypeNames;

            if (!filteredTypeLineage.TryGetValue(type, out rgTypeNames))
            {
                var rgLineage = ReflectionHelper.CreateTypeLineage(type);
                var numTypes = rgLineage.Length;
                var rgFiltered = new List<string>();

                for (var i = 0; i < numTypes; i++ )
                {
                    if (knownTypes.Contains(rgLineage[i]))
                        rgFiltered.Add(rgLineage[i]);
                }

                // The trailing null lets a rule that leaves this slot null match any type. For
                // example, a filtered lineage {Button} becomes {Button, null}.
                rgFiltered.Add(null);

                rgTypeNames = rgFiltered.ToArray();
                filteredTypeLineage[type] = rgTypeNames;
            }

            return rgTypeNames;
        }

        private IEnumerable<NodeDescription> GetPossibleRuleItems(DependencyObject current, DependencyObject parent, DependencyObject apparentParent)
        {
            var rgCurrentLineage = GetFilteredTypeLineage(current?.GetType(), this.knownCurrentTypes, this.filteredCurrentTypeLineage).ToArray();
            var rgParentLineage  = GetFilteredTypeLineage(parent?.GetType(), this.knownParentTypes, this.filteredParentTypeLineage).ToArray();
            var rgApparentLineage = GetFilteredTypeLineage(apparentParent?.GetType(), this.knownApparentParentTypes, this.filteredApparentParentTypeLineage).ToArray();

            // Builds the Cartesian product with current outermost. For lists of 2, 2 and 1 items
            // this gives four candidates in the order (c1,p1), (c1,p2), (c2,p1), (c2,p2), so
            // earlier current names take priority.
            return 
                (from curr in rgCurrentLineage
                from par in rgParentLineage
                from at in rgApparentLineage
                select new NodeDescription(curr, par, at)).ToArray();
        }
    }
}
