/*
 * Creates the module browser pad once the workbench has been created.
 */
using ICSharpCode.SharpDevelop.Gui;

namespace Ranorex.Addins
{
    internal class ModuleBrowserAutostartCommand : AutostartCommandBase
    {
        protected override void OnWorkbenchCreated()
        {
            WorkbenchSingleton.Workbench.GetPad(typeof(RxModuleBrowserPad)).CreatePad();
        }
    }
}
