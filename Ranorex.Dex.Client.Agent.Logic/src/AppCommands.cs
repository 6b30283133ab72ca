/*
 * Application-wide commands held in static fields. Exit and OnMinimizeToTray are composites that
 * can execute only when all their registered commands can. The delegate commands start with empty
 * handlers.
 */
using Ranorex.Common.Data;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Common.Mvvm;
using System.Linq;

namespace Ranorex.Dex.Client.Agent.Logic
{
    public static class AppCommands
    {
        public static readonly CompositeCommand Exit = new (CompositeCommand.CanExecuteWhen.All);
        public static readonly CompositeCommand OnMinimizeToTray = new (CompositeCommand.CanExecuteWhen.All);

        /// <summary>
        /// These fields aren't readonly, so other code can assign commands with real handlers.
        /// </summary>
        public static DelegateCommand<IAgentConfig> ShowMinimizeWarning = new (delegate { });
        public static DelegateCommand<PageSelection> ShowPage = new (delegate { });
        public static DelegateCommand<bool> StayOnTop = new (delegate { });
        public static DelegateCommand TryExit = new (delegate { });
        public static DelegateCommand ShowExitWarning = new (delegate { });
        public static DelegateCommand ExitApplication = new (delegate { });
    }
}
