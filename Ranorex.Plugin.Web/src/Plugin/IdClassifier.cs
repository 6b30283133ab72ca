/*
 * Learns id patterns from a set of sample ids and then classifies ids as dynamic when any learned
 * pattern matches them, also returning the first matching pattern's smart id or extracted value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ranorex.Plugin;
using Ranorex.Core.Data;

namespace Ranorex.Plugin
{
    internal class IdClassifier
    {
        private List<Pattern> patterns = new List<Pattern>();

        public void Train(IEnumerable<string> ids)
        {
            var tempPatterns = new List<Pattern>();
            // As a SortedSet, ids the comparer rates equal are kept once, and iteration follows
            // the comparer's order.
            var set = new SortedSet<string>(ids, new StringLenComparer());
            while (set.Count > 0) {
                // Each round seeds a pattern from the first remaining id and removes every id it
                // matches, so each id is assigned to the first pattern that matches it.
                var pattern = Pattern.Create(set.FirstOrDefault());
                var remove = new List<string>();
                int matchCount = 0;
                foreach (var item in set) {
                    if (pattern.Regex.IsMatch(item)) {
                        pattern.Values.Add(item);
						remove.Add(item);
                        matchCount++;
                    }
                }
                foreach (var item in remove) {
                    set.Remove(item);
                }
				tempPatterns.Add(pattern);
            }

            // Only patterns whose Reclassify returns true are kept; the list is replaced whole, so
            // earlier training is discarded.
            patterns = tempPatterns.Where (p => p.Reclassify ()).ToList ();
        }

        public bool IsDynamic(string id)
        {
            // Null, empty or whitespace ids always count as dynamic.
            if (string.IsNullOrWhiteSpace(id)) return true;
            foreach (var p in patterns) {
                if (p.Regex.IsMatch(id)) {
                    return true;
                }
            }
            return false;
        }

        public string GetSmartValue(string id)
        {
            foreach (var p in patterns)
            {
                if (p.Regex.IsMatch(id))
                {
                    return p.ExtractValue(id);
                }
            }
            return null;
        }

        public string GetSmartId(string id)
        {
            foreach (var p in patterns)
            {
                if (p.Regex.IsMatch(id))
                {
                    return p.SmartId;
                }
            }
            return null;
        }
    }
}
