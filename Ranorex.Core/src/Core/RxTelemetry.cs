/*
 * Holds the process-wide telemetry client and per-run test data, and defines the factories that
 * build the tracked events. Client starts as a no-op NoTelemetry instance and is replaced at most
 * once by Init. Init is reached either from InitToolTelemetry or, when configuration enables
 * telemetry, from InitTestSequenceTelemetry, which also installs a real TestSequenceDataStore.
 * InitTestSuiteTelemetry then adds each suite run to that store and hands it to TelemetryObserver.
 * The nested Events classes return Func<IEvent> delegates, so values looked up inside them are
 * gathered when the delegate is invoked. Onboarding differs: it keeps static wizard state across
 * calls and tracks it itself on WizardDone.
 */
namespace Ranorex.Core
{
    using System;
    using Ranorex.Common.Validation;
    using Ranorex.Core.Telemetry;
    using Ranorex.Core.Telemetry.Util;
    using Ranorex.Libs.Linq;

    /// <summary>
    /// Static, so all callers in the process share one Client and one RuntimeData; both setters are
    /// private, and nothing here sets either back to its no-op default.
    /// </summary>
    internal static class RxTelemetry
    {
        /// <summary>
        /// Guards the check-then-assign in Init so that two threads cannot both see NoTelemetry and
        /// both install a client.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// The NoTelemetry default doubles as the "not initialized" marker: every init method tests
        /// Client is NoTelemetry to decide what to do.
        /// </summary>
        public static ITelemetryClient Client { get; private set; } = new NoTelemetry();

        /// <summary>
        /// Stays a NoTestSequenceDataStore unless InitTestSequenceTelemetry runs. InitToolTelemetry
        /// does not replace it, so suite runs added after a tool-only init go to this default
        /// store.
        /// </summary>
        public static ITestSequenceDataStore RuntimeData { get; private set; } = new NoTestSequenceDataStore();

        /// <summary>
        /// Unlike InitTestSequenceTelemetry, this path checks neither the configuration nor the
        /// current client, so a second call reaches Init and throws InvalidOperationException.
        /// </summary>
        public static void InitToolTelemetry(LicenseType licenseType = LicenseType.Default)
        {
            Init(TelemetryClient.Create(licenseType));
        }

        public static void InitTestSequenceTelemetry(int testSuitesExecuted, int testSuitesAvailable)
        {
            // Only an explicit true enables it. Checking Client here, outside the lock, turns a
            // repeat call into a silent no-op instead of letting it reach the throw in Init.
            if (Configuration.Current.Telemetry.Enabled == true && Client is NoTelemetry)
            {
                // Records the sequence totals that TestSuiteRunFinishedEvent formats into Param8
                // when given this store, e.g. 3 executed of 5 available.
                RuntimeData = new TestSequenceDataStore(testSuitesExecuted, testSuitesAvailable);
                Init(TelemetryClient.Create(LicenseType.Default));
            }
        }

        public static void InitTestSuiteTelemetry(Reporting.IActivityStack activityStack)
        {
            // With no client installed, no run is added and the observer is not started, so the
            // default store never accumulates runs.
            if (Client is NoTelemetry)
            {
                return;
            }

            // Each call records one more suite run; that count appears as the first number of
            // Param8 in TestSuiteRunFinishedEvent.
            RuntimeData.AddNewTestSuiteRun();
            TelemetryObserver.Init(activityStack, RuntimeData);
        }

        private static void Init(ITelemetryClient c)
        {
            lock (syncRoot)
            {
                if (Client is NoTelemetry)
                {
                    Client = c.CheckNotNull(nameof(c));
                    // AppStarted is tracked once per successful initialization, right after the
                    // client is installed; reading the property hands over a fresh delegate.
                    Client.Track(Events.AppStarted);
                }
                else
                {
                    // A second initialization is an error rather than a replacement, so callers
                    // that may repeat must check Client first, as InitTestSequenceTelemetry does.
                    throw new InvalidOperationException("RxTelemetry could only initialize once.");
                }
            }
        }

