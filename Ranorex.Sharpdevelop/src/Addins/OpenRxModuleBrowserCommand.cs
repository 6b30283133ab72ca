using ICSharpCode.Core;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// The 'Open Module Browser' command tries to load the module browser into an SharpDevelop
    /// view.
    /// </summary>
    public class OpenRxModuleBrowserCommand : AbstractCommand
    {
        public override void Run()
        {
            SharpDevelopHelper.OpenStudioPadByType(typeof(RxModuleBrowserPad));
        }
    }

    /// <summary>
    /// A condition to check the state of the Module Browser. Returns true if the Module Browser
    /// is not open.
    /// </summary>
    public class IsOpenRxModuleBrowserValid : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            // If workbench equals null, we are running unit tests.
            return ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench == null
                || !RxTestingUtil.IsPadShown(typeof(RxModuleBrowserPad));
        }
    }
}
