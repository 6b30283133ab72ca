/*
 * Runs a test suite from a command line, either locally or by handing the command line to an agent
 * runner. `Run` parses the arguments, finds the suite XML (from the caller, a named file, the
 * assembly directory or an enabled test sequence) and passes one or more XML strings plus one
 * `RunParams` per run to `RunInternal`. For each run, `RunInternal` deserializes the suites, picks
 * one, applies report, video, parameter and data-range options to static report state and to the
 * suite, then tries a module run, a single test-container run, a run of a temporary run
 * configuration, and finally a full suite run. Static state such as `TestSuite.Current`,
 * `TestReport` settings and `RunAborted` is shared across these methods and is reset or
 * overwritten at the start of each run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Core.Reporting;
using Ranorex.Common.Extensions;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Remote;
using Ranorex.Core.Controls;
using NLog;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Common.Types;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Core.Telemetry;
using Ranorex.Core.Utils;
using System.Text.RegularExpressions;

namespace Ranorex.Core.Testing
{
    using Path = System.IO.Path;
    /// <summary>
    /// Encapsulates a TestSuite run.
    /// </summary>
    public class TestSuiteRunner
    {
        /// <summary>
        /// Configures the log file target before the class logger is obtained, so the logger is
        /// created against that configuration.
        /// </summary>
        static TestSuiteRunner()
        {
            LoggerFactory.EnsureRanorexLogFileTargetConfigured(null);
            logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Used to warn when the reporting-service integration cannot be linked to the suite.
        /// </summary>
        private static readonly NLog.Logger logger;

        /// <summary>
        /// Triggered when the Test Run has been completed
        /// </summary>
        public static event EventHandler TestRunCompleted;

        /// <summary>
        /// Gets a value indicating whether the current run was aborted.
        /// </summary>
        public static bool RunAborted
        {
            get;
            set;
        }

        /// <summary>
        /// This method must be called to run the TestSuite that was recorded in RecordTestSuite dialog.
        /// Call this method from your main program if you want to do some post processing afterwards.
        /// </summary>
        /// <param name="containerType">The .NET type of the user winforms entry class.</param>
        /// <param name="cmdLineArgs">A string containing the command line arguments.</param>
        /// <returns>Zero if everything went ok, otherwise an error code != zero.</returns>
        public static int Run(
            Type containerType, string cmdLineArgs)
        {
            // Passing null XML makes the full overload locate the suite from the arguments, the
            // test sequence or the assembly directory.
            return Run(containerType, cmdLineArgs, null);
        }

        /// <summary>
        /// Runs the specified TestSuite xml string
        /// 
        /// For internal use only.
        /// </summary>
        /// <param name="containerType">Type of the <see cref="ITestSuiteContainer"/>. When null, the <paramref name="testSuiteXml"/> file argument must be specified.</param>
        /// <param name="cmdLineArgs">Command line args.</param>
        /// <param name="testSuiteXml">TestSuite XML file or the TestSuite XML string.</param>
        /// <returns>
        /// 0 on Success, otherwise -1.
        /// </returns>
        public static int Run(
            Type containerType, string cmdLineArgs, string testSuiteXml)
        {
            // When elevated privileges are required, the user only sees an error box and nothing
            // is run; the method still returns 0.
            if (SapBridgeManager.HasElevatedPrivilegesRequired())
            {
                MessageBox.Show(RestartWarning.ElevatedPrivilegesMessage, RestartWarning.ElevatedPrivilegesTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }

            // The bridge manager is cleared and then initialized, in that order, before any
            // argument parsing.
            SapBridgeManager.Clear();
            SapBridgeManager.Initialize();

            // Services are registered and feature flags initialized before `RunParams` is built,
            // so later lookups through the service locator can find them.
            BaseServices.RegisterInLocator();
            FeatureFlags.TryDefaultInitializationIfNotAlreadyInitialized();

            // Every option below is read from this parsed copy of the raw argument string.
            RunParams rp = new RunParams(new CommandLine(cmdLineArgs));
            Ranorex.Libs.Services.Locator.RegisterInstance(rp.JiraParams);
            // Help output is the concatenation of four resource texts, written to the console; no
            // suite is loaded.
            if (rp.ShowHelp)
            {
                Console.Write(CoreResources.CommandLineExeHelpText +
                              CoreResources.CommonArgumentsHelpText +
                              CoreResources.ReportArgumentsHelpText +
                              CoreResources.TestSuiteArgumentsHelpText);

                return 0;
            }

            // The agent runner inspects the same raw arguments; when it decides to execute
            // remotely its exit code is returned and none of the local setup below happens.
            var agentTestSuiteRunner = new AgentTestSuiteRunner(cmdLineArgs);
            if (agentTestSuiteRunner.ShouldExecuteOnAgent)
            {
                return agentTestSuiteRunner.Run();
            }

            // An existing working directory is kept; otherwise the container assembly's folder is
            // used, or the process's current directory when no container type is given.
            if (string.IsNullOrEmpty(TestSuite.WorkingDirectory))
            {
                if (containerType != null)
                {
                    TestSuite.WorkingDirectory = Path.GetDirectoryName(containerType.Assembly.Location);
                }
                else
                {
                    // if no containerType is provided, we might be running from dotnet CLI so we use current directory
                    TestSuite.WorkingDirectory = Directory.GetCurrentDirectory();
                }
            }

            // Caller-supplied XML bypasses all file discovery; otherwise a test sequence is
            // considered only when no suite file name was given on the command line.
            if (string.IsNullOrEmpty(testSuiteXml))
            {
                if (string.IsNullOrEmpty(rp.TestSuiteFilename))
                {
                    // All suite files in the assembly folder are read here, because a sequence
                    // entry may select any of them by name later in `RunInternal`.
                    string[] testSuiteXmls = GetAllTestSuiteXmls(containerType);
                    Opt<string> extandedTestSequenceFile = TestSequenceUtil.GetExistingFile(containerType);
                    if (extandedTestSequenceFile.HasValue)
                    {
                        // Each enabled sequence entry becomes its own `RunParams`, built from the
                        // shared arguments followed by a space and that entry's own parameters, so
                        // one entry yields one run.
                        RunParams[] testSequenceParams = TestSequenceUtil.ReadFrom(extandedTestSequenceFile.Value)
                            .Where(tsc => tsc.Enabled)
                            .Select(tsc => new RunParams(new CommandLine(cmdLineArgs + " " + tsc.ConstructParams())))
                            .ToArray();

                        // Options that only make sense for a single suite are rejected when the
                        // sequence produces more than one run; with exactly one enabled entry they
                        // are still allowed.
                        if (testSequenceParams.Length > 1 && HasSingleTestSuiteOnlyParams(rp))
                        {
                            throw new InvalidOperationException(string.Format(
                                CoreResources.ErrorInvalidTestSequenceArgs1A, cmdLineArgs));
                        }

                        return RunInternal(containerType, testSuiteXmls, testSequenceParams);
                    }
                }

                // Reached when a suite file name is given, or when no sequence file exists;
                // resolution order is described on `GetTestSuiteXml`.
                testSuiteXml = GetTestSuiteXml(containerType, rp.TestSuiteFilename);
            }

            return RunInternal(containerType, testSuiteXml, rp);
        }

        private static int RunInternal(Type containerType, string testSuiteXml, RunParams rp)
        {
            // Wraps a single XML string as a one-element array so every path ends in the array
            // overload.
            return RunInternal(containerType, new[] { testSuiteXml }, rp);
        }

        private static int RunInternal(Type containerType, string[] testSuiteXmls, RunParams rp)
        {
            // Wraps a single parameter set as a one-run sequence.
            return RunInternal(containerType, testSuiteXmls, new[] { rp });
        }

        private static int RunInternal(Type containerType, string[] testSuiteXmls, RunParams[] rps)
        {
            // The replay IPC service is set up once per call here; it is started only later, and
            // only when the progress dialog is shown.
            ReplayIpcServiceHost.TrySetupReplayIpcService();

            // Reset at the start of every call so an abort flag left by an earlier call does not
            // affect this one.
            RunAborted = false;

            // Registers the calling thread with the abort listener before any suite code runs on
            // it.
            ProcessAbortListener.RegisterMainThread();

            try
            {
                // Collects one result per run; the final exit code depends on all of them.
                var exitCodes = new List<TestResult>();

                // we can only add full run to suite telemetry since for sequences of runs, we can't tell easily if it was successful
                RxTelemetry.InitTestSequenceTelemetry(rps.Length, testSuiteXmls.Length);

                // Tracks whether the report must be cleared; only the first run starts without
                // clearing it.
                bool firstRun = true;
                foreach (var rp in rps)
                {
                    // For a remote endpoint, the endpoint becomes the current root, then a named
                    // configuration is activated, and then a configuration file's contents are
                    // activated if that file exists; both can apply, with the file applied last,
                    // and a missing file is skipped.
                    if (rp.Endpoint != null)
                    {
                        RemotePluginService.Instance.MakeCurrentRoot(rp.Endpoint.ToName());

                        if (!string.IsNullOrWhiteSpace(rp.EndpointConfiguration))
                        {
                            RemotePluginService.Instance.ActiveRemote.Value.Endpoint.Value.ActivateConfig(new CIName(rp.EndpointConfiguration).ToOpt());
                        }

                        if (!string.IsNullOrWhiteSpace(rp.EndpointConfigurationFilePath))
                        {
                            if (System.IO.File.Exists(rp.EndpointConfigurationFilePath))
                            {
                                var configXml = System.IO.File.ReadAllText(rp.EndpointConfigurationFilePath);
                                ((IRemoteEndpoint)RemotePluginService.Instance.ActiveRemote.Value.Endpoint.Value).ActivateConfig(configXml);
                            }
                        }
                    }

                    // When the configuration handler reports that the arguments were fully
                    // handled, the whole call returns 0, and the `finally` block still ends the
                    // report and raises the completion events.
                    if (Configuration.HandleCommandLineArguments(rp))
                    {
                        return 0;
                    }

                    // Report flags are first taken from the command line; the suite's own settings
                    // are OR-ed in further down.
                    TestReport.ContainerType = containerType;
                    TestReport.ZipReport = rp.ShouldZipReport;
                    TestReport.ShouldCreateJUnitReport = rp.ShouldCreateJUnitReport;
                    TestReport.AddTestIdToJUnitReport = rp.AddTestIdToJUnitReport;
                    TestReport.ShowJUnitErrAfterStdOut = rp.ShowJUnitErrAfterStdOut;
                    TestReport.EvaluateZipFilename = rp.GetZipReportFileName;

                    // This sequence is deferred, so every enumeration deserializes all XML strings
                    // again, including the one used for the error message below.
                    IEnumerable<TestSuite> testSuites = testSuiteXmls.Select(xml => TestSuite.DeserializationHelper.CreateFromXmlString(
                        xml, false));

                    TestSuite testSuite;
                    if (string.IsNullOrEmpty(rp.TestSuiteFilename))
                    {
                        // Without a file name there must be exactly one suite XML; zero or several
                        // make `Single` throw, which the outer handler turns into exit code -1.
                        testSuite = testSuites.Single();
                    }
                    else
                    {
                        try
                        {
                            // Suites are matched by name against the file name without its
                            // extension, for example an argument of `Login` plus the suite
                            // extension matches a suite named `Login`.
                            testSuite = testSuites.Single(ts => Path.GetFileNameWithoutExtension(rp.TestSuiteFilename) == ts.Name);
                        }
                        catch (InvalidOperationException)
                        {
                            // If no suite was found, or if there were multiple matches,
                            // show helpful list of available suites in the error message
                            throw new InvalidOperationException(
                                string.Format(CoreResources.ErrorTestSuiteFileNotFound2A, rp.TestSuiteFilename,
                                    string.Join(",", testSuites.Select(ts => ts.Name + TestSuite.TestSuiteExtension))));
                        }
                    }

                    // An unknown or missing run configuration name yields null, and the suite
                    // keeps its currently selected configuration.
                    var selectedRunConfig = testSuite.rcm.GetRunConfigByName(rp.RunConfigName);
                    if (selectedRunConfig != null)
                    {
                        testSuite.rcm.SelectedRunConfig = selectedRunConfig;
                        // Check states are refreshed after switching, so entry enablement follows
                        // the newly selected configuration.
                        testSuite.rcm.SelectedRunConfig.RefreshCheckStates();
                    }

                    // Reporting-service linking needs the selected run configuration, so it runs
                    // after the configuration switch above.
                    HandleReportingService(rp, testSuite);

                    // The suite becomes the global current suite before any later step that may
                    // read `TestSuite.Current`.
                    TestSuite.Current = testSuite;

                    if (firstRun)
                    {
                        firstRun = false;
                    }
                    else
                    {
                        // Before every run after the first, the report state left by the previous
                        // run is cleared.
                        TestReport.Clear();
                    }

                    // Parsing ignores case; a value that does not name an enum member leaves the
                    // suite's own setting unchanged.
                    if (!string.IsNullOrWhiteSpace(rp.VideoRecordingMode) &&
                        Enum.TryParse<TestReport.VideoRecordingMode>(rp.VideoRecordingMode, true, out var recordingMode))
                    {
                        TestSuite.Current.ReportSettings.VideoRecordingMode = recordingMode;
                    }

                    if (!string.IsNullOrWhiteSpace(rp.VideoRecordingSource) &&
                        Enum.TryParse<VideoRecordingSource>(rp.VideoRecordingSource, true, out var videoSource))
                    {
                        TestSuite.Current.ReportSettings.VideoSource = videoSource;
                    }

                    // Each flag ends up enabled if either the command line or the suite's report
                    // settings enable it.
                    TestReport.ZipReport |= testSuite.ReportSettings.ReportCompress;
                    TestReport.ShouldCreateJUnitReport |= testSuite.ReportSettings.ShouldCreateJUnitReport;
                    TestReport.AddTestIdToJUnitReport |= testSuite.ReportSettings.AddTestIdToJUnitReport;
                    TestReport.ShowJUnitErrAfterStdOut |= testSuite.ReportSettings.ShowJUnitErrAfterStdOut;

                    // License enforcement happens after configuration and before any parameter
                    // handling or execution.
                    ElementEngine.EnsureLicensed();

                    // When TestModuleName arg is provided, expect additional TestModuleParameters
                    if (rp.TestModuleName != null || rp.TestModuleGuid != null || rp.TestContainerNameOrId != null ||
                        rp.RunConfigFromTestContainerId != null || rp.RunUntilEntryGuid != null)
                    {
                        // Command-line parameters go into the global data context only for the
                        // targeted run kinds (module, container, container run configuration or
                        // run-until); for a plain suite run they are passed to `TestSuite.Run`
                        // instead.
                        foreach (var parameter in rp.Parameters)
                        {
                            testSuite.TestCaseNodeEntry.DataContext.Parameters[parameter.Key] = parameter.Value;
                        }
                    }

                    // Per-container parameters are applied before listing, so a parameter listing
                    // shows the overridden values.
                    HandleTestContainerParams(rp, testSuite);

                    // When ListTestContainerParameters arg is provided, print
                    // the parameters of test container and return
                    if (rp.ListTestContainerParameters != null)
                    {
                        // Only the first name that resolves to a test case is printed, after which
                        // the call returns 0; names that do not resolve are skipped, and if none
                        // resolve execution continues.
                        foreach (var tcName in rp.ListTestContainerParameters)
                        {
                            var tc = GetTestCase(testSuite, tcName);
                            if (tc != null)
                            {
                                WriteParametersToConsole(tc.Name, tc.DataContext);
                                return 0;
                            }
                        }
                    }

                    // Data ranges are applied after container parameters and before the global
                    // parameter listing.
                    HandleDataRangeParams(rp, testSuite);

                    // When ListGlobalParameters arg is provided, print
                    // the global parameters and return
                    if (rp.ShouldListGlobalParameters)
                    {
                        // The listing returns 0 only when the suite has an entry and a global data
                        // context; otherwise the run proceeds normally.
                        if (testSuite.TestSuiteEntry != null && testSuite.TestCaseNodeEntry.DataContext != null)
                        {
                            WriteParametersToConsole("Global", testSuite.TestCaseNodeEntry.DataContext);
                            return 0;
                        }
                    }

                    DataSources.CurrentTestSuite = testSuite;
                    testSuite.ContainerType = containerType;
                    testSuite.RunLabel = rp.RunLabel ?? string.Empty;

                    //if user has passed ShowProgressDialog = false via CLI, disable it in any case.
                    testSuite.ShowProgressDialog = testSuite.ShowProgressDialog && rp.ShowProgressDialog;

                    TestReport.ReportWriteInterval = testSuite.ReportSettings.ReportWriteInterval;

                    // When a report level is given on the command line, it is written into the
                    // root test case node as well as used here; otherwise the node's existing
                    // level is used.
                    var reportLevel = !rp.HasReportLevel ? testSuite.TestCaseNodeEntry.ReportLevel : testSuite.TestCaseNodeEntry.ReportLevel = rp.GetReportLevel();
                    string reportTemplateFolder = !testSuite.ReportSettings.ReportTemplateFolder.Equals(string.Empty) ? testSuite.ReportSettings.ReportTemplateFolder : string.Empty;

                    // A disabled report is still set up at the chosen level, but with no file name
                    // and the second argument false.
                    if (!testSuite.ReportSettings.ReportEnabled)
                    {
                        TestReport.Setup(reportLevel, null, false, reportTemplateFolder);
                    }
                    else
                    {
                        SetUpReportFromTestSuite(rp, testSuite, reportLevel, reportTemplateFolder);
                    }

                    // The suite result file is set after report setup, so it is not overwritten by
                    // `TestReport.Setup`.
                    if (rp.WriteSuiteResult != null)
                    {
                        TestReport.SetSuiteResultFile(rp.WriteSuiteResult);
                    }

                    // Registers the current thread for skip handling before execution begins.
                    SkipScope.RegisterCurrentThreadForSkip();

                    if (testSuite.ShowProgressDialog)
                    {
                        // The progress provider is tied to this process's id and runs in
                        // test-suite mode.
                        ReplayIpcServiceHost.TryStartReplayIpcService(); // start replay-ipc to allow starting and pausing replay from report
                        TestProgressProvider.StartTestProgressProvider(new TestProgressProvider.ProviderParams(Process.GetCurrentProcess().Id, TestProgressProvider.ProgressMode.TestSuite));
                    }

                    TestReport.EnableTracingScreenshots = testSuite.ReportSettings.EnableTracingScreenshots;
                    TestReport.TracingScreenshotMode = testSuite.ReportSettings.TracingScreenshotMode;
                    TestReport.TracingScreenshotQuality = testSuite.ReportSettings.TracingScreenshotQuality;
                    // The SUT version and run id from the arguments are stored on the root
                    // activity before execution, so they are in place for the whole run.
                    ActivityStack.Instance.RootActivityInternal.SutVersion = rp.SutVersion;
                    ActivityStack.Instance.RootActivityInternal.RunId = rp.RunId;

                    // The first runner that returns a value wins: module, then single test
                    // container, then a temporary run configuration from a container; the full
                    // suite run is the fallback and always yields a result.
                    exitCodes.Add(TryRunModule(rp, testSuite)
                        .OrElse(() => TryRunTestCase(rp, testSuite))
                        .OrElse(() => TryRunConfigFromTestContainer(rp, testSuite))
                        .UnwrapOrElse(() => TryRunTestSuite(rp, testSuite)));

                    // Each run's report is ended inside the loop; the `finally` block calls
                    // `Report.End` once more after the last run or after a failure.
                    Report.End();
                }

                // Any run that is not Passed makes the exit code -1; for example, results Passed,
                // Failed and Passed give -1.
                return exitCodes.All(r => (r == TestResult.Passed)) ? 0 : -1;
            }
            catch (Exception ex)
            {
                // Any exception ends the whole sequence: it is logged as a failure with its stack
                // trace as metadata, the root activity is marked failed, and -1 is returned.
                ProcessAbortListener.IsUserAbortException(ex);
                Report.Log(ReportLevel.Failure, "TestSuite", ExceptionHelper.GetExceptionFullMessage(ex),
                    new SimpleReportMetadata("stacktrace", ex.StackTrace));
                ActivityStack.Instance.RootActivity.Status = ActivityStatus.Failed;

                return -1;
            }
            finally
            {
                // Runs on every exit path, including the early returns for handled arguments and
                // parameter listings, so the completion event and graceful-exit notification
                // always follow the last report end.
                Report.End();
                TestRunCompleted?.Invoke(null, EventArgs.Empty);
                // The graceful exit is raised only when a lifecycle service is registered; the
                // null-conditional call skips it otherwise.
                Ranorex.Libs.Services.Locator.GetInstance<ILifecycleService>()?.RaiseGracefulExit();
            }
        }

        /// <summary>
        /// True when any option that targets one specific suite is present: a global parameter
        /// listing, a run configuration, a module, a test container, a container run configuration,
        /// container parameter listing, data ranges or container parameters.
        /// </summary>
        private static bool HasSingleTestSuiteOnlyParams(RunParams rp)
            => rp.ShouldListGlobalParameters
               || !string.IsNullOrEmpty(rp.RunConfigName)
               || !string.IsNullOrEmpty(rp.TestModuleName)
               || !string.IsNullOrEmpty(rp.TestContainerNameOrId)
               || !string.IsNullOrEmpty(rp.RunConfigFromTestContainerId)
               || rp.ListTestContainerParameters != null
               || !rp.DataRange.IsEmpty()
               || !rp.TestContainerParameters.IsEmpty();

        /// <summary>
        /// Parameters come from the command line; otherwise an auto-sync provider may build them
        /// from the suite and the YAML file argument, and when neither exists, no integration is
        /// set up.
        /// </summary>
        private static void HandleReportingService(RunParams runParams, TestSuite testSuite)
        {
            RunTestRailsParams trParams = runParams.TestRailParam;
            if (trParams == null)
            {
                var autoSync = Ranorex.Libs.Services.Locator.TryGetInstance<ITestRailParamProvider>()
                                                ?.TryCreateFromAutoSync(testSuite, runParams.TrYamlFile);

                if (autoSync == null)
                {
                    // nothing to do, no user wants to do autoconfig sync
                    return;
                }

                trParams = autoSync;
            }

            // Only nodes whose type is exactly `TestCaseNode` among the active containers of the
            // selected configuration are sent, each with an id built from the suite root id and
            // its own id; the sequence is built lazily when the builder enumerates it.
            IEnumerable<RxTestCase> activeTestCases = testSuite.SelectedRunConfig.GetActiveTestContainers().OfExactType<TestCaseNode>().Select(tc =>
            {
                RxTestCase ret = new RxTestCase
                {
                    StudioIdentifier = SuperId.NewId(SuperId.NewRootId(testSuite.Id), tc.Id),
                    Name = tc.Name,
                    StudioData = tc, // store results in studio object
                };
                return ret;
            });

            RxTestSuite studioTs = new RxTestSuite
            {
                Name = testSuite.Name,
                StudioIdentifier = SuperId.NewRootId(testSuite.Id),
            };

            // The builder is created outside the `try`, so a missing factory throws through to
            // `RunInternal`'s handler and fails the run rather than being logged here.
            var reportingServiceBuilder = CreateReportingService(trParams);
            try
            {
                // An empty run id creates a new remote run under the given run name; a non-empty
                // one attaches to that existing run.
                var reportingService = string.IsNullOrEmpty(trParams.RunId)
                    ? reportingServiceBuilder.CreateNew(studioTs, activeTestCases, trParams.RunName)
                    : reportingServiceBuilder.UseExisting(trParams.RunId);
                IntegrationReportingObserver.Init(ActivityStack.Instance, reportingService);
                TelemetryObserver.RegisterIntegrationType(reportingService.GetType());
            }
            catch (InvalidOperationException ex)
            {
                // An `InvalidOperationException` while creating or attaching the run is logged as
                // a warning, and the suite run continues without the integration.
                logger.Warn(
                    $"TestSuite '{testSuite.Name}' is not linked to TestRail. Skipping TestRail integration for this run. To enable TestRail integration, export the test suite to TestRail first. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Retrieves the injected <see cref="IReportingServiceBuilderFactory"/> form the service container and
        /// uses it to instantiate a <see cref="IReportingServiceBuilder"/>. <see cref="IReportingServiceBuilder"/> instance needs api credentials to call api.
        /// </summary>
        /// <param name="trParam">TestRail parameters holding the api credentials and upload options</param>
        private static IReportingServiceBuilder CreateReportingService(RunTestRailsParams trParam)
        {
            // The factory is looked up in the service locator at each call; a null result becomes
            // an `InvalidOperationException` naming the expected interface.
            var factory = Ranorex.Libs.Services.Locator.GetInstance<IReportingServiceBuilderFactory>();
            if (factory == null)
            {
                throw new InvalidOperationException(string.Format(
                    CoreResources.ErrorMissingReportingService1A, typeof(IReportingServiceBuilderFactory)));
            }

            // The credentials and the three upload flags (video, report, screenshots) are passed
            // straight from the parameters to the factory.
            return factory.Create(trParam.UserName, trParam.Password, trParam.ShouldUploadVideo,
                trParam.ShouldUploadReport, trParam.ShouldUploadScreenshots);
        }

        private static TestResult TryRunTestSuite(RunParams rp, TestSuite testSuite)
        {
            // if run-until-entry is specified, disable everything that comes after that particular test module or test case
            if (rp.RunUntilEntryGuid != null && testSuite.rcm.SelectedRunConfig != null)
            {
                var runUntilEntry = ((ITestSuiteEntryRootInternal)testSuite).EntryManager.Find(rp.RunUntilEntryGuid);

                // find executable entries that come after the specified run-until-entry
                var entriesToDisable = new List<TestSuiteEntry>();
                // `T` is inferred as `TestSuiteEntry` here, so test cases, modules and any other
                // entry types are all collected.
                GetCurrentAndDescendantExecutionEntries(entriesToDisable, runUntilEntry);

                foreach (var entry in entriesToDisable)
                {
                    // Test case nodes are removed from the selected configuration by id, and
                    // module leaves are disabled; other collected entry types are left as they
                    // are.
                    if (entry is TestCaseNode)
                    {
                        testSuite.rcm.SelectedRunConfig.TestContainers.Remove(entry.Id);
                    }
                    else if (entry as TestModuleLeaf is { } testModuleLeaf)
                    {
                        testModuleLeaf.Enabled = false;
                    }
                }

                // disable iterations of test cases between the run-until-entry and the root test case
                foreach (var tc in TestSuiteEntryHierarchy.GetCurrentAndAncestors(runUntilEntry).OfType<TestCaseNode>().ToList())
                {
                    // Each enclosing test case is cut to a single iteration: a valid active range
                    // 3 to 7 becomes 3 to 3; otherwise the range becomes 0 to 0.
                    if (tc.IsDataRangeActive && tc.IsDataRangeValid)
                    {
                        var dataRangeMin = tc.DataRange.MinRange;
                        tc.DataRange = new DataRange(dataRangeMin, dataRangeMin);
                    }
                    else
                    {
                        tc.DataRange = new DataRange(0, 0);
                    }
                    tc.SetCurrentDataRange();

                    // remove iterations of the test case between the range index determined by the datarange string and the last iteration
                    tc.IsDataRangeActive = true;
                }
            }

            // Any non-zero return from the suite run counts as Failed, and only 0 counts as
            // Passed.
            if (testSuite.Run(rp.RunConfigName, rp.RunLabel, rp.Parameters) != 0)
            {
                return TestResult.Failed;
            }

            return TestResult.Passed;
        }

        /// <summary>
        /// Recursively walk through all test suite entries, starting at the specified test suite entry,
        /// and adding the entries to an accumulating list.
        /// </summary>
        /// <typeparam name="T">The type of the test suite entry to be added to list, e.g.: TestCaseNode, TestModuleLeaf</typeparam>
        /// <param name="descendantEntries">container for all descendant test suite entries</param>
        /// <param name="currentEntry">current test suite entry</param>
        private static void GetCurrentAndDescendantExecutionEntries<T>(IList<T> descendantEntries, TestSuiteEntry currentEntry) where T : TestSuiteEntry
        {
            // The walk starts at the child slot given by the entry's own index, then moves up a
            // level each time and continues after the parent's slot; for example, an entry at
            // index 2 of 5 children collects slots 2, 3 and 4 with their descendants, then the
            // parent's later siblings, and so on up to the root.
            var fromIndex = currentEntry.Index;
            var parent = currentEntry.Parent;

            while (parent != null)
            {
                for (int i = fromIndex; i < parent.Children.Count; ++i)
                {
                    var t = parent.Children[i];

                    if (t is T children)
                    {
                        descendantEntries.Add(children);
                    }

                    // Descendants of every visited child are added whether or not the child itself
                    // matched `T`; a child that is not a container is passed as null.
                    TestSuiteEntryHierarchy.AddDescendantEntries(descendantEntries, t as TestSuiteEntryContainer);
                }

                fromIndex = parent.Index + 1;
                parent = parent.Parent;
            }
        }

        private static void SetUpReportFromTestSuite(RunParams rp, TestSuite testSuite, ReportLevel reportLevel, string customReportFileLocation)
        {
            try
            {
                // A report file name on the command line overrides both the suite's file name
                // format and its directory; for example, `reports\run` plus the extension splits
                // into directory `reports` and that file name.
                var reportFilename = rp.GetReportFileName();
                bool isReportDirectoryFromArgs = !reportFilename.IsNullOrWhiteSpace();
                TestReport.IsReportDirectoryFromArgs = isReportDirectoryFromArgs;
                var filename = isReportDirectoryFromArgs ? Path.GetFileName(reportFilename) : null;
                var directoryFromArgs = isReportDirectoryFromArgs ? Path.GetDirectoryName(reportFilename) : null;
                // When the arguments give only a directory (no file name part), the suite's format
                // string is still used, with its placeholders resolved.
                var filenameFormat = !filename.IsNullOrWhiteSpace()
                    ? filename
                    : TestReport.ResolvePlaceholders(testSuite.ReportSettings.ReportFormatString);
                var directoryName = isReportDirectoryFromArgs ? directoryFromArgs : TestReport.ResolvePlaceholders(testSuite.ReportSettings.ReportDirectoryName);
                // An empty directory, as for an argument with no folder part, skips directory
                // creation, and `Path.Combine` then yields the bare file name.
                if (!string.IsNullOrEmpty(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                var fullReportName = Path.Combine(directoryName, filenameFormat);
                TestReport.Setup(reportLevel, fullReportName, true, customReportFileLocation);
            }
            catch (IOException ex)
            {
                // Only I/O failures while resolving or creating the report location are wrapped in
                // a report-creation exception; other exceptions pass through unchanged.
                throw new RanorexException(CoreResources.ErrorReportFileCreationFailed, ex);
            }
        }

        private static Opt<TestResult> TryRunConfigFromTestContainer(RunParams rp, TestSuite testSuite)
        {
            if (rp.RunConfigFromTestContainerId == null)
            {
                return Opt<TestResult>.Empty;
            }

            // The first container whose name or id equals the argument is used; an unknown value
            // returns empty, so the caller falls through to the full suite run.
            var testContainer = ((ITestSuiteEntryRootInternal)testSuite).EntryManager.Values.OfType<ITestContainer>().FirstOrDefault(e => e.Name == rp.RunConfigFromTestContainerId || e.Id.Equals(rp.RunConfigFromTestContainerId));
            if (testContainer == null)
            {
                return Opt<TestResult>.Empty;
            }

            if (testContainer is TestCaseNode testCaseNode)
            {
                // A selected test case node is set to stop on error for this run.
                testCaseNode.ErrorBehavior = ErrorBehavior.Stop;
            }

            // Builds the ordered chain of container ids from the outermost container down to the
            // selected one, applying data ranges to each test case on the way.
            var testContainerLineage = GetTestContainerLineage(testContainer, testSuite, rp);
            var runConfig = TestSuiteRunConfig.CreateEmptyTestSuiteRunConfig("TempRunConfigFromTestContainer", testSuite);
            testContainerLineage.ForEach(e => runConfig.AddTestContainer(e));
            // The temporary configuration is added to the suite and then run by name; the run
            // label defaults to that name when none is given.
            testSuite.rcm.AddRunConfig(runConfig);

            if (testSuite.Run(runConfig.Name, rp.RunLabel ?? runConfig.Name, rp.ConfigParameters) != 0)
            {
                return new Opt<TestResult>(TestResult.Failed);
            }

            return new Opt<TestResult>(TestResult.Passed);

            // In order to be able to call Run with a plain TestCase (or other encapsulating
            // container like TestModule or a Group), we have to start above this level with
            // a TestSuite (or a TestModule), and progress down here.
            // To do this, we need the lineage of the testcase, i.e. all containers up to the root (excluding the root).
            List<CaseInsensitiveString> GetTestContainerLineage(ITestContainer testContainer, TestSuite testSuite, RunParams runParams)
            {
                // Ids are collected while walking up through parent containers and then reversed,
                // so the outermost container comes first.
                var lineage = new List<CaseInsensitiveString>();

                while (testContainer != null)
                {
                    TrySetDataRange(testContainer, testSuite, runParams);
                    lineage.Add(testContainer.Id);
                    testContainer = testContainer.ParentContainer;
                }

                lineage.Reverse();
                return lineage;
            }

            // If DataRange options exist, set data range for test case if the current container is one.
            // The data range string can be either the test container name or the test container ID
            // (with incomplete range notation, i.e. start and/or end optionally omitted).
            // Examples: TC1=1,2,3 || TC1=3,4 || TC1=||-3||8
            // Several data range options can be specified.
            void TrySetDataRange(ITestContainer testContainer, TestSuite ts, RunParams runParams)
            {
                // A null data-range map means no range is applied to any container in the chain.
                if (runParams.DataRange == null)
                {
                    return;
                }

                if (testContainer is TestCaseNode tcn)
                {
                    string dataRange;
                    // The name is looked up first, and a name hit must be unique in the suite;
                    // only when the name is absent is the id string tried.
                    if (runParams.DataRange.TryGetValue(testContainer.Name, out dataRange))
                    {
                        CheckAmbiguousContainer(ts, testContainer.Name);
                    }
                    else
                    {
                        runParams.DataRange.TryGetValue(testContainer.Id.ToString(), out dataRange);
                    }

                    // An empty or missing range string leaves the test case's current range
                    // unchanged.
                    if (!string.IsNullOrEmpty(dataRange))
                    {
                        tcn.SetRange(dataRange);
                    }
                }
            }
        }

        private static void CheckAmbiguousContainer(ITestSuiteEntryRoot testSuite, string testContainerName)
        {
            try
            {
                // `Single` throws both when no entry has the name and when several do, so both
                // cases produce the ambiguous-selection error.
                _ = ((ITestSuiteEntryRootInternal)testSuite).EntryManager.Values.OfType<ICheckableEntryHost>().Single(ent => ent.Name == testContainerName);
            }
            catch (InvalidOperationException)
            {
                throw new RanorexException(string.Format(CoreResources.ErrorAmbiguousTestContainerSelection1A, testContainerName));
            }
        }

        private static Opt<TestResult> TryRunTestCase(RunParams rp,  TestSuite testSuite)
        {
            // No container argument means this runner does not apply and the next one is tried.
            if (rp.TestContainerNameOrId == null)
            {
                return Opt<TestResult>.Empty;
            }

            // Entries match by name or by id; more than one match is an ambiguity error, and no
            // match is a not-found error.
            var testCases = ((ITestSuiteEntryRootInternal)testSuite).EntryManager.Values.OfType<ICheckableEntryHost>()
                                                         .Where(e => e.Name == rp.TestContainerNameOrId || e.Id.Equals(rp.TestContainerNameOrId)).ToList();

            if (testCases.Count > 1)
            {
                throw new RanorexException(string.Format(CoreResources.ErrorAmbiguousTestContainerSelection1A, rp.TestContainerNameOrId));
            }

            var tc = testCases.FirstOrDefault();
            if (tc == null)
            {
                throw new RanorexException(string.Format(CoreResources.ErrorTestContainerNotFound1A, rp.TestContainerNameOrId));
            }

            // An available monitor is told that a single test case is being executed before the
            // run starts.
            if (TestSuiteMonitorFactory.TryGetMonitorSink(out var sink))
            {
                sink.SingleTestCaseExecuted(tc as TestCaseNode);
            }

            // Marks the selected configuration as running only this container.
            testSuite.rcm.SelectedRunConfig.RunningSingleContainer(tc as TestCaseNode);

            var sourceParameters = testSuite.TestCaseNodeEntry.DataContext;
            var tcParameters = tc.DataContext;
            if (tcParameters != null)
            {
                // The container's data context is reset and advanced to its first row; when it has
                // a parent context, that parent becomes the source of parameters for the run
                // instead of the suite's global context.
                tcParameters.Reset(true);
                tcParameters.Next(true);
                if (tcParameters.Parent != null)
                {
                    sourceParameters = tcParameters.Parent;
                }
            }

            // The ancestor list runs from the parent container up to the root; reversing it lets
            // activities be created outermost first, matching the order a normal suite run would
            // nest them.
            var containerHierarchy = TestSuiteEntryHierarchy.GetCurrentAndAncestors((TestSuiteEntry)tc.ParentContainer).ToList();
            var activityContexts = new List<ActivityContext>();
            var activities = new List<Activity>();
            containerHierarchy
                .AsEnumerable()
                .Reverse()
                .Where(ae => (object)ae != testSuite) // skip root, since we need to create the whole activity chain back up to the root manually, since this is the standalone run case 
                .ForAll(ae => CreateActivities(ae, ref activities, ref activityContexts));

            // The test case runs with the chosen source parameters; the inferred status is copied
            // to every activity created above so they are counted in the reporting service.
            var tcResult = tc.Run(sourceParameters, false);
            var status = TestSuite.InferStatus(tcResult);

            foreach (var act in activities) // mark all parents as failed if test crashes, so they are counted in the reporting service
            {
                act.Status = status;
            }

            // dispose here to ensure that reports are closed correctly in case of an exception.
            activityContexts.Reverse();
            foreach (var actContext in activityContexts)
            {
                actContext.Dispose();
            }

            ActivityStack.Instance.RootActivity.Status = status;

            return new Opt<TestResult>(tcResult);
        }

        private static Opt<TestResult> TryRunModule(RunParams rp, TestSuite testSuite)
        {
            var result = default(Opt<TestResult>);
            TestModuleLeaf testModuleToRun = null;
            // A module entry id takes priority; if it is missing or unknown, the module guid is
            // tried, and then the module name, each taking the first match.
            if (rp.TestModuleEntryGuid != null)
            {
                testModuleToRun = (TestModuleLeaf)((ITestSuiteEntryRootInternal)testSuite).EntryManager.Find(rp.TestModuleEntryGuid);
            }

            if (testModuleToRun == null)
            {
                if (rp.TestModuleGuid != null)
                {
                    testModuleToRun = ((ITestSuiteEntryRootInternal)testSuite).EntryManager.GetAllTestModules().FirstOrDefault(m => m.ModuleGuid == rp.TestModuleGuid);
                }
                else if (rp.TestModuleName != null)
                {
                    // Search for entry by name
                    testModuleToRun = ((ITestSuiteEntryRootInternal)testSuite).EntryManager.GetAllTestModules().FirstOrDefault(m => m.Name == rp.TestModuleName);
                }
            }

            // Once a module id or name argument is present, this runner owns the run, and an
            // unresolved module becomes an error instead of falling through.
            if (testModuleToRun != null || rp.TestModuleName != null || rp.TestModuleGuid != null)
            {
                var root = ActivityStack.Instance.RootActivityInternal;
                // Allows module lookup by name during this standalone run.
                TestModuleActivator.AllowSearchByName = true;

                TestResult testRunResult = TestResult.Passed;

                if (testModuleToRun == null)
                {
                    throw new RanorexException(string.Format(CoreResources.ErrorModuleNotFound1A, rp.TestModuleName ?? rp.TestModuleGuid));
                }

                // Execute module with all relevant data iterations
                root.StandaloneModuleName = testModuleToRun.Name;
                // The module runs under its parent test case's data context; resetting and
                // advancing it positions the context on the first data row.
                var tc = TestSuiteEntryHierarchy.GetParentTestCase(testModuleToRun);
                if (tc.DataContext != null)
                {
                    tc.DataContext.Reset(true);
                    tc.DataContext.Next(true);
                }

                // The module runs once per data row, updating the root status each time, and stops
                // after the last row or at the first result other than Passed; for example, with
                // three rows where row 2 fails, row 3 is not run.
                do
                {
                    Report.Debug("Running module '" + testModuleToRun.Name + "'.");
                    testRunResult = testModuleToRun.Run(tc.DataContext, false);
                    ActivityStack.Instance.RootActivity.Status = TestSuite.InferStatus(testRunResult);
                }
                while (tc.DataContext != null && tc.DataContext.Next(true) && testRunResult == TestResult.Passed);

                result = new Opt<TestResult>(testRunResult);
            }

            return result;
        }

        private static void CreateActivities(TestSuiteEntry entry, ref List<Activity> activities, ref List<ActivityContext> activityContexts)
        {
            switch (entry)
            {
                // The root test case produces the suite-level activity, built from the suite's
                // name, selected configuration, parameters, run label and report filter settings.
                case TestCaseNode tc when tc.IsRootTestCase:
                    var rootActivity = new TestSuiteActivity(tc.TestSuite.Name, tc.TestSuite.rcm.SelectedRunConfig.Name,tc.TestSuite.Parameters, tc.TestSuite.ParameterMasks, tc.TestSuite.TestSuiteEntry.Comment, tc.TestSuite.RunLabel,
                        tc.TestSuite.ReportSettings.ReportDescription, tc.TestSuite.ReportSettings.FilterSuccess, tc.TestSuite.ReportSettings.FilterFailed, tc.TestSuite.ReportSettings.FilterBlocked)
                    {
                        TestSuiteEntry = tc.TestSuite.TestCaseNodeEntry
                    };
                    activities.Add(rootActivity);
                    activityContexts.Add(ActivityContext.Begin(rootActivity));
                    break;
                case TestCaseNode tc:
                    // A test case with a data source is reported as a data iteration using its
                    // current masked row; otherwise it is reported as a plain execution with its
                    // parameters, masks and comment.
                    var execType = tc.DataContext?.Source == null ? ActivityExecType.Execute : ActivityExecType.DataIteration;
                    var paramsDict = execType == ActivityExecType.DataIteration
                        ? new Dictionary<string, string>(tc.DataContext.CurrentMaskedRowData)
                        : new Dictionary<string, string>(tc.Parameters);
                    var maskDict = execType == ActivityExecType.DataIteration
                        ? null
                        : new Dictionary<string, string>(tc.ParameterMasks);
                    if (execType == ActivityExecType.DataIteration)
                    {
                        // Data-iteration cases first get an iteration container activity with
                        // iteration number 1, begun before the test case activity so that it
                        // encloses it.
                        Activity iterationGroup = new TestEntryIterationContainerActivity(tc, tc.Comment, 1, IterationExecType.DataIteration,
                            new Dictionary<string, string>(tc.Parameters),
                            new Dictionary<string, string>(tc.ParameterMasks));
                        activities.Add(iterationGroup);
                        activityContexts.Add(ActivityContext.Begin(iterationGroup));
                    }

                    // Each activity is begun immediately, and both lists grow in nesting order;
                    // entries that are not test case nodes add nothing.
                    Activity tcActivity = new TestContainerActivity(tc, null, execType, 1, string.Empty, RetryInfo.Empty,
                        paramsDict, maskDict, execType == ActivityExecType.Execute ? tc.Comment : string.Empty);
                    activities.Add(tcActivity);
                    activityContexts.Add(ActivityContext.Begin(tcActivity));

                    break;
            }
        }

        private static void HandleDataRangeParams(RunParams rp, ITestSuiteEntryRoot testSuite)
        {
            IList<TestCaseNode> testCases = new List<TestCaseNode>();
            // All test case nodes under the suite entry are collected once and then matched
            // against every data-range key by id or name.
            TestSuiteEntryHierarchy.AddDescendantEntries(testCases, testSuite.TestSuiteEntry);

            foreach (var entry in rp.DataRange)
            {
                foreach (var tc in testCases)
                {
                    if ((tc.Id == entry.Key) || (tc.Name == entry.Key))
                    {
                        // Even an id match requires the matched test case's name to be unique in
                        // the suite, or an ambiguity error is thrown.
                        CheckAmbiguousContainer(testSuite, tc.Name);
                        tc.SetRange(entry.Value);
                        // The range is only activated and applied when the parsed range is valid;
                        // an invalid range is stored but stays inactive.
                        if (tc.IsDataRangeValid)
                        {
                            tc.IsDataRangeActive = true;
                            tc.SetCurrentDataRange();
                        }
                    }
                }
            }
        }

        private static void WriteParametersToConsole(string name, DataContext dataContext)
        {
            Console.Out.WriteLine();
            Console.Out.WriteLine(name + " Parameters:");
            Console.Out.WriteLine();
            // Each parameter is printed as its key, a colon, a tab and its value, after a header
            // framed by blank lines.
            foreach (var kv in dataContext.Parameters)
            {
                Console.Out.WriteLine(kv.Key + ":\t" + kv.Value);
            }
        }

        private static void HandleTestContainerParams(RunParams rp, TestSuite testSuite)
        {
            foreach (var tcParam in rp.TestContainerParameters)
            {
                // Container keys that do not resolve to a test case are skipped; for those that
                // do, each given value replaces or adds the parameter of that name.
                var tc = GetTestCase(testSuite, tcParam.Key);
                if (tc != null)
                {
                    foreach (var param in tcParam.Value)
                    {
                        tc.Parameters[param.Key] = param.Value;
                    }
                }
            }
        }

        private static TestCaseNode GetTestCase(ITestSuiteEntryRootInternal testSuite, string testCaseToken)
        {
            // A key found in the entry manager returns that entry only if it is a test case node,
            // and null otherwise, without trying a name search.
            if (testSuite.EntryManager.TryGetValue(testCaseToken, out var entry))
            {
                return entry as TestCaseNode;
            }

            // Also allow searching by test case name
            IList<TestCaseNode> testCases = new List<TestCaseNode>();
            TestSuiteEntryHierarchy.AddDescendantEntries(testCases, testSuite.TestSuiteEntry);
            TestCaseNode tc = null;
            try
            {
                // Name search: several test cases with the same name become an ambiguity error,
                // and no match returns null.
                tc = testCases.SingleOrDefault(tc => tc.Name == testCaseToken);
            }
            catch (InvalidOperationException)
            {
                throw new RanorexException(string.Format(CoreResources.ErrorAmbiguousTestContainerSelection1A, testCaseToken));
            }

            return tc;
        }
        
        private static string[] GetAllTestSuiteXmls(Type containerType)
        {
            return GetTestSuiteXmls(containerType, null);
        }

        private static string[] GetTestSuiteXmls(Type containerType, string fileName)
        {
            // `containerType` must not be null here, because its assembly location gives the
            // folder to search.
            string appDirectory = Path.GetDirectoryName(containerType.Assembly.Location);

            if (fileName != null)
            {
                // The suite extension is appended when missing, and the name is resolved against
                // the assembly folder; a rooted name stays as given, because `Path.Combine` keeps
                // a rooted second part.
                if (!fileName.EndsWith(TestSuite.TestSuiteExtension))
                {
                    fileName += TestSuite.TestSuiteExtension;
                }

                fileName = Path.Combine(appDirectory, fileName);
                if (!File.Exists(fileName))
                {
                    throw new RanorexException(
                        string.Format(CoreResources.ErrorTestSuiteFileNotFound1A, fileName));
                }

                return new string[] { StringTools.ReadUtf8StringFromFileOrStream(fileName) };
            }

            // Get all test suites from the application directory
            string[] testSuiteFilenames = Directory.GetFiles(appDirectory, "*" + TestSuite.TestSuiteExtension);
            if (testSuiteFilenames.Length == 0)
            {
                throw new RanorexException(string.Format(CoreResources.ErrorNoTestsuiteFilesFoundInDir1A, appDirectory));
            }

            return testSuiteFilenames.OrderBy(f => f).Select(f => StringTools.ReadUtf8StringFromFileOrStream(f)).ToArray();
        }

        /// <summary>
        /// Gets the correct test suite xml out of the application directory.
        /// </summary>
        /// <param name="containerType">Container Type.</param>
        /// <param name="fileName">If not null, the name of the test suite.</param>
        /// <returns>The XML of the selected TestSuite.</returns>
        private static string GetTestSuiteXml(Type containerType, string fileName)
        {
            // Lookup order: the given name (or, when none is given, the assembly's name with the
            // suite extension in its folder) as a path, then a relative name under the assembly
            // folder, then the only suite file in that folder.
            Assembly assembly = containerType.Assembly;
            string appDirectory = Path.GetDirectoryName(assembly.Location);

            // First try to use the file name parameter:
            if (fileName == null)
            {
                // if filename == null then use entry assembly name.
                fileName = Path.Combine(
                    appDirectory,
                    Path.GetFileNameWithoutExtension(assembly.Location)) +
                    TestSuite.TestSuiteExtension;
            }
            if (File.Exists(fileName))
            {
                return StringTools.ReadUtf8StringFromFileOrStream(fileName);
            }
            if (!Path.IsPathRooted(fileName))
            {
                // Try the given filename in our application directory
                string altFilename = Path.Combine(appDirectory, fileName);
                if (File.Exists(altFilename))
                {
                    return StringTools.ReadUtf8StringFromFileOrStream(altFilename);
                }
            }

            // Do we find any suitable winforms test suites in our directory ?
            string[] testSuiteFilenames = Directory.GetFiles(appDirectory, "*" + TestSuite.TestSuiteExtension);
            // Several suite files with no usable name are an ambiguity error; none at all reports
            // the last name tried as not found.
            if (testSuiteFilenames.Length > 0)
            {
                if (testSuiteFilenames.Length == 1)
                {
                    return StringTools.ReadUtf8StringFromFileOrStream(testSuiteFilenames[0]);
                }

                throw new RanorexException(CoreResources.ErrorAmbiguousTestsuiteSeletion);
            }

            throw new RanorexException(string.Format(CoreResources.ErrorTestSuiteFileNotFound1A, fileName));
        }
    }
}