        /// <summary>
        /// Each factory captures its arguments in a closure. Lookups of the environment,
        /// configuration or services inside a lambda happen when it is invoked. Dictionary keys and
        /// GenericEvent slots form the reported schema, so renaming a key or moving a value to
        /// another Param changes what is reported.
        /// </summary>
        public static class Events
        {
            /// <summary>
            /// Being an expression-bodied property, each access returns a new delegate, and the OS,
            /// monitor, resolution and theme lookups run every time that delegate is invoked.
            /// OsBuild keeps only the first three version fields via ToString(3).
            /// </summary>
            public static Func<IEvent> AppStarted => () => new Event("AppStarted", new()
            {
                { "Executable", TrackedRanorexVersion.ToolName },
                { "Version", TrackedRanorexVersion.Version },
                { "OsVersion", HostMachineInformation.GetOSVersionString() },
                { "OsBuild", HostMachineInformation.GetRealOSVersion().ToString(3) },
                { "OsLocale", System.Globalization.CultureInfo.InstalledUICulture.Name },
                { "Executing .NET Version", System.Environment.Version.ToString() },
                { "Highest available .NET Version", DotNetEnvironment.HighestInstalledDotNetVersion() },
                { "Monitors", System.Windows.Forms.SystemInformation.MonitorCount.ToString() },
                { "Resolution", Utils.DisplaySettings.ReadableScreenResolution.Value },
                { "Theme", BaseServices.Ide.GetTheme().Name }
            });

            /// <summary>
            /// recorderMode is captured as given; the executable name is looked up only when the
            /// event is built.
            /// </summary>
            public static Func<IEvent> RecordTest(string recorderMode)
            {
                return () => new Event("RecordTest", new()
                {
                    { "RecorderMode", recorderMode },
                    { "Executable", TrackedRanorexVersion.ToolName }
                });
            }

            /// <summary>
            /// isExisting is reported as the text True or False, from bool.ToString.
            /// </summary>
            public static Func<IEvent> AddProject(string projectTypeName, bool isExisting)
            {
                return () => new Event("AddProject", new()
                {
                    { "ProjectTypeName", projectTypeName },
                    { "IsExisting", isExisting.ToString() }
                });
            }

            /// <summary>
            /// DeviceOS reports the enum name of the platform's MobilePlatform; the version name
            /// and number are passed through as the platform holds them.
            /// </summary>
            public static Func<IEvent> AddMobileDevice(Remoting.RemoteConnectionType connectionType, Remoting.Platform devicePlatform)
            {
                return () => new Event("AddMobileDevice", new()
                {
                    { "ConnectionType", connectionType.ToString() },
                    { "DeviceOS", devicePlatform.MobilePlatform.ToString() },
                    { "DeviceOSVersion", devicePlatform.OSVersionName },
                    { "DeviceOSVersionNumber", devicePlatform.OSVersionNumber }
                });
            }

            public static Func<IEvent> CommitToSourceControl(string sourceControlName)
            {
                return () => new Event("CommitToSourceControl", new()
                {
                    { "SourceControlName", sourceControlName },
                });
            }

            /// <summary>
            /// Trigger and Type values are reported by name through ToString, so renaming a member
            /// changes the reported value while reordering members does not. Inside this class the
            /// nested Type hides System.Type.
            /// </summary>
            public static class RunTest
            {
                public enum Trigger
                {
                    Undefined,
                    RunButton,
                    RunSelectedContextMenu,
                    RunToHereContextMenu,
                    RunFromHereContextMenu,
                    RunContextMenu,
                    Shortcut,
                    RemotePanelRun,
                    ContextMenu,
                    ContextMenuFromHere,
                    ClickControl,
                    Button,
                    MainMenu,
                    RunButtonClicked,
                    TestSuite
                }

                public enum Type
                {
                    Undefined,
                    Main,
                    TestSuite,
                    TestCase,
                    RecordingModule,
                    UserCodeModule,
                    Play,
                    ScriptTest,
                    Replay,
                    BeginLocal,
                    ModuleRun
                }

                /// <summary>
                /// TargetPlatform is "agent" for RemotePanelRun without consulting the remote
                /// plugin service. For every other trigger, GetPlatform is called when the delegate
                /// runs.
                /// </summary>
                public static Func<IEvent> Event(Type runWhat, bool runWithDebugger, Trigger trigger)
                {
                    return () => new Event("RunTest", new()
                    {
                        { "Type", runWhat.ToString() },
                        { "RunWithDebugger", runWithDebugger.ToString() },
                        { "TriggeredFrom", trigger.ToString() },
                        { "Executable", TrackedRanorexVersion.ToolName },
                        { "TargetPlatform", trigger == Trigger.RemotePanelRun ? "agent" : GetPlatform() },
                    });
                }

