/*
 * A task-list entry for a module that a module groups file references but that no longer exists.
 * Create builds the task and sets its description from a resource text filled with the module name
 * and the file's short name. Resolving the task runs RemoveModules, which asks the user and, on
 * Yes, removes the module's entries from the loaded table and refreshes the testing view.
 */
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{

    /// <summary>
    /// Ask the user if to remove a module reference from a module groups file.
    /// </summary>
	class ModuleGroupsModuleRemoveTask : RemoveModulesTask
    {
		/// <summary>
		/// The constructor is private, so every instance comes from Create, which also sets
		/// Description.
		/// </summary>
		ModuleGroupsModuleRemoveTask(CaseInsensitiveString moduleGuid,
		                             string moduleName, string fileName) : base(moduleGuid, moduleName, fileName)
        {
        }
		
		public static ModuleGroupsModuleRemoveTask Create(
			CaseInsensitiveString moduleGuid, string moduleName, string fileName)
		{
			ModuleGroupsModuleRemoveTask res =
				new ModuleGroupsModuleRemoveTask(moduleGuid, moduleName, fileName);
			res.Description = res.GetDescription(moduleName, fileName);
            return res;
        }
		
		protected override string GetDescription(string moduleName, string fileName)
	    {
	    	string fileNameShort = Path.GetFileName(fileName);
	    	return string.Format(Ranorex.Controls.Properties.Resources.RemoveModuleFromModuleGroupText,
	                moduleName, fileNameShort) + " " +clickResolveText;
	    }
	    
		protected override void RemoveModules() {
			if(RxModuleDomVisitor.ModuleGuidToClassNameMap.ContainsKey(moduleGuid)) {
				// Task was set from the RxModuleDomVisitor
				return;
			}
			var fileNameShort = System.IO.Path.GetFileName((string)FileName);
			// Any Tag text is placed in front of the question. A null Tag adds nothing.
			if(MessageBox.Show((Tag != null ? Tag.ToString() : string.Empty)
				+ string.Format(Ranorex.Controls.Properties.Resources.RemoveModuleFromModuleGroupQuestion, moduleName, fileNameShort),
				"Ranorex Studio", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
				var t = RxTestingUtil.GetModuleGroupTable((string)FileName);
				// If the table cannot be loaded, nothing is removed even after the user answers
				// Yes.
				if(t != null) {
					TestSuiteEntryUtil.RemoveModuleEntries(new System.Collections.Generic.List<CaseInsensitiveString>{
					                                       	this.moduleGuid}, t);
					RxTestingUtil.UpdateTestingView(t, true);
				}
			}
		}
    }
}
