/*
 * Keeps a set of named parameters inside a Locked<ConfigState> and layers their values.
 * GlobalDefaults is created once, and Current is created as its child with the user settings file
 * applied on top. The solution settings file is applied through callbacks that
 * SolutionSettingsContext invokes. Section subclasses give typed access by reading and writing
 * through the string indexer, so every write passes the conversion, check and dirty tracking in
 * ConfigurationParam.SetValue. Persistence splits the parameters by their Local flag: local ones
 * go to the user settings file, the others to the solution settings file. Custom parameters
 * registered statically are cloned into the defaults and passed on to live child configurations
 * through weak references.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Threading;
using Ranorex.Common.Validation;
using Ranorex.Common.Types;
using Ranorex.Core.Config;
using Ranorex.Core.Path;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;

namespace Ranorex.Core
{
    /// <summary>
    /// The configuration: a set of named parameters with default values. <see cref="GlobalDefaults"/>
    /// holds the defaults, <see cref="Current"/> the values in effect (user settings and solution
    /// settings applied). Sections give typed access to the parameters (e.g. <c>Current.Adapter.TimeoutFactor</c>).
    /// </summary>
    public sealed class Configuration
    {
        /// <summary>Name of the XML element holding a configuration.</summary>
        public const string ConfigTagName = "config";

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Guards globalDefaults, current, solutionSettings and customParams. Monitor locks are
        /// reentrant, so a getter may read another locked static on the same thread.
        /// </summary>
        private static readonly object staticLock = new object();
        private static readonly IConfigIO configIO = new ConfigIO();
        /// <summary>
        /// The registered prototypes. Configurations receive clones of them; only Visible is
        /// changed on the prototypes themselves.
        /// </summary>
        private static readonly List<CustomConfigurationParam> customParams = new List<CustomConfigurationParam>();
        private static Configuration globalDefaults;
        private static Configuration current;
        private static SolutionSettingsContext solutionSettings;

        /// <summary>
        /// Holds all of this configuration's parameters, late-bound nodes and children; read it
        /// only through Access().
        /// </summary>
        private readonly Locked<ConfigState> state = Locked.From(new ConfigState());

        /// <summary>
        /// Starts with clones of the parent's parameters, including their values and dirty flags,
        /// but not the parent's late-bound nodes. Registering as a weak child lets later
        /// AddConfigParam calls on the parent reach this instance, while still allowing it to be
        /// collected. The sections are created afterwards and hold no values of their own.
        /// </summary>
        public Configuration(Configuration parent)
        {
            if (parent != null)
            {
                state.AddNonExisting(parent.state);
                using (var p = parent.state.Access())
                    p.Value.children.Add(new WeakReference(this));
            }

            Adapter = new AdapterConfig(this);
            Imaging = new ImagingConfig(this);
            Validation = new ValidationConfig(this);
            Input = new InputConfig(this);
            Keyboard = new KeyboardConfiguration(this);
            Pointer = new PointerConfig(this);
            Recorder = new RecorderConfig(this);
            Report = new ReportConfig(this);
            Repository = new RepositoryConfig(this);
            RxPath = new RxPathConfig(this);
            TestCasePropertyDialog = new DialogConfig(this, "settings.propertydlg");
            ModuleGroupBindingDialog = new DialogConfig(this, "settings.moduledependencydlg");
            EffectiveDataSetDialog = new DialogConfig(this, "settings.dataset.containerview");
            VariableStoreEditorForm = new DialogConfig(this, "settings.varsview");
            ManageMobileDevicesForm = new DialogConfig(this, "mobiledevices.dialog");
            KeyValueStore = new KeyValueStoreConfig(this);
            Spy = new SpyConfig(this);
            Tools = new ToolsConfig(this);
            Plugins = new PluginsConfig(this);
            SqlConnector = new SqlConnectorConfig(this);
            Telemetry = new TelemetryConfiguration(this);
            DebuggerConfig = new DebuggerConfiguration(this);
            TestCase = new TestCaseConfiguration(this);
            ExcelDataLoading = new ExcelDataLoadingRuntimeConfiguration(this);
            TestExecution = new TestExecutionConfiguration(this);
            VbCodeGen = new VbCodeGenConfiguration(this);
            Selectors = new SelectorsConfig(this);
        }

        #region static access

        /// <summary>Gets the configuration holding the default values of all parameters.</summary>
        public static Configuration GlobalDefaults
        {
            get
            {
                lock (staticLock)
                {
                    if (globalDefaults == null)
                    {
                        // Custom parameters registered before this first access are cloned in
                        // here; later ones arrive through the globalDefaults != null branch of
                        // Register.
                        globalDefaults = DefaultConfiguration.Create();
                        foreach (var param in customParams)
                            globalDefaults.AddConfigParam(param.Clone());
                        // This call runs after globalDefaults is assigned and while the reentrant
                        // lock is held, so any Register calls made during it reach the new
                        // defaults.
                        DefaultConfiguration.RegisterCustomCoreParams();
                    }
                    return globalDefaults;
                }
            }
        }

        /// <summary>Gets the configuration in effect: the defaults with user and solution settings applied.</summary>
        public static Configuration Current
        {
            get
            {
                lock (staticLock)
                {
                    if (current == null)
                    {
                        // Current is a child of the defaults, so parameters registered later on
                        // the defaults are cloned into it too.
                        current = new Configuration(GlobalDefaults);
                        // The user settings are applied on top of the cloned defaults, and the
                        // dirty flags are then cleared.
                        current.LoadUserSettings();
                        // current is already assigned at this point, so a callback that reads
                        // Current here gets this instance instead of building another.
                        SolutionSettings.RegisterDirectoryForTestExecutionMode();
                    }
                    return current;
                }
            }
        }

        /// <summary>Gets the context of the solution settings file in use.</summary>
        internal static SolutionSettingsContext SolutionSettings
        {
            get
            {
                lock (staticLock)
                {
                    // Created lazily with the callbacks that load a newly selected solution
                    // settings file and save the solution settings.
                    return solutionSettings ?? (solutionSettings = new SolutionSettingsContext(configIO, OnNewSolutionSettingsFile, OnSaveSolutionSettings));
                }
            }
        }

        /// <summary>Raised when a settings file the configuration was loaded from changes.</summary>
        internal static IWeakEventSource<EventArgs> ConfigurationFileChanged { get; } = new WeakEventSource<EventArgs>();

        /// <summary>Registers a parameter (e.g. of a plug-in) with all configurations.</summary>
        public static void Register(CustomConfigurationParam param)
        {
            // The first registration of a name wins; later ones with the same name are ignored.
            // When the defaults already exist, adding a clone to them also clones it into every
            // live child, such as Current.
            param.CheckNotNull(nameof(param));
            lock (staticLock)
            {
                if (customParams.Any(p => p.Name == param.Name))
                    return;
                customParams.Add(param);
                if (globalDefaults != null)
                    globalDefaults.AddConfigParam(param.Clone());
            }
        }

        /// <summary>Gets the registered custom parameters (those of the plug-ins), their values being the defaults.</summary>
        public static IList<CustomConfigurationParam> CustomConfigurationParameters
        {
            get
            {
                // The list is a new copy, but its elements are the registered prototypes
                // themselves, not clones.
                lock (staticLock)
                    return customParams.ToList();
            }
        }

        /// <summary>
        /// Returns copies of the custom parameters with their values in effect; the user settings and the solution
        /// settings (<paramref name="local"/> or not) share the one configuration in effect.
        /// </summary>
        public static IList<CustomConfigurationParam> GetCustomConfigurationParameters(bool local)
        {
            // Builds clones of Current's custom parameters with their values in effect, so
            // changing the returned objects does not change Current.
            using (var s = Current.state.Access())
                return s.Value.configParams.Values.OfType<CustomConfigurationParam>().Select(p => (CustomConfigurationParam)p.Clone()).ToList();
        }

        /// <summary>Reads the parameters of a settings file into the configuration in effect.</summary>
        public static void Import(string fileName)
        {
            // Values known to Current are set without marking them dirty, and unknown elements are
            // kept as late-bound nodes. Listeners are then notified with Current as sender.
            var node = configIO.FromFile(fileName);
            Current.state.Update(node, ConfigSections.All);
            ConfigurationFileChanged.Raise(Current, EventArgs.Empty);
        }

        /// <summary>Writes the parameters of the configuration in effect to a settings file.</summary>
        public static void Export(string fileName)
        {
            // All sections are written, including late-bound nodes; the root node is used only to
            // create the element.
            configIO.ToFile(fileName, Current.ToXmlNode(new XmlNode("root"), ConfigSections.All));
        }

        /// <summary>
        /// Sets the value of the registered parameter with that display name in the current configuration and lets
        /// every parameter's visibility filter react to it; returns true when a parameter's visibility changed.
        /// </summary>
        public static bool UpdateCustomConfigurationParameterValue(string displayName, object value)
        {
            // The prototypes are copied under the lock, and the rest runs without holding it.
            CustomConfigurationParam[] parameters;
            lock (staticLock)
                parameters = customParams.ToArray();

            // The first prototype with that display name is used. Its value is set on Current
            // through the indexer, so the value is converted, checked and marked dirty. When no
            // display name matches, nothing is set, but the filters still run.
            var changedParam = parameters.FirstOrDefault(p => p.DisplayName == displayName);
            if (changedParam != null)
                Current[changedParam.Name] = value;

            bool visibilityChanged = false;
            // Every filter sees the changed display name and value. For example, a filter that
            // returns false for a parameter whose Visible is true sets Visible to false and makes
            // the method return true. A null result, or the same value as before, changes nothing.
            foreach (var param in parameters)
            {
                bool? visible = param.VisibilityFilter?.Invoke(displayName, value);
                if (visible.HasValue && visible.Value != param.Visible)
                {
                    param.Visible = visible.Value;
                    visibilityChanged = true;
                }
            }
            return visibilityChanged;
        }

        /// <summary>
        /// Applies the configuration parameters given on the command line; returns true if the
        /// program is to end (the parameters were only listed).
        /// </summary>
        internal static bool HandleCommandLineArguments(RunParams runParams)
        {
            // Values are applied before listing, so the list shows them. An unknown name throws
            // before anything is printed.
            if (runParams.ConfigParameters.Count > 0)
                Current.state.Update(runParams.ConfigParameters);

            if (!runParams.ShouldListConfigParameters)
                return false;

            using (var s = Current.state.Access())
            {
                // Prints one "name = value" line per parameter, sorted by the name's string form.
                foreach (var param in s.Value.configParams.Values.OrderBy(p => p.Name.ToString()))
                    Console.WriteLine(param.Name + " = " + ValueConverter.ToString(param.Value));
            }
            return true;
        }

        /// <summary>Creates a configuration from its XML form, based on <paramref name="parent"/>.</summary>
        internal static Configuration CreateFromXml(XmlNode node, Configuration parent, bool setDirty, ConfigSections? sections)
        {
            // The result starts as a child of parent. A null node gives a plain copy, and a null
            // sections value reads all sections.
            var result = new Configuration(parent);
            if (node != null)
                result.state.Update(node, sections ?? ConfigSections.All);
            // Loading from XML sets no dirty flags, but the clones taken from parent keep parent's
            // flags. With setDirty false, all of them are cleared.
            if (!setDirty)
                result.state.ClearDirty();
            return result;
        }

        private static void OnNewSolutionSettingsFile(Opt<AbsoluteFilePath> file)
        {
            // Only non-local parameters are taken from the file, and unknown elements become
            // late-bound nodes. When there is no file, no values change, but the event is still
            // raised.
            var config = Current;
            if (file.HasValue)
            {
                var node = configIO.FromFile(file.Value.Value);
                config.state.Update(node, ConfigSections.Solution);
            }
            ConfigurationFileChanged.Raise(config, EventArgs.Empty);
        }

        private static void OnSaveSolutionSettings(AbsoluteFilePath file)
        {
            var config = Current;
            // Always writes Current's non-local parameters and late-bound nodes, whichever
            // instance started the save.
            configIO.ToFile(file.Value, config.ToXmlNode(new XmlNode("root"), ConfigSections.Solution));
        }

        #endregion

        #region parameters

        /// <summary>Gets or sets the value of a parameter.</summary>
        public object this[string name]
        {
            // A name with no parameter throws RanorexException in both the getter and the setter.
            // The setter marks the parameter dirty when its value changes.
            get
            {
                object value;
                if (!state.Get((CaseInsensitiveString)name, out value))
                    throw new RanorexException("Configuration parameter '" + name + "' does not exist.");
                return value;
            }
            set
            {
                if (!state.Set((CaseInsensitiveString)name, value))
                    throw new RanorexException("Configuration parameter '" + name + "' does not exist.");
            }
        }

        /// <summary>Gets the value of a parameter.</summary>
        public T Get<T>(string name)
        {
            var value = this[name];
            // A value that is already a T is returned as it is; otherwise it is converted with the
            // invariant culture. For example, a stored int 5 read as double gives 5.0. A null
            // value gives null for reference types and throws for value types.
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Gets whether a parameter was changed since the configuration was loaded or saved.</summary>
        public bool Dirty
        {
            get
            {
                // True when any parameter changed since its flag was last cleared, by loading or
                // saving the user settings or by CreateFromXml.
                using (var s = state.Access())
                    return s.Value.configParams.Values.Any(p => p.Dirty);
            }
        }

        /// <summary>Returns the parameters of the configuration.</summary>
        public IList<ConfigurationParam> GetConfigParams()
        {
            // The returned list holds the live parameter objects, so setting Value on them changes
            // this configuration.
            using (var s = state.Access())
                return s.Value.configParams.Values.ToList();
        }

        /// <summary>Adds a parameter with its default value.</summary>
        public void AddConfigParam(ConfigurationParam param)
        {
            // A pending late-bound node with the same name supplies the value, and live children
            // receive clones. A duplicate name throws.
            state.AddParam(param);
        }

        /// <summary>Returns a hash of the current parameter values.</summary>
        public byte[] GetContentHash()
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(ToXmlNode(new XmlNode("root"), false).ToXmlString(XmlFormattingMode.None)));
        }

        #endregion

        #region persistence

        /// <summary>Saves the settings: the solution settings file if one is in use, the user settings otherwise.</summary>
        public void Save()
        {
            // When a solution settings file is in use, it receives the non-local parameters. The
            // user settings are written in either case.
            var file = SolutionSettings.File;
            if (file.HasValue)
                configIO.ToFile(file.Value.Value, ToXmlNode(new XmlNode("root"), ConfigSections.Solution));
            SaveToUserSettings();
        }

        /// <summary>Saves the changed user specific parameters to the user settings file.</summary>
        public void SaveToUserSettings()
        {
            // ClearDirty runs only after ToFile returns, so a failed write leaves the flags set.
            // When it does run, it clears the flag of every parameter, local or not.
            var file = configIO.GetRanorexFile(RanorexFile.RanorexConfig);
            configIO.ToFile(file, ToXmlNode(new XmlNode("root"), ConfigSections.Local));
            state.ClearDirty();
        }

        /// <summary>Like <see cref="SaveToUserSettings"/>, but reports failure instead of throwing.</summary>
        public bool TrySaveToUserSettings()
        {
            // Any exception from reading, building or writing is logged as a warning and reported
            // as false.
            try
            {
                SaveToUserSettings();
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to save the user settings.");
                return false;
            }
        }

        /// <summary>Returns the XML form of the configuration, appended below <paramref name="parent"/>.</summary>
        public XmlNode ToXmlNode(XmlNode parent, bool onlyLocal)
        {
            // onlyLocal true selects Local, which reads the saved user settings file to carry over
            // the non-local nodes.
            return ToXmlNode(parent, onlyLocal ? ConfigSections.Local : ConfigSections.All);
        }

        private XmlNode ToXmlNode(XmlNode parent, ConfigSections sections)
        {
            // Invoked only for Local. It rereads the user settings file each time and turns any
            // read failure into null, so the non-local parameters are then left out.
            Func<XmlNode> saved = () =>
            {
                var file = configIO.GetRanorexFile(RanorexFile.RanorexConfig);
                try
                {
                    return configIO.FromFile(file);
                }
                catch (Exception)
                {
                    return null;
                }
            };
            return state.ToXmlNode(parent, saved, sections);
        }

        private void LoadUserSettings()
        {
            try
            {
                var file = configIO.GetRanorexFile(RanorexFile.RanorexConfig);
                // A missing or empty file is not read, and the values cloned from the defaults
                // stay in effect.
                if (System.IO.File.Exists(file) && new System.IO.FileInfo(file).Length > 0)
                    state.Update(configIO.FromFile(file), ConfigSections.All);
                // Clears the dirty flags inherited from the parent's clones, so the loaded state
                // counts as saved.
                state.ClearDirty();
            }
            catch (Exception ex)
            {
                // A failure skips ClearDirty and is only logged. Values applied before the failure
                // stay.
                logger.Warn(ex, "Failed to load the user settings.");
            }
        }

        #endregion

        #region sections

        /// <summary>
        /// Each section is created once in the constructor and reads and writes through this
        /// configuration's indexer, so a missing parameter throws RanorexException.
        /// </summary>
        public AdapterConfig Adapter { get; }
        public ImagingConfig Imaging { get; }
        public ValidationConfig Validation { get; }
        public InputConfig Input { get; }
        public KeyboardConfiguration Keyboard { get; }
        public PointerConfig Pointer { get; }
        public RecorderConfig Recorder { get; }
        public ReportConfig Report { get; }
        public RepositoryConfig Repository { get; }
        public RxPathConfig RxPath { get; }
        public DialogConfig TestCasePropertyDialog { get; }
        public DialogConfig ModuleGroupBindingDialog { get; }
        public DialogConfig EffectiveDataSetDialog { get; }
        public DialogConfig VariableStoreEditorForm { get; }
        public DialogConfig ManageMobileDevicesForm { get; }
        public KeyValueStoreConfig KeyValueStore { get; }
        public SpyConfig Spy { get; }
        public ToolsConfig Tools { get; }
        public PluginsConfig Plugins { get; }
        public SqlConnectorConfig SqlConnector { get; }
        public TelemetryConfiguration Telemetry { get; }
        public DebuggerConfiguration DebuggerConfig { get; }
        public TestCaseConfiguration TestCase { get; }
        public ExcelDataLoadingRuntimeConfiguration ExcelDataLoading { get; }
        public TestExecutionConfiguration TestExecution { get; }
        public VbCodeGenConfiguration VbCodeGen { get; }
        public SelectorsConfig Selectors { get; }

        /// <summary>Base of the typed views on a group of parameters.</summary>
        public abstract class Section
        {
            internal Section(Configuration config)
            {
                Config = config;
            }

            internal Configuration Config { get; }

            /// <summary>
            /// A plain cast, unlike Configuration.Get&lt;T&gt;. The stored value must already be a
            /// T, which holds when T matches the type of the parameter's default value.
            /// </summary>
            internal T Get<T>(CaseInsensitiveString key)
            {
                return (T)Config[key];
            }

            internal void Set(CaseInsensitiveString key, object value)
            {
                // The value passes through SetValue's conversion; for example, the text "true"
                // given to a bool parameter is parsed by ValueConverter.
                Config[key] = value;
            }
        }

        public sealed class AdapterConfig : Section
        {
            internal AdapterConfig(Configuration config) : base(config) { }
            /// <summary>
            /// Keys are per-instance properties holding the parameter names, and each typed
            /// property looks its value up on every access.
            /// </summary>
            public CaseInsensitiveString DefaultSearchTimeoutKey { get; } = "adapter.defaultsearchtimeout";
            public CaseInsensitiveString DefaultUseEnsureVisibleKey { get; } = "adapter.defaultuseensurevisible";
            public CaseInsensitiveString TimeoutFactorKey { get; } = "adapter.timeout.factor";
            public CaseInsensitiveString FunctionExecutionTimeoutKey { get; } = "adapter.functionexecutiontimeout";
            public Duration DefaultSearchTimeout { get => Get<Duration>(DefaultSearchTimeoutKey); set => Set(DefaultSearchTimeoutKey, value); }
            public bool DefaultUseEnsureVisible { get => Get<bool>(DefaultUseEnsureVisibleKey); set => Set(DefaultUseEnsureVisibleKey, value); }
            public double TimeoutFactor { get => Get<double>(TimeoutFactorKey); set => Set(TimeoutFactorKey, value); }
            public Duration FunctionExecutionTimeout { get => Get<Duration>(FunctionExecutionTimeoutKey); set => Set(FunctionExecutionTimeoutKey, value); }
        }

        public sealed class ImagingConfig : Section
        {
            internal ImagingConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString DefaultFindOptionsKey { get; } = "image.defaultfindoptions.flags";
            public CaseInsensitiveString UseHiddenImageCaptureKey { get; } = "image.usehiddenimageupdate";
            public Ranorex.Imaging.FindOptions DefaultFindOptions { get => Get<Ranorex.Imaging.FindOptions>(DefaultFindOptionsKey); set => Set(DefaultFindOptionsKey, value); }
            public bool UseHiddenImageCapture { get => Get<bool>(UseHiddenImageCaptureKey); set => Set(UseHiddenImageCaptureKey, value); }
        }

        public sealed class ValidationConfig : Section
        {
            internal ValidationConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString DefaultOptionsKey { get; } = "validate.defaultoptions.flags";
            public Validate.Options DefaultOptions { get => Get<Validate.Options>(DefaultOptionsKey); set => Set(DefaultOptionsKey, value); }
        }

        public sealed class InputConfig : Section
        {
            internal InputConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString AsynchronousDispatchingKey { get; } = "input.asynchronousdispatching";
            public CaseInsensitiveString EnableImeHookKey { get; } = "input.enableimehook";
            public bool AsynchronousDispatching { get => Get<bool>(AsynchronousDispatchingKey); set => Set(AsynchronousDispatchingKey, value); }
            public bool EnableImeHook { get => Get<bool>(EnableImeHookKey); set => Set(EnableImeHookKey, value); }
        }

        public sealed class KeyboardConfiguration : Section
        {
            internal KeyboardConfiguration(Configuration config) : base(config) { }
            public CaseInsensitiveString PressSequencePreDelayKey { get; } = "keyboard.pressseq.predelay";
            public Duration PressSequencePreDelay { get => Get<Duration>(PressSequencePreDelayKey); set => Set(PressSequencePreDelayKey, value); }
        }

        /// <summary>Keys of the keyboard parameters registered as custom parameters.</summary>
        public static class KeyboardConfig
        {
            /// <summary>
            /// Static keys with no typed property; read them through the indexer.
            /// </summary>
            public static readonly CaseInsensitiveString SequenceFocusMaxRetriesKey = "keyboard.sequencefocus.maxretries";
            public static readonly CaseInsensitiveString SequenceFocusBackoffIntervalKey = "keyboard.sequencefocus.backoff";
        }

        public sealed class PointerConfig : Section
        {
            internal PointerConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString CheckIsValidLocationKey { get; } = "pointer.validatemouselocation";
            public bool CheckIsValidLocation { get => Get<bool>(CheckIsValidLocationKey); set => Set(CheckIsValidLocationKey, value); }
        }

        public sealed class RecorderConfig : Section
        {
            internal RecorderConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString GeneratedCodeNamespaceKey { get; } = "recorder.codegen.namespace";
            public CaseInsensitiveString GeneratedCodeClassNameKey { get; } = "recorder.codegen.classname";
            public CaseInsensitiveString GeneratedCodeLanguageKey { get; } = "recorder.codegen.language";
            public CaseInsensitiveString UseDefaultLoggingKey { get; } = "recorder.defaultlogging";
            public CaseInsensitiveString EnableCoordinatesKey { get; } = "recorder.enablecoordinates";
            public CaseInsensitiveString CoordinateModeKey { get; } = "recorder.coordinatemode";
            public CaseInsensitiveString UseConfiguredTimingsOnRecordKey { get; } = "recorder.usetimings.onrecord";
            public CaseInsensitiveString UseKeystrokeOptimizationKey { get; } = "recorder.usekeystrokeoptimization";
            public CaseInsensitiveString MouseMoveTimeKey { get; } = "recorder.mousemovetime";
            public CaseInsensitiveString MouseActionTimeKey { get; } = "recorder.mouseactiontime";
            public CaseInsensitiveString KeyActionTimeKey { get; } = "recorder.keyactiontime";
            public CaseInsensitiveString KeySequenceSplitTimeKey { get; } = "recorder.keysequence.splittime";
            public CaseInsensitiveString ReplayGenerateReportKey { get; } = "recorder.replay.generatereport";
            public CaseInsensitiveString FormBoundsKey { get; } = "recorder.run.bounds";
            public CaseInsensitiveString FormStateKey { get; } = "recorder.run.state";
            public CaseInsensitiveString ScreenshotPanelVisibleKey { get; } = "recorder.run.screenshotvisible";
            public CaseInsensitiveString EnableScreenshotsKey { get; } = "recorder.enablescreenshots";
            public CaseInsensitiveString EnableHighlightKey { get; } = "recorder.enablehighlight";
            public CaseInsensitiveString ValidationFormBoundsKey { get; } = "recorder.validwarn.bounds";
            public CaseInsensitiveString EnableValidationWarningsKey { get; } = "recorder.warn.limitation";
            public string GeneratedCodeNamespace { get => Get<string>(GeneratedCodeNamespaceKey); set => Set(GeneratedCodeNamespaceKey, value); }
            public string GeneratedCodeClassName { get => Get<string>(GeneratedCodeClassNameKey); set => Set(GeneratedCodeClassNameKey, value); }
            public CodeGenLanguage GeneratedCodeLanguage { get => Get<CodeGenLanguage>(GeneratedCodeLanguageKey); set => Set(GeneratedCodeLanguageKey, value); }
            public bool UseDefaultLogging { get => Get<bool>(UseDefaultLoggingKey); set => Set(UseDefaultLoggingKey, value); }
            public bool ReplayGenerateReport { get => Get<bool>(ReplayGenerateReportKey); set => Set(ReplayGenerateReportKey, value); }
            public Core.Recorder.Recorder.CoordinateMode CoordinateMode { get => Get<Core.Recorder.Recorder.CoordinateMode>(CoordinateModeKey); set => Set(CoordinateModeKey, value); }
            public bool UseConfiguredTimingsOnRecord { get => Get<bool>(UseConfiguredTimingsOnRecordKey); set => Set(UseConfiguredTimingsOnRecordKey, value); }
            public bool UseKeystrokeOptimization { get => Get<bool>(UseKeystrokeOptimizationKey); set => Set(UseKeystrokeOptimizationKey, value); }
            public Duration MouseMoveTime { get => Get<Duration>(MouseMoveTimeKey); set => Set(MouseMoveTimeKey, value); }
            public Duration MouseActionTime { get => Get<Duration>(MouseActionTimeKey); set => Set(MouseActionTimeKey, value); }
            public Duration KeyActionTime { get => Get<Duration>(KeyActionTimeKey); set => Set(KeyActionTimeKey, value); }
            public Duration KeySequenceSplitTime { get => Get<Duration>(KeySequenceSplitTimeKey); set => Set(KeySequenceSplitTimeKey, value); }
            public Rectangle FormBounds { get => Get<Rectangle>(FormBoundsKey); set => Set(FormBoundsKey, value); }
            public FormWindowState FormState { get => Get<FormWindowState>(FormStateKey); set => Set(FormStateKey, value); }
            public bool ScreenshotPanelVisible { get => Get<bool>(ScreenshotPanelVisibleKey); set => Set(ScreenshotPanelVisibleKey, value); }
            public bool EnableHighlight { get => Get<bool>(EnableHighlightKey); set => Set(EnableHighlightKey, value); }
            public bool EnableCoordinates { get => Get<bool>(EnableCoordinatesKey); set => Set(EnableCoordinatesKey, value); }
            public bool EnableScreenshots { get => Get<bool>(EnableScreenshotsKey); set => Set(EnableScreenshotsKey, value); }
            public bool EnableValidationWarnings { get => Get<bool>(EnableValidationWarningsKey); set => Set(EnableValidationWarningsKey, value); }
        }

        public sealed class ReportConfig : Section
        {
            internal ReportConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString ShowInvisibleCharactersKey { get; } = "report.showinvisiblecharacters";
            public bool ShowInvisibleCharacters { get => Get<bool>(ShowInvisibleCharactersKey); set => Set(ShowInvisibleCharactersKey, value); }
        }

        public sealed class RepositoryConfig : Section
        {
            internal RepositoryConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString GeneratedCodeNamespaceKey { get; } = "repository.codegen.namespace";
            public CaseInsensitiveString GeneratedCodeClassNameKey { get; } = "repository.codegen.classname";
            public CaseInsensitiveString GeneratedCodeLanguageKey { get; } = "repository.codegen.language";
            public CaseInsensitiveString AppFolderTimeoutKey { get; } = "repository.appfoldertimeout";
            public CaseInsensitiveString FolderTimeoutKey { get; } = "repository.foldertimeout";
            public CaseInsensitiveString ItemTimeoutKey { get; } = "repository.itemtimeout";
            public CaseInsensitiveString UseAppFolderCacheKey { get; } = "repository.useappfoldercache";
            public CaseInsensitiveString RepositoryVariableStoredActionKey { get; } = "repository.variables.actions.flags";
            public CaseInsensitiveString AutoGenerateFoldersKey { get; } = "repository.autogeneratefolders";
            public CaseInsensitiveString RefScreenshotStoreModeKey { get; } = "repository.refscreenshotstoremode";
            public string GeneratedCodeNamespace { get => Get<string>(GeneratedCodeNamespaceKey); set => Set(GeneratedCodeNamespaceKey, value); }
            public string GeneratedCodeClassName { get => Get<string>(GeneratedCodeClassNameKey); set => Set(GeneratedCodeClassNameKey, value); }
            public CodeGenLanguage GeneratedCodeLanguage { get => Get<CodeGenLanguage>(GeneratedCodeLanguageKey); set => Set(GeneratedCodeLanguageKey, value); }
            public Duration AppFolderTimeout { get => Get<Duration>(AppFolderTimeoutKey); set => Set(AppFolderTimeoutKey, value); }
            public Duration FolderTimeout { get => Get<Duration>(FolderTimeoutKey); set => Set(FolderTimeoutKey, value); }
            public Duration ItemTimeout { get => Get<Duration>(ItemTimeoutKey); set => Set(ItemTimeoutKey, value); }
            public bool UseAppFolderCache { get => Get<bool>(UseAppFolderCacheKey); set => Set(UseAppFolderCacheKey, value); }
            public RepositoryVariableDefaultAction RepositoryVariableStoredAction { get => Get<RepositoryVariableDefaultAction>(RepositoryVariableStoredActionKey); set => Set(RepositoryVariableStoredActionKey, value); }
            public bool AutoGenerateFolders { get => Get<bool>(AutoGenerateFoldersKey); set => Set(AutoGenerateFoldersKey, value); }
            public Ranorex.Core.Repository.RefScreenshotStoreMode RefScreenshotStoreMode { get => Get<Ranorex.Core.Repository.RefScreenshotStoreMode>(RefScreenshotStoreModeKey); set => Set(RefScreenshotStoreModeKey, value); }
        }

        public sealed class RxPathConfig : Section
        {
            internal RxPathConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString MaxMatchTextLenKey { get; } = "rxpath.maxmatchtextlen";
            public CaseInsensitiveString BuildModeKey { get; } = "rxpath.buildmode";
            public CaseInsensitiveString WeightsKey { get; } = "rxpath.weights";
            public CaseInsensitiveString EnableUidSearchKey { get; } = "rxpath.enableuidsearch";
            public CaseInsensitiveString PathBuildOptionsKey { get; } = "rxpath.pathbuildoptions";
            public int MaxMatchTextLen { get => Get<int>(MaxMatchTextLenKey); set => Set(MaxMatchTextLenKey, value); }
            public PathBuildMode BuildMode { get => Get<PathBuildMode>(BuildModeKey); set => Set(BuildModeKey, value); }
            public bool EnableUidSearch { get => Get<bool>(EnableUidSearchKey); set => Set(EnableUidSearchKey, value); }
        }

        /// <summary>Size and window state of a dialog.</summary>
        public sealed class DialogConfig : Section
        {
            /// <summary>
            /// The keys are derived from prefix; for example, "settings.propertydlg" gives
            /// "settings.propertydlg.size" and "settings.propertydlg.state".
            /// </summary>
            internal DialogConfig(Configuration config, string prefix) : base(config)
            {
                DialogSizeKey = prefix + ".size";
                DialogStateKey = prefix + ".state";
            }

            public CaseInsensitiveString DialogSizeKey { get; }
            public CaseInsensitiveString DialogStateKey { get; }
            public Size DialogSize { get => Get<Size>(DialogSizeKey); set => Set(DialogSizeKey, value); }
            public FormWindowState DialogState { get => Get<FormWindowState>(DialogStateKey); set => Set(DialogStateKey, value); }
        }

        public sealed class KeyValueStoreConfig : Section
        {
            internal KeyValueStoreConfig(Configuration config) : base(config) { }
            /// <summary>
            /// Only the key is exposed; the value is read and written through the indexer.
            /// </summary>
            public CaseInsensitiveString DataKey { get; } = "settings.keyvaluestore.data";
        }

        public sealed class SpyConfig : Section
        {
            internal SpyConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString AlwaysOnTopKey { get; } = "spy.alwaysontop";
            public CaseInsensitiveString FormBoundsKey { get; } = "spy.bounds";
            public CaseInsensitiveString FormStateKey { get; } = "spy.state";
            public CaseInsensitiveString EnableHighlightKey { get; } = "spy.enablehighlight";
            public CaseInsensitiveString SelectedTabIndexKey { get; } = "spy.selectedtabindex";
            public CaseInsensitiveString CompleteAncestorSnapshotKey { get; } = "spy.performcompleteancestorsnapshots";
            public bool CompleteAncestorSnapshot { get => Get<bool>(CompleteAncestorSnapshotKey); set => Set(CompleteAncestorSnapshotKey, value); }
        }

        public sealed class ToolsConfig : Section
        {
            internal ToolsConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString DisableAllExpensiveFlavorAttributesKey { get; } = "tools.disableallexpensiveflavorattributes";
            public CaseInsensitiveString UseUiaLauncherKey { get; } = "tools.useuialauncher";
            public CaseInsensitiveString SyncRepoSelectionWithSpyKey { get; } = "tools.syncrepocontent";
            public CaseInsensitiveString IgnoredTechnologyLimitationsKey { get; } = "tools.validate.ignoredtechlimitations";
            public CaseInsensitiveString IgnoredDialogsKey { get; } = "tools.validate.ignoreddialogs";
            public CaseInsensitiveString InvalidFileNamesKey { get; } = "tools.validate.invalidfilenames";
            public bool DisableAllExpensiveFlavorAttributes { get => Get<bool>(DisableAllExpensiveFlavorAttributesKey); set => Set(DisableAllExpensiveFlavorAttributesKey, value); }
            public bool UseUiaLauncher { get => Get<bool>(UseUiaLauncherKey); set => Set(UseUiaLauncherKey, value); }
            public bool SyncRepoSelectionWithSpy { get => Get<bool>(SyncRepoSelectionWithSpyKey); set => Set(SyncRepoSelectionWithSpyKey, value); }
            public string[] IgnoredTechnologyLimitations { get => Get<string[]>(IgnoredTechnologyLimitationsKey); set => Set(IgnoredTechnologyLimitationsKey, value); }
            public string[] IgnoredDialogs { get => Get<string[]>(IgnoredDialogsKey); set => Set(IgnoredDialogsKey, value); }
        }

        public sealed class PluginsConfig : Section
        {
            internal PluginsConfig(Configuration config) : base(config)
            {
                // The nested section shares this configuration, so its properties read the same
                // parameter set.
                Win32 = new Win32Config(config);
            }

            public CaseInsensitiveString RawTextWhiteListKey { get; } = "plugins.rawtext.whitelist";
            public Win32Config Win32 { get; }

            public sealed class Win32Config : Section
            {
                /// <summary>Key of the processes the Win32 plug-in always automates.</summary>
                public static readonly CaseInsensitiveString WhitelistedProcessesKey = "plugins.win32.whitelistedprocesses";

                /// <summary>Key of the processes the Win32 plug-in never automates.</summary>
                public static readonly CaseInsensitiveString BlacklistedProcessesKey = "plugins.win32.blacklistedprocesses";

                internal Win32Config(Configuration config) : base(config) { }
                public CaseInsensitiveString EnableBitBridgeKey { get; } = "plugins.win32.bitbridgeenabled";
                public bool EnableBitBridge { get => Get<bool>(EnableBitBridgeKey); set => Set(EnableBitBridgeKey, value); }
                public string[] WhitelistedProcesses { get => Get<string[]>(WhitelistedProcessesKey); set => Set(WhitelistedProcessesKey, value); }
                public string[] BlacklistedProcesses { get => Get<string[]>(BlacklistedProcessesKey); set => Set(BlacklistedProcessesKey, value); }
            }
        }

        public sealed class SqlConnectorConfig : Section
        {
            internal SqlConnectorConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString ProviderKey { get; } = "sql.dbprovider";
            public CaseInsensitiveString DialogDataSourceKey { get; } = "sql.dlgdatasource";
        }

        public sealed class TelemetryConfiguration : Section
        {
            internal TelemetryConfiguration(Configuration config) : base(config) { }

            /// <summary>Whether telemetry may not be turned off; the settings then show it enabled and locked.</summary>
            public static bool IsMandatory { get; internal set; }

            public CaseInsensitiveString TelemetryEnabledKey { get; } = "telemetry.enabled";
            public CaseInsensitiveString TelemetryLoggingEnabledKey { get; } = "telemetry.logging.enabled";
            public bool Enabled { get => Get<bool>(TelemetryEnabledKey); set => Set(TelemetryEnabledKey, value); }
            public bool LoggingEnabled { get => Get<bool>(TelemetryLoggingEnabledKey); set => Set(TelemetryLoggingEnabledKey, value); }
        }

        public sealed class DebuggerConfiguration : Section
        {
            internal DebuggerConfiguration(Configuration config) : base(config) { }
            public CaseInsensitiveString WithDebuggerKey { get; } = "debugger.withDebugger";
        }

        public static class EndpointConfiguration
        {
            public static readonly CaseInsensitiveString EndpointsKey = "endpoints";
        }

        public sealed class TestCaseConfiguration : Section
        {
            /// <summary>
            /// These keys are static, so they can be used without a configuration instance.
            /// </summary>
            public static readonly CaseInsensitiveString RetryKey = "retry";
            public static readonly CaseInsensitiveString SmartFolderKey = "smartfolder";
            public static readonly CaseInsensitiveString TestCaseKey = "testcase";
            public static readonly CaseInsensitiveString ShowWarnKey = "showwarn";
            public static readonly CaseInsensitiveString AutoBindKey = "autobind";

            internal TestCaseConfiguration(Configuration config) : base(config) { }
            public int RetryCount { get => Get<int>(RetryKey); set => Set(RetryKey, value); }
            public bool RetrySmartFolder { get => Get<bool>(SmartFolderKey); set => Set(SmartFolderKey, value); }
            public bool RetryTestCase { get => Get<bool>(TestCaseKey); set => Set(TestCaseKey, value); }
            public bool RetryShowWarning { get => Get<bool>(ShowWarnKey); set => Set(ShowWarnKey, value); }
            public AutoBindStoredActionType AutoBindStoredAction { get => Get<AutoBindStoredActionType>(AutoBindKey); set => Set(AutoBindKey, value); }
        }

        public sealed class ExcelDataLoadingRuntimeConfiguration : Section
        {
            public static readonly CaseInsensitiveString DataLoadOptionKey = "exceldataloading.dependingon";

            internal ExcelDataLoadingRuntimeConfiguration(Configuration config) : base(config) { }
            public ExcelDataLoadingPreference LoadingPreference { get => Get<ExcelDataLoadingPreference>(DataLoadOptionKey); set => Set(DataLoadOptionKey, value); }
        }

        public sealed class TestExecutionConfiguration : Section
        {
            public static readonly CaseInsensitiveString CopyRuntimeToOutputKey = "copyruntime";
            public static readonly CaseInsensitiveString DexOptimizationsKey = "dexoptimizations";

            internal TestExecutionConfiguration(Configuration config) : base(config) { }
            public bool CopyRuntimeToOutput { get => Get<bool>(CopyRuntimeToOutputKey); set => Set(CopyRuntimeToOutputKey, value); }
        }

        public sealed class VbCodeGenConfiguration : Section
        {
            public static readonly CaseInsensitiveString GenRootNamespaceKey = "vbgenrootnamespace";

            internal VbCodeGenConfiguration(Configuration config) : base(config) { }
            public bool GenRootNamespace { get => Get<bool>(GenRootNamespaceKey); set => Set(GenRootNamespaceKey, value); }
        }

        public sealed class SelectorsConfig : Section
        {
            internal SelectorsConfig(Configuration config) : base(config) { }
            public CaseInsensitiveString DefaultSelectorTypeKey { get; } = "selector.type";
            public SelectorType DefaultSelectorType { get => Get<SelectorType>(DefaultSelectorTypeKey); set => Set(DefaultSelectorTypeKey, value); }
        }

        #endregion

        #region types

        /// <summary>What to do with repository variables when actions are stored.</summary>
        [Flags]
        public enum RepositoryVariableDefaultAction
        {
            /// <summary>
            /// Flag values combine; for example, 3 means both UpdateLinkedVariable and
            /// OverrideLinkedVariable.
            /// </summary>
            None = 0,
            UpdateLinkedVariable = 1,
            OverrideLinkedVariable = 2
        }

        /// <summary>What to do when data bindings can be created automatically.</summary>
        public enum AutoBindStoredActionType
        {
            NotAssigned,
            AlwaysStoreLinkedVars,
            NeverStoreLinkedVars,
            /// <summary>
            /// Yes and No share the numeric values of AlwaysStoreLinkedVars and
            /// NeverStoreLinkedVars, so they compare equal to them.
            /// </summary>
            Yes = AlwaysStoreLinkedVars,
            No = NeverStoreLinkedVars
        }

        /// <summary>Which loader is preferred for Excel data sources.</summary>
        public enum ExcelDataLoadingPreference
        {
            PreferExcel,
            PreferAceOleDb,
            RequireExcel,
            RequireAceOleDb,
            Auto
        }

        /// <summary>Which parameters to read or write: solution parameters, user (local) ones, or all.</summary>
        internal enum ConfigSections
        {
            /// <summary>
            /// All selects every parameter, Solution those with Local false, and Local those with
            /// Local true.
            /// </summary>
            All,
            Solution,
            Local
        }

        /// <summary>The mutable state of a configuration (guarded by <see cref="Locked{T}"/>).</summary>
        internal sealed class ConfigState
        {
            /// <summary>
            /// Parameters keyed by name; each configuration owns its own parameter objects.
            /// </summary>
            internal readonly Dictionary<CaseInsensitiveString, ConfigurationParam> configParams = new Dictionary<CaseInsensitiveString, ConfigurationParam>();
            /// <summary>
            /// Nodes read for names that have no parameter yet, keyed by the element name; AddParam
            /// consumes them.
            /// </summary>
            internal readonly Dictionary<string, XmlNode> lateBoundValues = new Dictionary<string, XmlNode>();
            /// <summary>
            /// Weak references to configurations created with this one as parent, pruned by
            /// AddParam.
            /// </summary>
            internal readonly List<WeakReference> children = new List<WeakReference>();
        }

        /// <summary>
        /// A configuration parameter: a name, a default value and the current value. Local
        /// parameters are user specific and stored in the user settings, the others in the solution settings.
        /// </summary>
        public class ConfigurationParam
        {
            /// <summary>
            /// Optional function run after type conversion; its return value is what gets stored.
            /// </summary>
            private readonly Func<object, object> check;
            private object value;
            /// <summary>
            /// When true, setting an equal value also marks the parameter dirty.
            /// </summary>
            private bool dirtyIfEqualValue;

            public ConfigurationParam(CaseInsensitiveString name, object defaultValue, bool local)
                : this(name, defaultValue, null, local)
            {
            }

            public ConfigurationParam(CaseInsensitiveString name, object defaultValue, Func<object, object> check, bool local)
            {
                Name = name.CheckNotNull(nameof(name));
                DefaultValue = defaultValue;
                // The type of the default fixes the value type. A null default gives object, which
                // turns off conversion. For example, a default of 5 makes the type int, so a later
                // "7" is parsed to 7.
                ValueType = defaultValue?.GetType() ?? typeof(object);
                this.check = check;
                this.value = defaultValue;
                Local = local;
            }

            public CaseInsensitiveString Name { get; }
            public object DefaultValue { get; }
            public Type ValueType { get; }
            public bool Local { get; }
            public bool Dirty { get; private set; }

            public object Value
            {
                get { return value; }
                // Every write through Value asks for the dirty flag.
                set { SetValue(value, true); }
            }

            /// <summary>Makes setting an equal value mark the parameter as changed, too.</summary>
            public ConfigurationParam SetDirtyIfEqualValue(bool dirtyIfEqual)
            {
                dirtyIfEqualValue = dirtyIfEqual;
                return this;
            }

            internal void SetValue(object newValue, bool setDirty)
            {
                // Null values and instances of ValueType pass unchanged. Strings are parsed by
                // ValueConverter, and other values go through Convert.ChangeType; for example, an
                // int 3 given to a double parameter becomes 3.0. If conversion or the check
                // throws, the old value stays.
                if (newValue != null && ValueType != typeof(object) && !ValueType.IsInstanceOfType(newValue))
                    newValue = newValue is string ? ValueConverter.FromString((string)newValue, ValueType) : Convert.ChangeType(newValue, ValueType, CultureInfo.InvariantCulture);
                if (check != null)
                    newValue = check(newValue);

                // Equals compares boxed values by value. So writing 2.0 over 2.0 leaves the
                // parameter clean unless dirtyIfEqualValue is set. The flag is only ever set here,
                // never cleared.
                var changed = !Equals(value, newValue);
                value = newValue;
                if (setDirty && (changed || dirtyIfEqualValue))
                    Dirty = true;
            }

            internal void SetFromString(string text)
            {
                // String parameters take the text as it is; other types are parsed first. The
                // parameter is marked dirty when its value changes.
                SetValue(ValueType == typeof(string) ? text : ValueConverter.FromString(text, ValueType), true);
            }

            internal void SetFromXml(XmlNode node)
            {
                // Parameters typed as XmlNode take a clone of the first child element, or null
                // when there is none. Others parse the inner text. Neither path sets the dirty
                // flag.
                if (ValueType == typeof(XmlNode))
                    SetValue(node.Children.Count > 0 ? node.Children[0].Clone() : null, false);
                else
                    SetValue(ValueConverter.FromString(node.InnerText, ValueType), false);
            }

            internal XmlNode ToXmlNode()
            {
                // The element is named after the parameter. An XmlNode value is added as a cloned
                // child and other values as text, so SetFromXml can read it back. A null value
                // gives an empty element.
                var node = new XmlNode(Name.ToString());
                var xmlValue = value as XmlNode;
                if (xmlValue != null)
                    node.AddChild(xmlValue.Clone());
                else if (value != null)
                    node.AddText(ValueConverter.ToString(value));
                return node;
            }

            internal void ClearDirty()
            {
                Dirty = false;
            }

            internal virtual ConfigurationParam Clone()
            {
                // The copy keeps the name, default, check and Local flag.
                var result = new ConfigurationParam(Name, DefaultValue, check, Local);
                CopyStateTo(result);
                return result;
            }

            protected void CopyStateTo(ConfigurationParam target)
            {
                // The value reference is assigned, not duplicated, so a mutable value such as an
                // array is shared by both parameters.
                target.value = value;
                target.Dirty = Dirty;
                target.dirtyIfEqualValue = dirtyIfEqualValue;
            }
        }

        /// <summary>Checks a value given to a custom parameter and returns the value to keep.</summary>
        public delegate object CheckValueHandler(object value);

        /// <summary>A parameter registered by a plug-in or core component, shown with display name and category.</summary>
        public class CustomConfigurationParam : ConfigurationParam
        {
            /// <summary>
            /// Kept so Clone can pass the same handler on, because the base class's check field is
            /// private.
            /// </summary>
            private readonly Opt<CheckValueHandler> checkValueHandler;

            public CustomConfigurationParam(CaseInsensitiveString name, string displayName, string category, string description, object defaultValue)
                : this(name, displayName, category, description, defaultValue, Opt<CheckValueHandler>.None, false)
            {
            }

            public CustomConfigurationParam(CaseInsensitiveString name, string displayName, string category, string description, object defaultValue, CheckValueHandler checkValue)
                : this(name, displayName, category, description, defaultValue, Opt.From(checkValue), false)
            {
            }

            /// <summary>
            /// The optional handler is wrapped as the base check function. The two shorter
            /// constructors create non-local parameters.
            /// </summary>
            public CustomConfigurationParam(CaseInsensitiveString name, string displayName, string category, string description, object defaultValue, Opt<CheckValueHandler> checkValue, bool local)
                : base(name, defaultValue, checkValue.HasValue ? new Func<object, object>(checkValue.Value) : null, local)
            {
                DisplayName = displayName;
                Category = category;
                Description = description;
                checkValueHandler = checkValue;
            }

            public string DisplayName { get; }
            public string Category { get; }
            public string Description { get; }
            /// <summary>
            /// Another name for ValueType.
            /// </summary>
            public Type Type => ValueType;

            /// <summary>Returns the value as the parameter would keep it (converted and checked).</summary>
            public object CheckValue(object value)
            {
                // Trying the value on a clone leaves this parameter's value and dirty flag
                // unchanged. Conversion or check exceptions propagate to the caller.
                var probe = Clone();
                probe.SetValue(value, false);
                return probe.Value;
            }

            /// <summary>Decides from a changed parameter's name and new value whether this one is shown; null leaves it as it is.</summary>
            public Func<string, object, bool?> VisibilityFilter { get; set; }

            /// <summary>Whether the parameter is shown, as its visibility filter last decided.</summary>
            public bool Visible { get; set; } = true;

            internal override ConfigurationParam Clone()
            {
                // The visibility filter is carried over, but Visible is not, so the clone starts
                // as visible.
                var result = new CustomConfigurationParam(Name, DisplayName, Category, Description, DefaultValue, checkValueHandler, Local) { VisibilityFilter = VisibilityFilter };
                CopyStateTo(result);
                return result;
            }
        }

        #endregion
    }
}