                /// <summary>
                /// Checks run in order, so a service reporting both local host and mobile remote
                /// yields "local", and anything that is neither falls through to "webdriver".
                /// Example: IsOnLocalHost false and IsOnMobileRemote true gives "mobile".
                /// </summary>
                private static string GetPlatform()
                {
                    if (Remote.Service.RemotePluginService.Instance.IsOnLocalHost)
                    {
                        return "local";
                    }

                    if (Remote.Service.RemotePluginService.Instance.IsOnMobileRemote)
                    {
                        return "mobile";
                    }

                    return "webdriver";
                }
            }

            public static class AddRecordItem
            {
                public enum Trigger
                {
                    Undefined,
                    DropDownButton,
                    ContextMenu,
                    SpyDragDrop,
                    RepoDragDrop,
                    Clipboard,
                    UserCodeContextMenuBehavior,
                    Toolbar,
                    Paste,
                    DropRepoUserCodeMethod,
                    Drop,
                    DragDropNewRepositoryItem,
                    DragDrop,
                }

                /// <summary>
                /// Optional parameters default to null and are put into the event unchanged, so
                /// unused parameter slots appear with null values rather than being left out.
                /// </summary>
                public static Func<IEvent> Event(Trigger origin, string recordItemTypeName, string param1 = null, string param2 = null, string param3 = null, string param4 = null, string meta = null)
                {
                    return () => new Event("AddRecordItem", new()
                    {
                        { "RecordItemTypeName", recordItemTypeName },
                        { "TriggeredFrom", origin.ToString() },
                        { "Parameter1", param1 },
                        { "Parameter2", param2 },
                        { "Parameter3", param3 },
                        { "Parameter4", param4 },
                        { "Metadata", meta },
                    });
                }
            }

            public static class AddTestModule
            {
                public enum Trigger
                {
                    TestSuiteButtonNew,
                    TestSuiteContextMenu,
                    StudioToolBar,
                    Button,
                    ContextMenu,
                    MainMenu,
                    ProjectContextMenu,
                }

                public enum Type
                {
                    RecordingModule,
                    CodeModule,
                    Repository,
                    UserCodeCollection,
                    ExistingModule,
                    TestSuite,
                    Module,
                    Recording,
                    UserCode,
                }

                /// <summary>
                /// Neither enum here has an Undefined member, so default(Type) is RecordingModule
                /// and default(Trigger) is TestSuiteButtonNew, and those names would be reported
                /// for defaulted values.
                /// </summary>
                public static Func<IEvent> Event(Type type, Trigger trigger)
                {
                    return () => new Event("AddTestModule", new()
                    {
                        { "ModuleType", type.ToString() },
                        { "TriggeredFrom", trigger.ToString() },
                    });
                }

                /// <summary>
                /// Unlike Event, this builds a GenericEvent with only Param1 set and converts it
                /// through ToEvent.
                /// </summary>
                public static Func<IEvent> AutomationHelpersModuleAdded(string moduleName) => () => new Contracts.Core.Telemetry.GenericEvent("AutomationHelpersModuleAdded")
                {
                    Param1 = moduleName
                }.ToEvent();
            }

            public static class SwitchAssignedRepository
            {
                public enum Trigger
                {
                    OpenFromDisk,
                    NewRepository,
                    EmbedRepository,
                    SwitchToExisting,
                }

                public static Func<IEvent> Event(Trigger trigger)
                {
                    return () => new Event("SwitchAssignedRepository", new()
                    {
                        { "TriggeredFrom", trigger.ToString() },
                        { "Executable", TrackedRanorexVersion.ToolName },
                    });
                }
            }

            public static class AddRepoItem
            {
                public enum Type
                {
                    AppFolder,
                    RootedFolder,
                    SimpleFolder,
                    RepoItem,
                    SelfCopy,
                }

                public enum Trigger
                {
                    Toolbar,
                    ContextMenu,
                    DragDrop,
                    DragN,
                }

                /// <summary>
                /// configConflict defaults to false. HasSolutionSettings is read from the
                /// configuration when the delegate runs, so it reflects whether a solution settings
                /// file exists at that moment, not at this call.
                /// </summary>
                public static Func<IEvent> Event(Type t, Trigger trigger, bool configConflict = false)
                {
                    return () => new Event("AddRepoItem", new()
                    {
                        { "Type", t.ToString() },
                        { "TriggeredFrom", trigger.ToString() },
                        { "HasSolutionSettingsConflict", configConflict.ToString() },
                        { "HasSolutionSettings", Configuration.SolutionSettings.File.HasValue.ToString() },
                        { "Executable", TrackedRanorexVersion.ToolName },
                    });
                }
            }

