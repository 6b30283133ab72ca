/*
 * Starts the Instrumentation Wizard as a WPF application with themed Windows Forms support. Main
 * sets up the core and controls, theming and rendering, then parses the command line into
 * CommonOptions. It then registers any solution settings file, loads plugins, starts telemetry and
 * registers the instrumentation services, and runs the wizard window with those options. Any
 * exception from setup or from the window is shown in an error message box. The lifecycle
 * service's graceful-exit event is raised whether or not the run succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ranorex.Controls.Utils;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using static Ranorex.Core.CommandLine;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Instrumentation;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Controls.Instrumentation.ViewModels;
using Ranorex.Controls.Instrumentation.Views;
using Ranorex.Controls.Instrumentation;
using Ranorex.Controls.Instrumentation.Interfaces;
using Ranorex.Controls.Instrumentation.Services;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Services.Mobile;
using Ranorex.Core.Testing;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Telemetry;
using NLog;
using Ranorex.Core.Utils;
using ILogger = NLog.ILogger;

namespace Ranorex.Controls {
	static class Program {
		public static void ReportError(string msg, CommonOptions options)
		{
			System.Windows.Forms.MessageBox.Show(msg,
			                                     "Ranorex Instrumentation Wizard",
			                                     System.Windows.Forms.MessageBoxButtons.OK,
			                                     System.Windows.Forms.MessageBoxIcon.Error);
		}

		[STAThread]
		static void Main () {
			Bootstrapper
				.SetupCore()
				.SetupControls();
			
			PrerequisiteChecker.CheckAsyncFeatureIsWorking();
			
			Core.Util.SetAppUserModelId("InstrumentationWizard", false);

            FeatureFlags.TryDefaultInitialization();

            // This is declared outside the try so the catch can pass whatever was parsed, or null
            // if the failure came earlier.
            CommonOptions options = null;
			try {
				// important to set this before MainWindow() is created
				WinFormsThemeManager.SetupTheming();
				System.Windows.Forms.Application.EnableVisualStyles ();
				System.Windows.Forms.Application.SetCompatibleTextRenderingDefault (false);
				RanorexEnvironment.IsRanorexApplication = true;

				ControlsUtil.EnableResourceCaching();
				TheUnhandlerBox.EnableUnhandler();

				// Initialize options
				OptionsFactory.Init( typeof (CommonOptions).Assembly );
				IList<OptionError> optionErrors;
				options = OptionsFactory.CreateOptions<CommonOptions>(EnvironmentCommandLine.Parameters, out optionErrors);

				// A settings file is registered only when a non-empty path was given.
				if (options.SolutionSettings != String.Empty) {
					SolutionSettings.RegisterSolutionSettingsFile(options.SolutionSettings);
				}

				PluginManager.Instance.LoadDefaultPlugins();

				RxTelemetry.InitToolTelemetry(LicenseType.Release);

				// These services are registered before the window is created, and
				// PerContainerLifetime keeps one instance of each per container.
				Libs.Services.Locator.Register<IBrowsersInstrumentationService, BrowsersInstrumentationService>(new PerContainerLifetime());
				Libs.Services.Locator.Register<IAndroidInstrumentationService, AndroidInstrumentationService>(new PerContainerLifetime());
				Libs.Services.Locator.Register<IIosPrerequisitesService, IosPrerequisitesService>(new PerContainerLifetime());

				var app = new System.Windows.Application();
				// Run blocks until the application shuts down.
				app.Run(new WizardMainWindow(
					new WizardMainWindowViewModel(LogManager.GetCurrentClassLogger(), options)
				));
			}
			catch (Exception ex) {
				// A null inner exception adds nothing after the blank line.
				ReportError(ex.Message + Environment.NewLine + Environment.NewLine + ex.InnerException,
					options);
			}
			finally {
				// This runs after both success and failure, and the null-conditional skips the
				// call when no lifecycle service is returned.
				Libs.Services.Locator.GetInstance<ILifecycleService>()?.RaiseGracefulExit();
			}
		}
	}
}
