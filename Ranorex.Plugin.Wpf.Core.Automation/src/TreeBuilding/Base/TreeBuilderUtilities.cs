/*
 * Provides helpers for reading an element's live logical and visual parents and for placing
 * DataGrid header parts first. GetLiveParentsEnum yields the logical parent, then the visual
 * parent, skipping nulls; a parent that is both is yielded twice.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Core.Tools.Base;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base
{
	internal static class TreeBuilderUtilities
	{
		/// <summary>
		/// The null check runs at call time because the iterator is a local function; a plain
		/// iterator method would defer the throw until enumeration.
		/// </summary>
		public static IEnumerable<DependencyObject> GetLiveParentsEnum(DependencyObject value)
		{
			if (value == null) {
				throw new ArgumentNullException("value");
			}

			return EnumerateParents();

			IEnumerable<DependencyObject> EnumerateParents()
			{
				GetLiveParents(value, out var logicalParent, out var visualParent);

				if (logicalParent != null) {
					yield return logicalParent;
				}

				if (visualParent != null) {
					yield return visualParent;
				}
			}
		}

		public static void GetLiveParents(DependencyObject current, out DependencyObject logicalParent,
			out DependencyObject visualParent)
		{
			if (current == null) {
				throw new ArgumentNullException("current");
			}

			logicalParent = LogicalHelper.TryGetParent(current);
			visualParent = VisualHelper.TryGetParent(current);
		}

		/// <summary>
		/// Returns -1 for a DataGrid row header or column headers presenter and keeps the index for
		/// anything else. Matching uses the exact full type name, so subclasses keep their index.
		/// </summary>
		public static int GridHeadersFirst(DependencyObject value, int index)
		{
			var typename = value.GetType().FullName;
			if (typename == "System.Windows.Controls.Primitives.DataGridRowHeader" ||
			    typename == "System.Windows.Controls.Primitives.DataGridColumnHeadersPresenter") {
				return -1;
			}

			return index;
		}
	}
}
