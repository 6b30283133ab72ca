/*
 * Task entry that offers to remove a module's entries from a test suite file. The private
 * constructor forces use of Create, which builds the task and then sets its Description from
 * GetDescription. GetDescription combines a formatted message with the base class's resolve text.
 */
using System;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Addins
{
    class RxTestSuiteModuleRemoveTask : RemoveModulesTask
    {
        private RxTestSuiteModuleRemoveTask(CaseInsensitiveString moduleGuid, string moduleName, string fileName)
            : base(moduleGuid, moduleName, fileName)
        {
        }

        public static RxTestSuiteModuleRemoveTask Create(CaseInsensitiveString moduleGuid,
                                                         string moduleName,
                                                         string fileName)
        {
            var task = new RxTestSuiteModuleRemoveTask(moduleGuid, moduleName, fileName);
            // The description uses the module name and the suite's file name without its
            // directory.
            task.Description = task.GetDescription(moduleName, fileName);
            return task;
        }

        protected override String GetDescription(string moduleName, string fileName)
        {
            var testSuiteNameWithExtension = System.IO.Path.GetFileName(fileName);
            return string.Format(Controls.Properties.Resources.RemoveModuleFromTestSuiteText, moduleName, testSuiteNameWithExtension) + " " + this.clickResolveText;
        }

        protected override void RemoveModules()
        {
            // A module whose GUID is in this map is in the same project, so nothing is removed and
            // no question is asked.
            if (RxModuleDomVisitor.ModuleGuidToClassNameMap.ContainsKey(this.moduleGuid))
            {
                // if module is in same project
                return;
            }

            var testSuiteNameWithExtension = System.IO.Path.GetFileName(this.FileName);

            // The Tag's text, if any, is placed before the question; removal happens only when the
            // user answers Yes.
            if (System.Windows.Forms.MessageBox.Show((this.Tag != null ? this.Tag.ToString() : string.Empty) +
                                                     string.Format(Controls.Properties.Resources.RemoveModuleFromTestSuiteQuestion,
                                                     moduleName, testSuiteNameWithExtension),
                                                     "Ranorex Studio",
                                                     System.Windows.Forms.MessageBoxButtons.YesNo,
                                                     System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                var testSuite = RxTestingUtil.GetTestSuiteByFileName(this.FileName);
                if (testSuite != null)
                {
                    // Removes the entries with this GUID from the suite, then refreshes the
                    // testing view with forceUpdate; if no suite is found for the file, nothing
                    // changes.
                    TestSuiteEntryUtil.RemoveModuleEntries(new[] { this.moduleGuid }, testSuite);

                    RxTestingUtil.UpdateTestingView(testSuite, forceUpdate: true);
                }
            }
        }
    }
}
