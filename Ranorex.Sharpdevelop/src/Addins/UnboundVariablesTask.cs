/*
 * Adds a warning to the IDE task list for a test module that has unbound variables. The task has
 * no text position, only line -1 and column 0, so jumping to it opens the test suite and selects
 * the module node instead of a line. It then tries auto-binding, and when that succeeds it removes
 * every task of this type whose module is now bound and has no unbound sinks left. Failures during
 * the jump are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Extensions;
using Ranorex.Controls;
using Ranorex.Controls.Models;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;


namespace Ranorex.Addins
{
	internal class UnboundVariablesTask : Task
	{
		public UnboundVariablesTask(FileName fileName, string name, Core.CaseInsensitiveString moduleId, string unboundText)
			 : base(fileName, string.Format(Controls.Properties.Resources.UnboundModuleVariablesTaskMsg2A, name, unboundText), -1, 0, TaskType.Warning)
		{
			this.modulePath = name;
			this.moduleId = moduleId;
		}

		public override void JumpToPosition()
		{
			try
			{
				var viewContent = FileService.OpenFile(this.FileName);
				// The direct cast throws when the editor is of another type, and the catch below
				// logs that; the null check covers only a null result from the helper.
				var testSuiteEditor = (TestSuiteEditor)RxTestingUtil.GetTestingEditorByViewContent(viewContent);

				if (testSuiteEditor == null)
					// no testsuite file
					return;

				testSuiteEditor.SelectNode(moduleId);
				TryAutobind(testSuiteEditor);
			}
			catch (Exception ex)
			{
				LoggingService.Error("Could not jump to test suite item '" + this.modulePath + "' in file '" + this.FileName + "'.", ex);
			}
		}

		private static void TryAutobind(TestSuiteEditor testSuiteEditor)
		{
			// With `as`, a selected node that is not a module leaf becomes null, and that null is
			// still passed to TryAutoBind.
			var testModuleLeaf = testSuiteEditor.SelectedNode.ToTestSuiteEntry() as TestModuleLeaf;
			if (!testSuiteEditor.TryAutoBind(testModuleLeaf, true, out var bindingModel, out var bindableSourceSinks, null))
				return;

			UpdateTasks(bindingModel, bindableSourceSinks);
		}

		private static void UpdateTasks(DataBindingModel dataBindingModel, IDictionary<IDataSourceDescriptor, IList<IModuleVariableId>> bindableSourceSinks)
		{
			var unboundModules = new HashSet<Core.CaseInsensitiveString>(dataBindingModel.GetUnboundSinks().Select(m => m.ModuleId));
			var boundModules = new HashSet<Core.CaseInsensitiveString>(bindableSourceSinks.SelectMany(ss => ss.Value.Select(s => s.ModuleId)));
			// For example, if bound modules are {A, B} and B still has unbound sinks, only the
			// tasks for A are removed.
			var updatedModuleIds = boundModules.Except(unboundModules);

			// ToList takes a snapshot of the matches, so TaskService.AllTasks is not changed while
			// it is being enumerated.
			ICSharpCode.SharpDevelop.TaskService.AllTasks
				.OfType<UnboundVariablesTask>()
				.Where(t => updatedModuleIds.Contains(t.moduleId))
				.ToList()
				.ForAll(t => TaskService.Remove(t));
		}

		private readonly string modulePath;
		private readonly Core.CaseInsensitiveString moduleId;
	}
}
