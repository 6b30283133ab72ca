/*
 * WPF startup and shutdown for the tray-icon agent. OnStartup first exits when another process of
 * the same name is running. It then hooks the unhandled-exception logger, builds the LightInject
 * container, and wires the tray icon to its view model. Application commands are registered only
 * after the base startup has run. The static container and tray icon are shared by the command
 * handlers and by OnExit, which saves the launcher mode and disposes the icon.
 */
using System;
using System.Windows;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using Hardcodet.Wpf.TaskbarNotification;
using NLog;
using Ranorex.Common;
using Ranorex.Common.Process;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Client.Agent.Logic;
using Ranorex.Dex.Client.Agent.ViewModels;
using Ranorex.Dex.Client.Agent.Views;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Localization;
using LightInject;

namespace Ranorex.Dex.Agent
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
		protected readonly IProcessService process = BaseServices.Process;
        private static IServiceFactory svcFactory;
		private static TaskbarIcon notifyIcon;

		protected override void OnStartup(StartupEventArgs e)
		{
            // When this returns true, nothing else runs, so svcFactory stays null; OnExit relies
            // on that case.
            if (ShutdownIfOtherInstanceIsRunning()) return;
            // The handler is hooked before bootstrapping, so an exception thrown while the
            // container is built is still logged as fatal.
            RegisterUnhandledExceptionHandler();
            RegisterAllAgentComponents();
            CreateRootViewModel();
			base.OnStartup(e);
		    RegisterApplicationCommands();
		}

	    private static void RegisterAllAgentComponents()
	    {
	        svcFactory = BootStrapper.BootStrap();
	    }

	    private static void RegisterUnhandledExceptionHandler()
	    {
	        AppDomain.CurrentDomain.UnhandledException +=
	            (sender, args) => FatalExceptionObject(args.ExceptionObject);
	    }

	    private bool ShutdownIfOtherInstanceIsRunning()
	    {
	        if (IsAppAlreadyRunning())
	        {
	            MessageBox.Show(AgentViews.InfoInstanceRunningText, AgentViews.InfoInstanceRunningTitle,
	                MessageBoxButton.OK);
	            // Exit code 1 marks the shutdown caused by a duplicate instance.
	            Shutdown(1);
	            return true;
	        }
	        return false;
	    }
	    
		private bool IsAppAlreadyRunning()
		{
            // The count includes the current process, so a single running instance gives 1 and
            // returns false.
            return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1;
		}

        private static void CreateRootViewModel()
        {
            // The factory resolves the main window lazily from svcFactory, so it needs
            // RegisterAllAgentComponents to have run first. If resolution fails, the error is
            // logged and the factory returns null instead of throwing.
            NotifyIconViewModel.CreateWindowFactoryMethod = () =>
            {
                try
                {
                    return svcFactory.GetInstance<AgentMainWindow>();
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    return null;
                }
            };
            // FindResource throws if the application resources lack a "NotifyIcon" entry.
            notifyIcon = (TaskbarIcon)Application.Current.FindResource("NotifyIcon");
            var dc = new NotifyIconViewModel();
            notifyIcon.DataContext = dc;
            // The view model refreshes its window state just before the tray menu opens and on a
            // left click, so the menu reflects the window's current state.
            notifyIcon.PreviewTrayContextMenuOpen += (s, e) => dc.UpdateWindowState();
            notifyIcon.TrayLeftMouseDown += (s, e) => dc.UpdateWindowState();
        }

        private static void RegisterApplicationCommands()
	    {
	        AppCommands.ShowExitWarning = new DelegateCommand(ShowExitWarning);
	        AppCommands.ShowMinimizeWarning = new DelegateCommand<IAgentConfig>(ShowMinimizeWarning);
	    }

	    private static void ShowBaloon(UIElement ele, int? seconds = 5)
	    {
	        // Seconds are converted to milliseconds, so the default 5 gives 5000. A null value
	        // passes no timeout to the balloon.
	        notifyIcon?.ShowCustomBalloon(ele, PopupAnimation.Fade, seconds.HasValue ? (int?) TimeSpan.FromSeconds(seconds.Value).TotalMilliseconds : null);
	    }

        private static void ShowMinimizeWarning(IAgentConfig config)
        {
            ShowBaloon(new MinimizeWarning(config));
        }

        private static void ShowExitWarning()
        {
            ShowBaloon(new ExitWarning(() => notifyIcon.HideBalloonTip()));
        }
		
		private static void FatalExceptionHandler(Exception exc)
		{
            logger.Fatal(exc);
		}

		private static void FatalExceptionObject(object exceptionObject)
		{
			// Unhandled exception objects need not derive from Exception. Those that don't are
			// wrapped, with their string form in the message, so the logger always receives an
			// Exception.
			var exc = exceptionObject as Exception;
			if(exc == null)
			{
				exc = new NotSupportedException("Unhandled exception doesn't derive from System.Exception: " + exceptionObject);
			}
			FatalExceptionHandler(exc);
		}

		protected override void OnExit(ExitEventArgs e)
		{
            // svcFactory is null when startup stopped at the duplicate-instance check, and then no
            // configuration is touched.
            if (svcFactory != null)
            {
                var appConfig = svcFactory.GetInstance<IAgentConfig>();
                // The stored Launcher value is replaced by whatever ModeToSaveOnExit returns for
                // it.
                appConfig.Launcher = appConfig.Launcher.ModeToSaveOnExit();
            }
            notifyIcon?.Dispose();
            base.OnExit(e);
		}
	}
}