            public static class StartPage
            {
                public static Func<IEvent> OpenStartPageSampleEvent(string sampleName)
                {
                    return () => new Contracts.Core.Telemetry.GenericEvent("OpenStartPageSample")
                    {
                        Param1 = sampleName
                    }.ToEvent();
                }
            }

            public static class RTTestSuite
            {
                /// <summary>
                /// Slot order differs from parameter order: timeStamp goes to Param2 and runCfg to
                /// Param3. Param6 runs virtual machine detection when the delegate is invoked.
                /// </summary>
                public static Func<IEvent> TestSuiteRunStartedEvent(string id, string runCfg, string timeStamp, bool isMaintenanceMode, bool isRemote, string parentProcess, string integrationType)
                {
                    return () => new Contracts.Core.Telemetry.GenericEvent("TestSuiteRunStarted")
                    {
                        Param1 = id,
                        Param2 = timeStamp,
                        Param3 = runCfg,
                        Param4 = isMaintenanceMode.ToString(),
                        Param5 = isRemote.ToString(),
                        Param6 = Libs.VirtualMachineDetection.IsRunningOnVirtualMachine().ToString(),
                        Param7 = parentProcess,
                        Param8 = integrationType
                    }.ToEvent();
                }

                /// <summary>
                /// timeStamp lands in Param3 and exceptionCount in Param5. The store is read at
                /// invocation: Param6 and Param7 come from the sets of its Current run. Param8
                /// joins three counts with commas, e.g. 2 recorded runs, 3 suites executed in the
                /// sequence and 5 available give "2,3,5".
                /// </summary>
                public static Func<IEvent> TestSuiteRunFinishedEvent(string id, string result, int exceptionCount, string timeStamp, string dataConnectors, ITestSequenceDataStore runtime)
                {
                    return () => new Contracts.Core.Telemetry.GenericEvent("TestSuiteRunFinished")
                    {
                        Param1 = id,
                        Param2 = result,
                        Param3 = timeStamp,
                        Param4 = dataConnectors,
                        Param5 = exceptionCount.ToString(),
                        Param6 = runtime.Current.UsedTechnologies.SetToString(),
                        Param7 = runtime.Current.OccuredLimitations.SetToString(),
                        Param8 = $"{runtime.Runs.Count},{runtime.TestSuitesExecutedInSequence},{runtime.TestSuitesAvailable}",
                    }.ToEvent();
                }

                /// <summary>
                /// Param3 is left unset. Param4, Param6, Param7 and Metadata come from meta through
                /// GetValueFromDic, so a null meta gives empty strings in those slots.
                /// </summary>
                public static Func<IEvent> RxExceptionOnElement(string id, string message, string errorBehavior, System.Collections.Generic.IDictionary<string, string> meta)
                {
                    return () => new Contracts.Core.Telemetry.GenericEvent("RxExceptionOnElement")
                    {
                        Param1 = id,
                        Param2 = message,
                        Param4 = GetValueFromDic("flavorName", meta),
                        Param5 = errorBehavior,
                        Param6 = GetValueFromDic("limitation", meta),
                        Param7 = GetValueFromDic("limitationMessages", meta),
                        Metadata = GetValueFromDic("path", meta),
                    }.ToEvent();
                }

                /// <summary>
                /// A null dictionary returns string.Empty, but with a dictionary present
                /// TryGetValue overwrites the out variable, so for the standard dictionary types a
                /// missing key yields null rather than empty. Example: meta without "path" gives
                /// Metadata null, while a null meta gives "".
                /// </summary>
                private static string GetValueFromDic(string key, System.Collections.Generic.IDictionary<string, string> stringDictionary)
                {
                    var returnValue = string.Empty;
                    if (stringDictionary != null)
                    {
                        stringDictionary.TryGetValue(key, out returnValue);
                    }

                    return returnValue;
                }
            }

            public static class SolutionExplorer
            {
                /// <summary>
                /// Param1 holds the Source member name, e.g. "PackageManager".
                /// </summary>
                public static Func<IEvent> AddAutomationHelpersProject(Source source) => () => new Contracts.Core.Telemetry.GenericEvent("AddAutomationHelpersProject")
                {
                    Param1 = source.ToString()
                }.ToEvent();

