using Ranorex.Common.Extensions;
using Ranorex.Core;
using System;
using System.Linq;

namespace Ranorex.Controls.Utils
{
    /// <summary>
    /// Builds the ElementInfo written by a repository export, choosing the path and the attribute
    /// source separately.
    /// </summary>
    public static class RepositoryExportPathResolver
    {
        private const string NullMarker = "<null>";

        /// <summary>
        /// Creates ElementInfo with a selected path while preserving best metadata source.
        /// </summary>
        /// <param name="currentElement">The element found while checking the selected path.</param>
        /// <param name="rxPathEditor">The path editor containing the selected path (if open).</param>
        /// <param name="currentElementInfo">The ElementInfo of the current element in repository.</param>
        /// <param name="sourceName">The source name for the element info.</param>
        /// <returns>A new ElementInfo with the selected path and best attribute source.</returns>
        public static ElementInfo CreateElementInfoForRepositoryExport(
            Element currentElement,
            RxPathEditor rxPathEditor,
            ElementInfo currentElementInfo,
            string sourceName)
        {
            // Without an element there is nothing to export, so the result is null.
            if (currentElement == null)
                return null;

            // Get the best path to use
            RxPath bestPath = null;

            // Priority 1: Selected path from RxPathEditor (if in edit mode and check passed)
            if (rxPathEditor != null && rxPathEditor.EditMode && rxPathEditor.PathOk)
            {
                // The editor's path wins only in edit mode with a passing check. Otherwise the
                // repository path is used, and with neither the info gets a null path.
                bestPath = rxPathEditor.CurrentPath;
            }
            // Priority 2: Current element's path from repository
            else if (currentElementInfo?.Path != null)
            {
                bestPath = currentElementInfo.Path;
            }

            // Clone best path to avoid reference issues
            var clonedPath = bestPath != null ? (RxPath)bestPath.Clone() : null;

            // Create new ElementInfo with cloned path
            var newElementInfo = ElementInfo.Create(currentElement, clonedPath, null, false, true, sourceName, true);

            // The freshly created info may carry weaker attributes than other sources, so its
            // element is swapped for the best of three.
            ForceRewriteElementAttributes(newElementInfo, currentElement, currentElementInfo, clonedPath, sourceName);

            return newElementInfo;
        }

        /// <summary>
        /// Force-rewrites element attributes in repository export by selecting the best available attribute source.
        /// </summary>
        /// <param name="info">ElementInfo object to receive the best attribute source.</param>
        /// <param name="currentElement">Element found while checking the selected path.</param>
        /// <param name="currentElementInfo">ElementInfo from repository for the currently selected element.</param>
        /// <param name="exportPath">Path used for export (kept as source path for attribute replay).</param>
        /// <param name="sourceName">Source name used when creating candidate ElementInfo instances.</param>
        /// <remarks>
        /// This method prefers the attribute set with better quality (non-null/non-whitespace values),
        /// then falls back to richer attribute counts when quality is equal.
        /// </remarks>
        private static void ForceRewriteElementAttributes(
            ElementInfo info,
            Element currentElement,
            ElementInfo currentElementInfo,
            RxPath exportPath,
            string sourceName)
        {
            if (info == null)
                return;

            // Candidates are checked in order: the new info's element, the repository element,
            // then the check-created one. Score decides first and attribute count breaks ties; a
            // full tie keeps the earlier candidate.
            Element bestElement = info.Element;
            var bestValues = CaptureAttributeValues(bestElement);
            int bestAttributeCount = bestValues.Count;
            int bestQualityScore = GetAttributeQualityScore(bestValues);

            Element currentInfoElement = currentElementInfo?.Element;
            if (currentInfoElement != null)
            {
                var currentInfoValues = CaptureAttributeValues(currentInfoElement);
                int currentInfoAttributeCount = currentInfoValues.Count;
                int currentInfoQualityScore = GetAttributeQualityScore(currentInfoValues);

                // Repository score 3 with 6 attributes beats new score 3 with 4. Repository score
                // 3 never beats score 4, whatever the counts.
                if (currentInfoQualityScore > bestQualityScore ||
                    (currentInfoQualityScore == bestQualityScore && currentInfoAttributeCount > bestAttributeCount))
                {
                    bestElement = currentInfoElement;
                    bestAttributeCount = currentInfoAttributeCount;
                    bestQualityScore = currentInfoQualityScore;
                }
            }

            if (currentElement != null)
            {
                // note: attribute values are there good because of the check creation
                var checkInfo = ElementInfo.Create(currentElement, exportPath, null, false, false, sourceName, false);
                var candidate = checkInfo?.Element;
                if (candidate != null)
                {
                    var candidateValues = CaptureAttributeValues(candidate);
                    int candidateAttributeCount = candidateValues.Count;
                    int candidateQualityScore = GetAttributeQualityScore(candidateValues);

                    if (candidateQualityScore > bestQualityScore ||
                        (candidateQualityScore == bestQualityScore && candidateAttributeCount > bestAttributeCount))
                    {
                        bestElement = candidate;
                    }
                }
            }

            // Assigns only when a different element won.
            if (bestElement != null && !ReferenceEquals(info.Element, bestElement))
            {
                info.Element = bestElement;
            }
        }

        /// <summary>
        /// Calculates a quality score for a captured attribute set.
        /// </summary>
        /// <param name="values">Captured attribute values (name to string value mapping).</param>
        /// <returns>
        /// The number of attributes with meaningful values (not null/whitespace and not a <null> marker).
        /// </returns>
        private static int GetAttributeQualityScore(System.Collections.Generic.Dictionary<string, string> values)
        {
            // The marker match ignores case: values x, blank and <null> score 1 of 3.
            return values.Count(kvp =>
                !string.IsNullOrWhiteSpace(kvp.Value) &&
                !string.Equals(kvp.Value, NullMarker, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Captures attribute values from static and dynamic attributes.
        /// </summary>
        /// <param name="element">Element to inspect.</param>
        /// <returns>Dictionary of attribute names and their string values.</returns>
        private static System.Collections.Generic.Dictionary<string, string> CaptureAttributeValues(Element element)
        {
            // Names compare case-insensitively, so static names differing only in case share one
            // entry and the later value stays.
            var values = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var attributeDescriptor in element.Attributes)
            {
                string attributeName = attributeDescriptor?.Name;
                var rawValue = element.GetAttributeValue(attributeName);
                // Null values become the marker, so they count toward the attribute total but not
                // the score.
                values[attributeName] = rawValue?.ToString() ?? NullMarker;
            }

            foreach (string dynamicAttributeName in element.DynamicCapability.Attributes.Keys)
            {
                var rawValue = element.GetAttributeValue(dynamicAttributeName);
                string stringValue = rawValue?.ToString() ?? NullMarker;

                // && binds tighter than ||. A dynamic value fills a missing, blank or marker
                // entry, and any non-blank, non-marker dynamic value overrides the static one. A
                // blank dynamic value never hides a meaningful static one.
                if (!values.ContainsKey(dynamicAttributeName) ||
                    StringExtensions.IsNullOrWhiteSpace(values[dynamicAttributeName]) ||
                    values[dynamicAttributeName] == NullMarker ||
                    !StringExtensions.IsNullOrWhiteSpace(stringValue) &&
                    stringValue != NullMarker)
                {
                    values[dynamicAttributeName] = stringValue;
                }
            }

            return values;
        }
    }
}
