/*
 * Counts module group table files and uses that count to decide whether module-groups commands are
 * enabled. The count is read lazily from RxTestingUtil on first use and kept in a static cache.
 * Solution and project events clear the cache, so the next read counts again.
 * IsViewModuleGroupsButtonEnabled and ContainsMultipleModuleGroups both read the shared Count.
 */
using System;
using System.Windows.Controls;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	static class ModuleGroupTableFileNames {
		/// <summary>
		/// The static constructor runs before the first read of Count, so the event handlers are
		/// attached before any value is cached.
		/// </summary>
		static ModuleGroupTableFileNames() {
			ProjectService.SolutionLoaded   += ProjectOrSolutionChanged;
			ProjectService.ProjectItemAdded += ProjectOrSolutionChanged;
			ProjectService.ProjectItemRemoved += ProjectOrSolutionChanged;
			ProjectService.ProjectAdded        += ProjectOrSolutionChanged;
			ProjectService.SolutionFolderRemoved += ProjectOrSolutionChanged;
			ProjectService.SolutionClosed  += ProjectOrSolutionChanged;
		}
		static void ProjectOrSolutionChanged(object sender, EventArgs e) {
			count = null;
		}
		/// <summary>
		/// Null marks the cached value as stale.
		/// </summary>
		static int? count;
		internal static int Count { get {
			if(!count.HasValue) {
				count = RxTestingUtil.ModuleGroupTableFileNames.Count;
			}
			return count.Value; } }
	}
	
	class IsViewModuleGroupsButtonEnabled : IConditionEvaluator {
		static bool IsActiveContentModuleGroupsView { get {
			IViewContent viewContent = WorkbenchSingleton.Workbench.ActiveViewContent;
			// If the ModuleGroups View is active the View button should be hidden.
			if(viewContent != null && viewContent.Control is ModuleGroupsEditor) {
				return true;
			}
			return false;
		} }
		public bool IsValid(object caller, Condition condition) {
			int count = ModuleGroupTableFileNames.Count;
			// With 2 or more tables this is always true. With exactly 1 it is true unless the
			// module groups editor is the active view. With 0 it is false.
			return (count > 1) || (count == 1 && !IsActiveContentModuleGroupsView);
		}
	}
	
	class ContainsMultipleModuleGroups : IConditionEvaluator {
		public bool IsValid(object caller, Condition condition) {
			return ModuleGroupTableFileNames.Count > 1;
		}
	}
}