                public enum Source
                {
                    SolutionNode,
                    ProjectBrowserPanel,
                    PackageManager,
                }
            }

            public static class UserCodeLibrary
            {
                /// <summary>
                /// The reported event name is AutomationHelpersAdded; Param1 carries the full
                /// method name as passed.
                /// </summary>
                public static Func<IEvent> AutomationHelpersMethodAdded(string methodFullName) => () => new Contracts.Core.Telemetry.GenericEvent("AutomationHelpersAdded")
                {
                    Param1 = methodFullName
                }.ToEvent();
            }

            public static class AddEndpoint
            {
                /// <summary>
                /// Param1 is lowercased with the invariant culture, so casing variants of one
                /// technology report a single value. Param2 is "solution" if a solution settings
                /// file is present and "default" otherwise. The total goes to Value rather than to
                /// a Param slot.
                /// </summary>
                public static Func<IEvent> Event(string endpointTechology, int totalEndpoints)
                {
                    return () => new Contracts.Core.Telemetry.GenericEvent("AddEndpoint")
                    {
                        Param1 = endpointTechology.ToLowerInvariant(),
                        Param2 = Configuration.SolutionSettings.File.HasValue ? "solution" : "default",
                        Value = totalEndpoints,
                    }.ToEvent();
                }
            }

            public static class ImageValidationDialog
            {
                public enum DialogOrigin
                {
                    Studio,
                    Report,
                    Recorder,
                    LocationPicker,
                    Rrv,
                    Properties,
                }

                /// <summary>
                /// mode is passed through unchanged; Param2 is the DialogOrigin name.
                /// </summary>
                public static Func<IEvent> ImageReplaced(string mode, DialogOrigin source) => () => new Contracts.Core.Telemetry.GenericEvent("ImageReplaced")
                {
                    Param1 = mode,
                    Param2 = source.ToString()
                }.ToEvent();
            }

            public static class TestSuite
            {
                /// <summary>
                /// The counts arrive already as strings and are reported unchanged: old values go
                /// in Param1 and Param3, new values in Param2 and Param4.
                /// </summary>
                public static Func<IEvent> ConditionsAddedOrModified(string oldSubConditionCount, string newSubConditionCount, string oldComparison, string newComparison) => () =>
                    new Contracts.Core.Telemetry.GenericEvent("ConditionsAddedOrModified")
                    {
                        Param1 = oldSubConditionCount,
                        Param2 = newSubConditionCount,
                        Param3 = oldComparison,
                        Param4 = newComparison
                    }.ToEvent();
            }

            /// <summary>
            /// Keeps static state between calls. WizardStarted resets it, the step methods fill it
            /// in, and WizardDone tracks the collected values through RxTelemetry.Client. The
            /// fields are shared by all callers.
            /// </summary>
            public static class Onboarding
            {
                private static string wizardType;
                private static string applicationType;
                private static string projectLanguage;
                private static bool   sourceControl;
                private static string whitelistFocus;

                /// <summary>
                /// Clearing every other field keeps values from a previous wizard run out of this
                /// one; sourceControl goes back to false.
                /// </summary>
                public static void WizardStarted(string type)
                {
                    wizardType = type;
                    whitelistFocus = null;
                    applicationType = null;
                    projectLanguage = null;
                    sourceControl = false;
                }

                public static void ProjectInformation(string projectLang, bool addToSC)
                {
                    projectLanguage = projectLang;
                    sourceControl = addToSC;
                }

                /// <summary>
                /// Browser and MobilePlatform also set whitelistFocus, so whichever of these three
                /// runs last decides Param3.
                /// </summary>
                public static void WhitelistFocus(string whitelist)
                {
                    whitelistFocus = whitelist;
                }
                
                /// <summary>
                /// useWhitelisting maps to "Browser" when true and to "None" when false.
                /// </summary>
                public static void Browser(string displayName, bool useWhitelisting)
                {
                    applicationType = displayName;
                    whitelistFocus = useWhitelisting ? "Browser" : "None";
                }

                /// <summary>
                /// A mobile platform always sets the whitelist focus to "None", overwriting any
                /// earlier value.
                /// </summary>
                public static void MobilePlatform(string platform)
                {
                    applicationType = platform;
                    whitelistFocus = "None";
                }

