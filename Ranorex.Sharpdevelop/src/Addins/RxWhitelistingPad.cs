/*
 * Provides a pad whose control is built by a whitelisting service taken from the service container
 * and rebuilt when a solution is loaded or closed. A command opens the pad, and a condition
 * reports true only while it is not shown.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls.Services;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Sharpdevelop;
using Services = Ranorex.Libs.Services;
#nullable enable
namespace Ranorex.Addins {
    sealed class RxWhitelistingPad : AbstractPadContent {
        readonly IWhitelistingService wlSvc;
        readonly object padControl;
        public RxWhitelistingPad() {
            var c = (ServiceContainer)Services.Locator;
            wlSvc = c.GetInstance<IWhitelistingService>();

            // The control is created once, with the main window as its owner.
            padControl = wlSvc.CreateWhitelistingPadControl(WorkbenchSingleton.MainWindow);

            // These subscriptions refresh the control on every solution load and close.
            ProjectService.SolutionLoaded += (_, _) => wlSvc.UpdateWhitelistingPadControl();
            ProjectService.SolutionClosed += (_, _) => wlSvc.UpdateWhitelistingPadControl();
        }

        public override object Control => padControl;
    }

    class OpenRxWhitelistingPadCommand : AbstractCommand {
        public override void Run() {
            SharpDevelopHelper.OpenStudioPadByType(typeof(RxWhitelistingPad));
        }
    }

    public class IsOpenRxWhitelistingPadValid : IConditionEvaluator {
        public bool IsValid(object owner, ICSharpCode.Core.Condition condition) {
            return WorkbenchSingleton.Workbench == null || !RxTestingUtil.IsPadShown(typeof(RxWhitelistingPad));
        }
    }
}
