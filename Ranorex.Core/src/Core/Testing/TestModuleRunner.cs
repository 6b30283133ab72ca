/*
 * Runs a test module either directly inside a data provider context or as a standalone executable
 * that produces a report. Standalone use starts with SetupStandalone, which sets up the replay IPC
 * service and records referenced assembly locations so the AppDomain's AssemblyResolve handler can
 * supply them on demand. RunStandalone then reads the process command line, configures any remote
 * endpoint and the report, runs the module through a TestModuleLeaf and turns the result into an
 * exit code. Referenced assemblies live in a static dictionary shared by every caller, and each
 * entry loads its assembly lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Reporting;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Testing
{
	/// <summary>
	///A choice of assemblies from which a ranorex test case module can be invoked standalone
	/// </summary>
	public class TestModuleRunner
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private readonly ITestModule testModule;

		/// <summary>
		/// Initializes a new instance of the <see cref="TestModuleRunner"/> class.
		/// </summary>
		/// <param name="testModule">The test module.</param>
		public TestModuleRunner(ITestModule testModule)
		{
			this.testModule = testModule;
		}

		/// <summary>
		/// Creates a data context for given command lines arguments and starts the test module.
		/// </summary>
		/// <param name="testModule">The test module.</param>
		/// <param name="commandLine">The command line.</param>
		public static void Run(ITestModule testModule, CommandLine commandLine)
		{
			// Command-line values are written into the provider before the context is entered, so
			// the module can read them while Run executes.
			Data.ReflectionDataProvider dataProvider = new Data.ReflectionDataProvider(testModule);
			foreach(var param in commandLine.Parameters)
				dataProvider.SetValue(param.Key, param.Value, false);
			using(new Data.DataProviderContext(dataProvider))
				testModule.Run();
		}

		/// <summary>
		/// Runs the specified test module.
		/// </summary>
		/// <param name="testModule">The test module.</param>
		public static void Run(ITestModule testModule)
		{
			new TestModuleRunner(testModule).Run();
		}

		
		/// <summary>
		/// Keyed by full assembly name; filled by SetReferencedAssemblies and read by the resolve
		/// handler. Registering the same full name again replaces the earlier entry.
		/// </summary>
		private readonly static Dictionary<string, AssemblyEntry> referencedAssemblies = new Dictionary<string, AssemblyEntry>();

		/// <summary>
		/// Pairs an assembly name with its file location and loads the assembly only when Assembly
		/// is first read.
		/// </summary>
		private class AssemblyEntry
		{
			private readonly AssemblyName assemblyName;
			private readonly string assemblyLocation;

			private Assembly assembly;
			/// <summary>
			/// Makes the load run at most once, so after a failure Assembly keeps returning null
			/// instead of retrying.
			/// </summary>
			private bool firstLoadAttempt = true;

			public AssemblyEntry(AssemblyName name, string location)
			{
				assemblyName = name;
				assemblyLocation = location;
			}

			public AssemblyName AssemblyName
			{
				get { return assemblyName; }
			}

			public Assembly Assembly
			{
				get
				{
					if (firstLoadAttempt)
					{
						firstLoadAttempt = false;
						try
						{
							// Loading by name uses the default probing; only if that throws is the
							// recorded file path tried. If both fail, a warning is logged and null
							// is returned.
							assembly = Assembly.Load(assemblyName);
						}
						catch
						{
							try
							{
								assembly = Assembly.LoadFrom(assemblyLocation);
							}
							catch (Exception ex)
							{
								logger.Warn(()=>$"Failed to load assembly '{assemblyName}'. " + ex.ToString());
							}
						}
					}
					return assembly;
				}
			}
		}

		/// <summary>
		/// Set the referenced assemblies (in the form of locations, separated by '|') and registers
		/// a handler for the AssemblyResolve. The executed assembly is loaded first via the default
		/// resolve algorithm.
		/// </summary>
		/// <param name="assemblyLocations"></param>
		public static void SetupStandalone(string assemblyLocations)
		{
			try
			{
				ReplayIpcServiceHost.SetupReplayIpcService();
				// Locations are split on '|', so "a.dll|b.dll" registers two entries. Exceptions
				// from either step are logged and not rethrown.
				SetReferencedAssemblies(assemblyLocations.Split('|'));
			}
			catch (Exception ex)
			{
				logger.Warn(()=>$"Unexpected exception caught in SetupStandalone (assemblyLocations='{assemblyLocations}'). "+ex);
			}
		}

		public static int RunStandalone(ITestModule module, string reportFilename, bool generateReport)
		{
			// The GUID stays empty unless the module type, or a base type since inherit is true,
			// carries a TestModuleAttribute; only the first one found is used.
			CaseInsensitiveString guid = string.Empty;
			var moduleAttributes = module.GetType().GetCustomAttributes(typeof(TestModuleAttribute), true);
			if (moduleAttributes.Length > 0)
				guid = ((TestModuleAttribute)moduleAttributes[0]).Guid;

			return RunStandalone(module, reportFilename, generateReport, module.GetType().Name, guid);
		}

		public static int RunStandalone(ITestModule module, string reportFilename, bool generateReport, string standaloneModuleName, CaseInsensitiveString guid)
		{
			// Kept so the abort key can be restored if the run throws.
			var oldKey = Keyboard.AbortKey;
			try
			{
				var result = TestResult.Passed;
				// When setup returns false (help shown or the command line fully handled by
				// Configuration), the module is not run and result stays Passed, giving exit code
				// 0.
				if (SetupFromRunParams(reportFilename, generateReport))
				{
					ProcessAbortListener.RegisterMainThread();
					Keyboard.AbortKey = System.Windows.Forms.Keys.Pause;
					var rootElement = ElementEngine.Instance.RootElement;
					TestModuleActivator.AllowSearchByName = true;
					// The leaf gets the module name, the assembly name as its displayed path and
					// the GUID rather than the module instance, with search by name switched on
					// just before.
					var TM_internal = new TestModuleLeaf { NameInternal = standaloneModuleName,
																DisplayedModulePath =
																	module.GetType().Assembly.GetName().Name,
																ModuleGuid = guid,
																Type = ModuleType.Unknown
															};
					Core.Reporting.ActivityStack.Instance.RootActivityInternal.StandaloneModuleName = standaloneModuleName;
					result = TM_internal.Run(new Data.DataContext(null, null), false);
					Core.Reporting.ActivityStack.Instance.RootActivity.Status =
						TestSuite.InferStatus(result);

				}
				if (result.IsFailed())
				{
					// try to serialize the screenshot buffer into the report
					TrySaveModuleScreenshots();
				}

				// Only Passed maps to 0; every other result maps to -1.
				return (result == TestResult.Passed) ? 0 : -1;
			}
			catch (Exception e)
			{
				Keyboard.AbortKey = oldKey;
				ProcessAbortListener.IsUserAbortException(e);
				// Any exception is reported as a failure with its stack trace, marks the root
				// activity Failed, saves screenshots and gives exit code -1.
				Report.Log(ReportLevel.Failure, "Module", Libs.ExceptionHelper.GetExceptionFullMessage(e), new SimpleReportMetadata("stacktrace", e.StackTrace));
				Core.Reporting.ActivityStack.Instance.RootActivity.Status = ActivityStatus.Failed;
				TrySaveModuleScreenshots();
				return -1;
			}
			finally
			{
				// Runs on every path, including the one where help was shown.
				Report.End();
			}
		}


		/// <summary>
		/// Set the referenced assemblies (in the form of locations) and registers
		/// a handler for the AssemblyResolve.
		/// </summary>
		/// <param name="assemblyLocations"></param>
		public static void SetReferencedAssemblies(string[] assemblyLocations)
		{
			foreach (string location in assemblyLocations)
			{
				try
				{
					AssemblyName name = AssemblyName.GetAssemblyName(location);
					// A location that cannot be read as an assembly is logged and skipped, and the
					// remaining locations are still processed.
					referencedAssemblies[name.FullName] = new AssemblyEntry(name, location);
				}
				catch (Exception ex)
				{
					logger.Warn(()=>$"Failed to set referenced assembly '{location}'. " + ex);
				}
			}

			// Removing before adding keeps a single registration of the handler when this is
			// called more than once.
			AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
		}

		/// <summary>
		/// Unlike the static overload taking a CommandLine, no values are preset in the provider.
		/// </summary>
		public void Run()
		{
			using(new Data.DataProviderContext(new Data.ReflectionDataProvider(testModule)))
				testModule.Run();
		}

		private static void TrySaveModuleScreenshots()
		{
			TestReport.SaveLocalScreenshotBuffer(ActivityStack.Instance.RootActivity);
		}

		private static bool SetupFromRunParams(string reportFilename, bool generateReport)
		{
			// Parameters come from the process command line, not from the caller.
			var runParams = new RunParams(CommandLine.EnvironmentCommandLine);
			if(runParams.ShowHelp)
			{
				Console.Write(CoreResources.CommandLineExeHelpText + CoreResources.CommonArgumentsHelpText + CoreResources.ReportArgumentsHelpText);
				return false;
			}

			ReplayIpcServiceHost.TrySetupReplayIpcService();

			// Order matters: the endpoint becomes the current root before a named configuration is
			// activated, and a configuration file's text is applied last, only if the file exists.
			if (runParams.Endpoint != null)
			{
				RemotePluginService.Instance.MakeCurrentRoot(runParams.Endpoint.ToName());
				if (!string.IsNullOrWhiteSpace(runParams.EndpointConfiguration))
					RemotePluginService.Instance.ActiveRemote.Value.Endpoint.Value.ActivateConfig(new CIName(runParams.EndpointConfiguration).ToOpt());
				if (!string.IsNullOrWhiteSpace(runParams.EndpointConfigurationFilePath) && System.IO.File.Exists(runParams.EndpointConfigurationFilePath))
				{
					var config = System.IO.File.ReadAllText(runParams.EndpointConfigurationFilePath);
					var remote = RemotePluginService.Instance.ActiveRemote.Value.Endpoint.Value;
					(remote as IRemoteEndpoint).ActivateConfig(config);
				}
			}
			if (Configuration.HandleCommandLineArguments(runParams))
				return false;
			var filenameFromArgs = runParams.GetReportFileName();
			var reportLevel = runParams.HasReportLevel
								? runParams.GetReportLevel()
								: ReportLevel.Info;
			// A report file name given on the command line overrides the reportFilename argument.
			if(!string.IsNullOrEmpty(filenameFromArgs))
				reportFilename = filenameFromArgs;

			SkipScope.RegisterCurrentThreadForSkip();
			// Without report generation, reporting is set up with no file and neither the IPC
			// service nor the progress provider is started.
			if(generateReport)
			{
				TestReport.Setup(reportLevel, reportFilename, true);
				ReplayIpcServiceHost.TryStartReplayIpcService();
				Ranorex.Core.Controls.TestProgressProvider.StartTestProgressProvider(new Ranorex.Core.Controls.TestProgressProvider.ProviderParams(System.Diagnostics.Process.GetCurrentProcess().Id, Ranorex.Core.Controls.TestProgressProvider.ProgressMode.Module));
			}
			else
			{
				TestReport.Setup(reportLevel, null, false);
			}
			return true;
		}

		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			AssemblyEntry entry = null;
			if (!referencedAssemblies.TryGetValue(args.Name, out entry))
			{
				var asmName = args.Name.Split(',')[0];
				// try to compare only the assembly name
				foreach (var referencedAssembly in referencedAssemblies)
				{
					if (referencedAssembly.Value.AssemblyName.Name == asmName)
						entry = referencedAssembly.Value;
				}
			}
			return entry == null ? null : entry.Assembly;
		}
	}
}