                /// <summary>
                /// The delegate reads the static fields when it is invoked, so any field changed
                /// before invocation is reported with its newer value.
                /// </summary>
                public static void WizardDone()
                {
                    RxTelemetry.Client.Track(WizardCompleted());
                }

                /// <summary>
                /// Param5 is the text True or False; string fields that were never set after
                /// WizardStarted are reported as null.
                /// </summary>
                private static Func<IEvent> WizardCompleted() => () => new Contracts.Core.Telemetry.GenericEvent("OnboardingWizardCompleted")
                {
                    Param1 = wizardType,
                    Param2 = applicationType,
                    Param3 = whitelistFocus,
                    Param4 = projectLanguage,
                    Param5 = sourceControl.ToString()
                }.ToEvent();
            }

            public static class Reporting
            {
                public static Func<IEvent> ReportOpenedAfterExecution(string executionType, string result, string errorMessage) => () => new Contracts.Core.Telemetry.GenericEvent("ReportOpenedAfterExecution")
                {
                    Param1 = executionType,
                    Param2 = result,
                    Param3 = errorMessage
                }.ToEvent();
            }

            public static class Upgrader
            {
                /// <summary>
                /// Trigger is fixed. Param1 embeds the flag as text, e.g.
                /// "SolutionUsesCustomReport: True" for true.
                /// </summary>
                public static Func<IEvent> SolutionUpgraded(bool customReport) => () => new Contracts.Core.Telemetry.GenericEvent("SolutionUpgraded")
                {
                    Trigger = "SolutionUpgrade",
                    Param1 = $"SolutionUsesCustomReport: {customReport}"
                }.ToEvent();
            }

            public static class MaintenanceMode
            {
                /// <summary>
                /// hasVariable is reported as "True" or "False" in Param3.
                /// </summary>
                public static Func<IEvent> ReportFixApplied(string testSuiteId, string exceptionType, bool hasVariable) => () => new Contracts.Core.Telemetry.GenericEvent("ReportFixApplied")
                {
                    Param1 = testSuiteId,
                    Param2 = exceptionType,
                    Param3 = hasVariable.ToString()
                }.ToEvent();

                /// <summary>
                /// validationOp defaults to an empty string rather than null, so Param5 is "" when
                /// it is omitted.
                /// </summary>
                public static Func<IEvent> MMExceptionCaught(string testSuiteId, string exType, string dialogResult, bool isExResolved, string validationOp = "") => () => new Contracts.Core.Telemetry.GenericEvent("MMExceptionCaught")
                {
                    Param1 = testSuiteId,
                    Param2 = exType,
                    Param3 = dialogResult,
                    Param4 = isExResolved.ToString(),
                    Param5 = validationOp
                }.ToEvent();
            }

            public static class MergeTool
            {
                /// <summary>
                /// Both counts become decimal strings, e.g. 4 conflicts with 3 resolved by the user
                /// give Param2 "4" and Param3 "3".
                /// </summary>
                public static Func<IEvent> Conflict(string fileType, int totalConfictCount, int userConflictResolveCount, string finalStatus) => () => new Contracts.Core.Telemetry.GenericEvent("MergeToolConflict")
                {
                    Param1 = fileType,
                    Param2 = totalConfictCount.ToString(),
                    Param3 = userConflictResolveCount.ToString(),
                    Param4 = finalStatus
                }.ToEvent();

                /// <summary>
                /// The stack trace goes to Metadata rather than to a Param slot.
                /// </summary>
                public static Func<IEvent> CorruptedFile(string fileType, string message, string stackTrace) => () => new Contracts.Core.Telemetry.GenericEvent("MergeToolCorruptedFile")
                {
                    Param1 = fileType,
                    Param2 = message,
                    Metadata = stackTrace
                }.ToEvent();

                public static Func<IEvent> ConflictAbortAction(string result) => () => new Contracts.Core.Telemetry.GenericEvent("ConflictAbortAction")
                {
                    Param1 = result
                }.ToEvent();
            }
        }

        /// <summary>
        /// These factories return Func&lt;IMetric&gt; rather than events; MobileDevices reports the
        /// given count under the name "Mobile Devices".
        /// </summary>
        public static class Metrics
        {
            public static Func<IMetric> MobileDevices(int value) => () => new Metric("Mobile Devices", value);
        }
    }
}
