/*
 * Adds a warning to the task list for a test module whose data bindings refer to variables that no
 * longer exist. AddTask checks that the file name is set, the path is readable and the variable
 * list is not empty. It then registers the task with a message built from the module path and the
 * variables. Activating the entry opens the test suite file and asks for confirmation. On
 * confirmation, it removes those variables from the missing-variable map of every module leaf with
 * the matching id and refreshes the testing view. The task is removed whether or not the user
 * confirms.
 */
using ICSharpCode.SharpDevelop;
using Ranorex.Controls.Properties;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Sharpdevelop;
using System.Linq;
using System.Windows.Forms;
namespace Ranorex.Addins;

internal class RemoveMissingVariablesTask : Task
{
	private readonly CaseInsensitiveString moduleId;

	private readonly ModuleVarItemList missingVars;

	private RemoveMissingVariablesTask(ICSharpCode.Core.FileName fileName, string description, CaseInsensitiveString moduleId, ModuleVarItemList missingVars) : base(fileName, description, -1, 0, TaskType.Warning)
	{
		this.moduleId = moduleId;
		this.missingVars = missingVars;
	}

	public override void JumpToPosition()
	{
		ICSharpCode.SharpDevelop.FileService.OpenFile(base.FileName);
		RemoveMissingModuleVars();
		ICSharpCode.SharpDevelop.TaskService.Remove(this);
	}

	internal static void AddTask(ICSharpCode.Core.FileName moduleFileName, string modulePath, CaseInsensitiveString moduleId, ModuleVarItemList missingVars)
	{
		moduleFileName.CheckNotNull("moduleFileName");
		modulePath.CheckIsReadable("modulePath");
		missingVars.CheckNotEmpty("missingVars");
		ICSharpCode.SharpDevelop.TaskService.Add(new RemoveMissingVariablesTask(moduleFileName, string.Format(Resources.MissingModuleBindings2A, modulePath, missingVars.ToString()) + " " + Resources.RemoveMissingVariablesTaskResolveText, moduleId, missingVars));
	}

	private void RemoveMissingModuleVars()
	{
		if (MessageBox.Show(Resources.RemoveMissingModuleBindings, "Ranorex Studio", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return;
		}
		// Nothing changes if the file no longer maps to a loaded test suite.
		TestSuite testSuiteByFileName = RxTestingUtil.GetTestSuiteByFileName(base.FileName);
		if (testSuiteByFileName is null)
		{
			return;
		}
		(from m in testSuiteByFileName.GetAllTestSuiteEntries().OfType<TestModuleLeaf>()
		where m.Id == moduleId
		select m).ForAll(delegate(TestModuleLeaf m)
		{
			missingVars.ForAll(delegate(ModuleVarItem v)
			{
				m.MissingDataVariableMap.Remove(v);
			});
		});
		RxTestingUtil.UpdateTestingView(testSuiteByFileName, true);
	}
}
