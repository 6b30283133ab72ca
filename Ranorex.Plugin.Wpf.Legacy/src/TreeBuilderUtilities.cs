/*
 * Helpers for walking a WPF element tree over both its logical and visual links. They find an
 * element's live parents, and they return logical or visual children only when the matching
 * ExpandTrees flag is set. They also rank two DataGrid header types ahead of other indices and map
 * rule-evaluator decisions to NodeOperations for each walked node. The lineage variant limits that
 * mapping to nodes in a given set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ranorex.Libs.Collections;
namespace Ranorex.Plugin.Wpf
{
    static class TreeBuilderUtilities
    {
        public static void GetLiveParents(DependencyObject current, out DependencyObject logicalParent, out DependencyObject visualParent)
        {
            if (current == null) {
                throw new ArgumentNullException("current");
            }
            logicalParent = LogicalHelper.TryGetParent(current);
            visualParent = VisualHelper.TryGetParent(current);
        }
        /// <summary>
        /// This is an iterator, so the null check throws when enumeration starts, not at the call.
        /// It yields zero, one or two parents, logical first, and does not check whether both are
        /// the same object.
        /// </summary>
        public static IEnumerable<DependencyObject> GetLiveParentsEnum(DependencyObject value)
        {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            DependencyObject logicalParent;
            DependencyObject visualParent;
            GetLiveParents(value, out logicalParent, out visualParent);
            if (logicalParent != null) {
                yield return logicalParent;
            }
            if (visualParent != null) {
                yield return visualParent;
            }
        }
        /// <summary>
        /// A walk that leaves the Logical bit out of treeSelection gets no logical children here.
        /// </summary>
        public static IEnumerable<DependencyObject> GetActiveLogicalChildren(this TreeWalkItem<DependencyObject> cursor, ExpandTrees treeSelection)
        {
            if ((treeSelection & ExpandTrees.Logical) != 0) {
                return LogicalHelper.GetChildren(cursor.Current);
            }
            return Enumerable.Empty<DependencyObject>();
        }
        public static IEnumerable<DependencyObject> GetActiveVisualChildren(this TreeWalkItem<DependencyObject> cursor, ExpandTrees treeSelection)
        {
            if ((treeSelection & ExpandTrees.Visual) != 0) {
                return VisualHelper.GetChildren(cursor.Current);
            }
            return Enumerable.Empty<DependencyObject>();
        }
        /// <summary>
        /// The type is matched by full name. A result of -1 sits below every non-negative index
        /// passed in; other types keep their index.
        /// </summary>
        public static int GridHeadersFirst(DependencyObject value, int index)
        {
            var item = value.GetType().FullName;
            if (item == "System.Windows.Controls.Primitives.DataGridRowHeader" || item == "System.Windows.Controls.Primitives.DataGridColumnHeadersPresenter") {
                return -1;
            }
            return index;
        }
        /// <summary>
        /// The checks run in order, so a skipped element is never descended even if the later rules
        /// would also match it.
        /// </summary>
        public static NodeOperations SelectChildren(RuleEvaluator re, TreeWalkItem<DependencyObject> cursor)
        {
            // The root at level 0 is always descended and never taken, whatever the rules say.
            if (cursor.Level == 0) {
                return NodeOperations.Descend;
            }
            if (re.SkipElement(cursor.Current, cursor.Parent, cursor.ApparentParent)) {
                return NodeOperations.None;
            }
            if (re.SkipToChildren(cursor.Current, cursor.Parent, cursor.ApparentParent)) {
                return NodeOperations.Descend;
            }
            if (re.SkipToNullOrSingleChild(cursor.Current, cursor.Parent, cursor.ApparentParent)) {
                // Both flags are returned together; the walker's child count decides which one
                // applies.
                return NodeOperations.TakeIfMultipleChildren | NodeOperations.DescendIfSingleChild;
            }
            return NodeOperations.Take;
        }
        public static NodeOperations SelectLineageChildren(IStrauch<DependencyObject> lineage, RuleEvaluator re, TreeWalkItem<DependencyObject> cursor)
        {
            // Nodes outside the lineage are neither taken nor descended, which limits the walk to
            // one branch.
            if (!lineage.Contains(cursor.Current)) {
                return NodeOperations.None;
            }
            return SelectChildren(re, cursor);
        }
    }
}
