using System;

using Ranorex.Core.Tracing;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;
using Ranorex.Core.Path;
using static Ranorex.Imaging;

using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using FormWindowState = System.Windows.Forms.FormWindowState;

namespace Ranorex.Core
{
	/// <summary>
	/// This class provides a factory that creates a <see cref="Configuration">configuration</see> object
	/// initialized with a set of default configuration parameters used by Ranorex IDE.
	/// The complete set of default configuration parameters includes:
	/// <para>
	/// Default Ranorex Configuration Keys.
	/// <list type="bullet">
	///     <item><description><see cref="Adapter.DefaultSearchTimeoutKey"/> (key: 'adapter.defaultsearchtimeout', default: 10000, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Adapter.DefaultUseEnsureVisibleKey"/> (key: 'adapter.defaultuseensurevisible', default: true, settable : false)</description></item>
	///     <item><description><see cref="Adapter.TimeoutFactorKey"/> (key: 'adapter.timeout.factor', default: 1, settable : true, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Imaging.DefaultFindOptionsKey"/> (key: 'image.defaultfindoptions.flags', default: see <see cref="Imaging.FindOptions.defaultInit"/>, settable : false)</description></item>
	///     <item><description><see cref="Imaging.UseHiddenImageCaptureKey"/> (key: 'image.usehiddenimageupdate', default: true, settable : false)</description></item>
	///     <item><description><see cref="Validation.DefaultOptionsKey"/> (key: 'validate.defaultoptions.flags', default: <see cref="Validate.Options.defaultInit"/>, settable : false)</description></item>
	///     <item><description><see cref="Input.AsynchronousDispatchingKey"/> (key: 'input.asynchronousdispatching', default: true, settable : true)</description></item>
	///     <item><description><see cref="Input.EnableImeHookKey"/> (key: 'input.enableimehook', default: false, settable : false)</description></item>
	///     <item><description><see cref="Keyboard.PressSequencePreDelayKey"/> (key: 'keyboard.pressseq.predelay', default: 150, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Pointer.CheckIsValidLocationKey"/> (key: 'pointer.validatemouselocation', default: true, settable : false)</description></item>
	///     <item><description><see cref="Recorder.GeneratedCodeNamespaceKey"/> (key: 'recorder.codegen.namespace', default: 'MyTestProject', settable : true)</description></item>
	///     <item><description><see cref="Recorder.GeneratedCodeClassNameKey"/> (key: 'recorder.codegen.classname', default: 'New_Recording', settable : true)</description></item>
	///     <item><description><see cref="Recorder.GeneratedCodeLanguageKey"/> (key: 'recorder.codegen.language', default: <see cref="CodeGenLanguage.CSharp"/>, settable : true)</description></item>
	///     <item><description><see cref="Recorder.UseDefaultLoggingKey"/> (key: 'recorder.defaultlogging', default: true, settable : false)</description></item>
	///     <item><description><see cref="Recorder.EnableCoordinatesKey"/> (key: 'recorder.enablecoordinates', default: true, settable : false)</description></item>
	///     <item><description><see cref="Recorder.CoordinateModeKey"/> (key: 'recorder.coordinatemode', default: <see cref="Core.Recorder.Recorder.CoordinateMode.Pixel"/>, settable : false)</description></item>
	///     <item><description><see cref="Recorder.UseConfiguredTimingsOnRecordKey"/> (key: 'recorder.usetimings.onrecord', default: true, settable : false)</description></item>
	///     <item><description><see cref="Recorder.UseKeystrokeOptimizationKey"/> (key: 'recorder.usekeystrokeoptimization', default: true, settable : false)</description></item>
	///     <item><description><see cref="Recorder.MouseMoveTimeKey"/> (key: 'recorder.mousemovetime', default: 300, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Recorder.MouseActionTimeKey"/> (key: 'recorder.mouseactiontime', default: 300, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Recorder.KeyActionTimeKey"/> (key: 'recorder.keyactiontime', default: 20, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Recorder.KeySequenceSplitTimeKey"/> (key: 'recorder.keysequence.splittime', default: 1000, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Recorder.ReplayGenerateReportKey"/> (key: 'recorder.replay.generatereport', default: true, settable : true)</description></item>
	///     <item><description><see cref="Recorder.FormBoundsKey"/> (key: 'recorder.run.bounds', default: Rectangle.Empty, settable : true)</description></item>
	///     <item><description><see cref="Recorder.FormStateKey"/> (key: 'recorder.run.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="Recorder.ScreenshotPanelVisibleKey"/> (key: 'recorder.run.screenshotvisible', default: true, settable : true)</description></item>
	///     <item><description><see cref="Recorder.EnableScreenshotsKey"/> (key: 'recorder.enablescreenshots', default: true, settable : true)</description></item>
	///     <item><description><see cref="Recorder.EnableHighlightKey"/> (key: 'recorder.enablehighlight', default: true, settable : true)</description></item>
	///     <item><description><see cref="Recorder.ValidationFormBoundsKey"/> (key: 'recorder.validwarn.bounds', default: Rectangle.Empty, settable : true)</description></item>
	///     <item><description><see cref="Recorder.EnableValidationWarningsKey"/> (key: 'recorder.warn.limitation', default: true, settable : true)</description></item>
	///     <item><description><see cref="Report.ShowInvisibleCharactersKey"/> (key: 'report.showinvisiblecharacters', default: true, settable : false)</description></item>
	///     <item><description><see cref="Repository.GeneratedCodeNamespaceKey"/> (key: 'repository.codegen.namespace', default: 'MyTestProject', settable : true)</description></item>
	///     <item><description><see cref="Repository.GeneratedCodeClassNameKey"/> (key: 'repository.codegen.classname', default: 'New_Repository', settable : true)</description></item>
	///     <item><description><see cref="Repository.GeneratedCodeLanguageKey"/> (key: 'repository.codegen.language', default: <see cref="CodeGenLanguage.CSharp"/>, settable : true)</description></item>
	///     <item><description><see cref="Repository.AppFolderTimeoutKey"/> (key: 'repository.appfoldertimeout', default: 30000, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Repository.FolderTimeoutKey"/> (key: 'repository.foldertimeout', default: 30000, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Repository.ItemTimeoutKey"/> (key: 'repository.itemtimeout', default: 30000, settable : false, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Repository.UseAppFolderCacheKey"/> (key: 'repository.useappfoldercache', default: true, settable : false)</description></item>
	///     <item><description><see cref="Repository.RepositoryVariableStoredActionKey"/> (key: 'repository.variables.actions.flags', default: None, settable : false)</description></item>
	///     <item><description><see cref="Repository.AutoGenerateFoldersKey"/> (key: 'repository.autogeneratefolders', default: true, settable : false)</description></item>
	///     <item><description><see cref="RxPath.MaxMatchTextLenKey"/> (key: 'rxpath.maxmatchtextlen', default: 25, settable : false, valuerange: [1, Int32.MaxValue])</description></item>
	///     <item><description><see cref="RxPath.BuildModeKey"/> (key: 'rxpath.buildmode', default: PathBuildMode.ExtendedStepCostReduce, settable : false)</description></item>
	///     <item><description><see cref="RxPath.WeightsKey"/> (key: 'rxpath.weights', default: the default path weight rules, settable : false)</description></item>
	///     <item><description><see cref="RxPath.EnableUidSearchKey"/> (key: 'rxpath.enableuidsearch', default: true, settable : false)</description></item>
	///     <item><description><see cref="RxPath.PathBuildOptionsKey"/> (key: 'rxpath.pathbuildoptions', default: the default capability costs, settable : false)</description></item>
	///     <item><description><see cref="TestCasePropertyDialog.DialogSizeKey"/> (key: 'settings.propertydlg.size', default: Size.Empty, settable : true)</description></item>
	///     <item><description><see cref="TestCasePropertyDialog.DialogStateKey"/> (key: 'settings.propertydlg.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="ModuleGroupBindingDialog.DialogSizeKey"/> (key: 'settings.moduledependencydlg.size', default: Size.Empty, settable : true)</description></item>
	///     <item><description><see cref="ModuleGroupBindingDialog.DialogStateKey"/> (key: 'settings.moduledependencydlg.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="EffectiveDataSetDialog.DialogSizeKey"/> (key: 'settings.dataset.containerview.size', default: Size.Empty, settable : true)</description></item>
	///     <item><description><see cref="EffectiveDataSetDialog.DialogStateKey"/> (key: 'settings.dataset.containerview.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="VariableStoreEditorForm.DialogSizeKey"/> (key: 'settings.varsview.size', default: Size.Empty, settable : true)</description></item>
	///     <item><description><see cref="VariableStoreEditorForm.DialogStateKey"/> (key: 'settings.varsview.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="ManageMobileDevicesForm.DialogSizeKey"/> (key: 'mobiledevices.dialog.size', default: Size.Empty, settable : true)</description></item>
	///     <item><description><see cref="ManageMobileDevicesForm.DialogStateKey"/> (key: 'mobiledevices.dialog.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="KeyValueStore.DataKey"/> (key: 'settings.keyvaluestore.data', default: '&lt;![CDATA[]]>', settable : true)</description></item>
	///     <item><description><see cref="Spy.AlwaysOnTopKey"/> (key: 'spy.alwaysontop', default: true, settable : true)</description></item>
	///     <item><description><see cref="Spy.FormBoundsKey"/> (key: 'spy.bounds', default: Rectangle.Empty, settable : true)</description></item>
	///     <item><description><see cref="Spy.FormStateKey"/> (key: 'spy.state', default: FormWindowState.Normal, settable : true)</description></item>
	///     <item><description><see cref="Spy.EnableHighlightKey"/> (key: 'spy.enablehighlight', default: false, settable : true)</description></item>
	///     <item><description><see cref="Spy.SelectedTabIndexKey"/> (key: 'spy.selectedtabindex', default: 0, settable : true)</description></item>
	///     <item><description><see cref="Spy.CompleteAncestorSnapshotKey"/> (key: 'spy.performcompleteancestorsnapshots', default: true, settable : false)</description></item>
	///     <item><description><see cref="Tools.DisableAllExpensiveFlavorAttributesKey"/> (key: 'tools.disableallexpensiveflavorattributes', default: true, settable : true)</description></item>
	///     <item><description><see cref="Tools.UseUiaLauncherKey"/> (key: 'tools.useuialauncher', default: true, settable : true)</description></item>
	///     <item><description><see cref="Tools.SyncRepoSelectionWithSpyKey"/> (key: 'tools.syncrepocontent', default: false, settable : true)</description></item>
	///     <item><description><see cref="Tools.IgnoredTechnologyLimitationsKey"/> (key: 'tools.validate.ignoredtechlimitations', default: {}, settable : true)</description></item>
	///     <item><description><see cref="Tools.IgnoredDialogsKey"/> (key: 'tools.validate.ignoreddialogs', default: {}, settable : true)</description></item>
	///     <item><description><see cref="Tools.InvalidFileNamesKey"/> (key: 'tools.validate.invalidfilenames', default: {"Ranorex","Report","System","Validate","Adapter","Environment",...}, settable : true)</description></item>
	///     <item><description><see cref="RawTextConfiguration.RawTextWhiteListKey"/> (key: 'plugins.rawtext.whitelist', default: an instance of type <see cref="Libs.Xml.XmlNode"/>, settable : false)</description></item>
	///     <item><description><see cref="SqlConnectorConfiguration.ProviderKey"/> (key: 'sql.dbprovider', default: &quot;System.Data.OleDb&quot;, settable : true)</description></item>
	///     <item><description><see cref="SqlConnectorConfiguration.DialogDataSourceKey"/> (key: 'sql.dlgdatasource', default: &quot;&lt;other&gt;&quot;, settable : true)</description></item>
	///     <item><description><see cref="Win32.EnableBitBridgeKey"/> (key: 'plugins.win32.bitbridgeenabled', default: true, settable : false)</description></item>
	///     <item><description><see cref="TelemetryConfiguration.TelemetryEnabledKey"/> (key: 'telemetry.enabled', default: true, settable : false)</description></item>
	///     <item><description><see cref="TelemetryConfiguration.TelemetryLoggingEnabledKey"/> (key: 'telemetry.logging.enabled', default: false, settable : true)</description></item>
	///     <item><description><see cref="DebuggerConfiguration.WithDebuggerKey"/> (key: 'debugger.withDebugger', default: false, settable : true)</description></item>
	///     <item><description><see cref="EndpointConfiguration.EndpointsKey"/> (key: 'endpoints', default: string.Empty, settable : false)</description></item>
	///     <item><description><see cref="TestCaseConfiguration.RetryKey"/> (key: 'retry', default: 0, settable : false)</description></item>
	///     <item><description><see cref="TestCaseConfiguration.SmartFolderKey"/> (key: 'smartfolder', default: true, settable : false)</description></item>
	///     <item><description><see cref="TestCaseConfiguration.TestCaseKey"/> (key: 'testcase', default: true, settable : false)</description></item>
	///     <item><description><see cref="TestCaseConfiguration.ShowWarnKey"/> (key: 'showwarn', default: true, settable : false)</description></item>
	///     <item><description><see cref="TestCaseConfiguration.AutoBindKey"/> (key: 'autobind', default: AskUser, settable : false)</description></item>
	///     <item><description><see cref="ExcelDataLoadingRuntimeConfiguration.DataLoadOptionKey"/> (key: 'exceldataloading.dependingon', default: PreferExcel, settable : false)</description></item>
	///     <item><description><see cref="TestExecutionConfiguration.CopyRuntimeToOutputKey"/> (key: 'copyruntime', default: false, settable : false)</description></item>
	///     <item><description><see cref="VbCodeGenConfiguration.GenRootNamespaceKey"/> (key: 'vbgenrootnamespace', default: true, settable : false)</description></item>
	///     <item><description><see cref="TestExecutionConfiguration.DexOptimizationsKey"/> (key: 'dexoptimizations', default: "ReuseDirectoryForExecution, DetectChangesOnUpload", settable : false)</description></item>
	///     <item><description><see cref="Selectors.DefaultSelectorTypeKey"/> (key: 'selector.type', default: SelectorType.XPath, settable : true)</description></item>
	/// </list>
	/// </para>
	/// <para>
	/// Additional Ranorex IDE Customizable Core Configuration Keys.
	/// <list type="bullet">
	///     <item><description><see cref="Configuration.KeyboardConfig.SequenceFocusMaxRetriesKey"/> (key: ''keyboard.sequencefocus.maxretries'', default: 5, type: int, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Configuration.KeyboardConfig.SequenceFocusBackoffIntervalKey"/> (key: ''keyboard.sequencefocus.backoff'', default: 20, type: int, valuerange: [0, self.maxvalue])</description></item>
	///     <item><description><see cref="Core.Recorder.Recorder.FocusResolvingEnabledKey"/> (key: ''recorder.focusresolving.enabled'', default: true, type: bool)</description></item>
	///     <item><description><see cref="Core.Recorder.Recorder.FocusResolvingTopLevelFallbackEnabledKey"/> (key: ''recorder.focusresolving.TopLevelFallbackEnabled'', default: true, type: bool)</description></item>
	///     <item><description><see cref="Perf.TracersKey"/> (key: 'perftracing.tracers', default: <see cref="PerfTracers.None"/>, type: <see cref="PerfTracers"/>)</description></item>
	///     <item><description><see cref="Perf.DirectoryKey"/> (key: 'perftracing.directory', default: '%MyDocuments%\Ranorex\TraceLogs', type: string)</description></item>
	///     <item><description><see cref="Mouse.InterpolationModeKey"/> (key: 'mouse.interpolation.mode', default: <see cref="Ranorex.Mouse.MouseInterpolationMode"/>.<see cref="Mouse.MouseInterpolationMode.Optimized"/>, type: <see cref="Ranorex.Mouse.MouseInterpolationMode"/>)</description></item>
	///     <item><description><see cref="Mouse.DisableOnActionKey"/> (key: 'mouse.disableonaction', default: true, type: bool)</description></item>
	/// </list>
	/// </para>
	/// </summary>
	/// <seealso cref="Configuration"/>
	/// <seealso cref="Configuration.ConfigurationAdapter"/>
	/// <seealso cref="Translation.ConfigurationKey"/>
	/// <seealso cref="Configuration.CustomConfigurationParam"/>
	internal class DefaultConfiguration
	{
		// useful settable interval for timeout values, needs to be positive
		private static readonly Interval<double> positiveZeroDoubleInterval = new Interval<double>(0, Double.MaxValue);
		// useful settable interval for duration values, needs to be positive
		private static readonly Interval<Duration> positiveZeroDurationInterval = new Interval<Duration>
			(Duration.Zero, Duration.FromTimeSpan(TimeSpan.MaxValue));

		/// <summary>
		/// Creates the default <see cref="Configuration" /> with all registered parameters.
		/// </summary>
		/// <returns>Default <see cref="Configuration" />.</returns>
		public static Configuration Create()
		{
			// Both XML defaults are parsed inside Create on every call rather than held in
			// statics, so each returned configuration owns its own node trees, and the cloned node
			// is what gets stored. Backslashes are doubled only for C#: "^yui(_\\d+)" reaches the
			// XML as ^yui(_\d+). Every rule sets setweight to 0. Two rules ship with
			// enabled="False", and the last rule carries no condition elements at all.
			XmlNode defaultWeightsXml = ((XmlNode)XmlDoc.CreateFromString(
				"<rxpathweights>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWinForms ControlNet11 Classnames\"\r\n" +
				"    enabled=\"True\"\r\n" +
				"    capability=\"nativewindow\"\r\n" +
				"    attribute=\"class\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"and\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"class\"\r\n" +
				"        match=\"^WindowsForms10.Window\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWeb YUI (Yahoo User Interface Library)\"\r\n" +
				"    enabled=\"True\"\r\n" +
				"    capability=\"webelement\"\r\n" +
				"    attribute=\"id\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^yui(_\\d+)\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^yui-gen.*\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWeb JS Frameworks (ExtJS, Sencha, Ozone Widget ,...)\"\r\n" +
				"    enabled=\"True\"\r\n" +
				"    capability=\"webelement\"\r\n" +
				"    attribute=\"id\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^ext-.*\\d+.*\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^[a-z]+-\\d{4}(-[a-z]*(-\\d*)?)?\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWeb jQuery\"\r\n" +
				"    enabled=\"True\"\r\n" +
				"    capability=\"webelement\"\r\n" +
				"    attribute=\"id\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^ui-id-\\d+\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWeb ASP.net\"\r\n" +
				"    enabled=\"False\"\r\n" +
				"    capability=\"webelement\"\r\n" +
				"    attribute=\"id\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^ctl00(\\$|_)(.*(\\$|_))\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWeb GWT\"\r\n" +
				"    enabled=\"True\"\r\n" +
				"    capability=\"webelement\"\r\n" +
				"    attribute=\"id\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^gwt-uid-\\d+.*\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"^isc_.+\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWeb MS Dynamics CRM\"\r\n" +
				"    enabled=\"True\"\r\n" +
				"    capability=\"webelement\"\r\n" +
				"    attribute=\"id\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\">\r\n" +
				"        <condition\r\n" +
				"        source=\"self\"\r\n" +
				"        attribute=\"id\"\r\n" +
				"        match=\"[a-zA-Z_]+_\\{[0-9 A-F-]+\\}_\\d+\"\r\n" +
				"        negate=\"False\"/>\r\n" +
				"    </rule>\r\n" +
				"    <rule\r\n" +
				"    name=\"RxWin32 Random ControlIds\"\r\n" +
				"    enabled=\"False\"\r\n" +
				"    capability=\"nativewindow\"\r\n" +
				"    attribute=\"controlid\"\r\n" +
				"    setweight=\"0\"\r\n" +
				"    conditionsoperator=\"or\"/>\r\n" +
				"</rxpathweights>", false)).Clone();
			// This tree becomes the default for PathBuildOptionsKey, whose values are guarded by
			// PathBuildOptions.CheckXml. Attribute names and structure edited here need to stay in
			// a shape that check accepts. Each cap element pairs a capability name with a numeric
			// cost.
			XmlNode defaultPathBuildOptionsXml = ((XmlNode)XmlDoc.CreateFromString(
				"<pathbuildoptions q=\"0.5\" kcap=\"1.0\" ksib=\"10.0\" kattr=\"0.5\" defcapcost=\"20\">\r\n" +
				"    <cap name=\"unknown\" cost=\"10\"/>\r\n" +
				"    <cap name=\"container\" cost=\"20\"/>\r\n" +
				"    <cap name=\"cell\" cost=\"10\"/>\r\n" +
				"    <cap name=\"text\" cost=\"10\"/>\r\n" +
				"    <cap name=\"treeitem\" cost=\"20\"/>\r\n" +
				"    <cap name=\"listitem\" cost=\"40\"/>\r\n" +
				"    <cap name=\"row\" cost=\"40\"/>\r\n" +
				"    <cap name=\"column\" cost=\"40\"/>\r\n" +
				"    <cap name=\"button\" cost=\"40\"/>\r\n" +
				"    <cap name=\"form\" cost=\"60\"/>\r\n" +
				"    <cap name=\"toolbar\" cost=\"60\"/>\r\n" +
				"    <cap name=\"list\" cost=\"60\"/>\r\n" +
				"    <cap name=\"tree\" cost=\"60\"/>\r\n" +
				"    <cap name=\"tabpage\" cost=\"60\"/>\r\n" +
				"    <cap name=\"combobox\" cost=\"60\"/>\r\n" +
				"    <cap name=\"table\" cost=\"60\"/>\r\n" +
				"    <cap name=\"scrollbar\" cost=\"60\"/>\r\n" +
				"    <cap name=\"titlebar\" cost=\"60\"/>\r\n" +
				"    <cap name=\"flexobject\" cost=\"80\"/>\r\n" +
				"    <cap name=\"airwindow\" cost=\"80\"/>\r\n" +
				"    <cap name=\"mobiledevice\" cost=\"80\"/>\r\n" +
				"    <cap name=\"mobileapp\" cost=\"80\"/>\r\n" +
				"    <cap name=\"mobilewebdocument\" cost=\"80\"/>\r\n" +
				"    <cap name=\"excelworksheet\" cost=\"80\"/>\r\n" +
				"    <cap name=\"sapwindow\" cost=\"80\"/>\r\n" +
				"    <cap name=\"webdocument\" cost=\"80\"/>\r\n" +
				"    <cap name=\"windowsapp\" cost=\"80\"/>\r\n" +
				"    <cap name=\"formtag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"selecttag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"frametag\" cost=\"80\"/>\r\n" +
				"    <cap name=\"iframetag\" cost=\"80\"/>\r\n" +
				"    <cap name=\"oltag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"ultag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"tabletag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"sectiontag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"navtag\" cost=\"60\"/>\r\n" +
				"    <cap name=\"maptag\" cost=\"50\"/>\r\n" +
				"    <cap name=\"articletag\" cost=\"50\"/>\r\n" +
				"    <cap name=\"menutag\" cost=\"50\"/>\r\n" +
				"    <cap name=\"webelement\" cost=\"20\"/>\r\n" +
				"</pathbuildoptions>", false)).Clone();

			// Every default below is attached to this one instance, which is what Create returns.
			var configuration = new Configuration(null);

			// setup all required config params if not already present
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Adapter.DefaultSearchTimeoutKey,
				new Duration(10000),
				positiveZeroDurationInterval.CheckInsideMinExclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Adapter.DefaultUseEnsureVisibleKey,
				true,
				false));
			// The literal is 1d and not 1 because the checker unboxes to double. A value boxed as
			// int would fail that cast even though 1 is inside the range.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Adapter.TimeoutFactorKey,
				1d,
				positiveZeroDoubleInterval.CheckInsideMinExclusive,
				true));
			// Like the search timeout, this uses the min-exclusive check, so a function execution
			// timeout of zero is rejected.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Adapter.FunctionExecutionTimeoutKey,
				new Duration(5000),
				positiveZeroDurationInterval.CheckInsideMinExclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Imaging.DefaultFindOptionsKey,
				FindOptions.defaultInit,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Imaging.UseHiddenImageCaptureKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Validation.DefaultOptionsKey,
				Validate.Options.defaultInit,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Input.AsynchronousDispatchingKey,
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Input.EnableImeHookKey,
				false,
				false));
			// The inclusive check admits 0 here, while the search timeout above rejects it.
			// Swapping the two check methods changes whether zero is a legal value.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Keyboard.PressSequencePreDelayKey,
				new Duration(150),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Pointer.CheckIsValidLocationKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.GeneratedCodeNamespaceKey,
				"MyTestProject",
				RecordTable.CheckGeneratedCodeNamespace,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.GeneratedCodeClassNameKey,
				"New_Recording",
				RecordTable.CheckGeneratedCodeClassName,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.GeneratedCodeLanguageKey,
				CodeGenLanguage.CSharp,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.UseDefaultLoggingKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.EnableCoordinatesKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.CoordinateModeKey,
				Core.Recorder.Recorder.CoordinateMode.Pixel,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.UseConfiguredTimingsOnRecordKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.UseKeystrokeOptimizationKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.MouseMoveTimeKey,
				new Duration(300),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.MouseActionTimeKey,
				new Duration(300),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.KeyActionTimeKey,
				new Duration(20),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.KeySequenceSplitTimeKey,
				new Duration(1000),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.ReplayGenerateReportKey,
				true,
				true));
			// SetDirtyIfEqualValue(true) is chained only onto window bounds, window states, dialog
			// sizes, the screenshot panel flag and the spy settings. It returns the parameter, so
			// its result is what AddConfigParam receives. Rectangle.Empty is 0,0,0,0, and
			// Size.Empty below is 0 by 0.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.FormBoundsKey,
				Rectangle.Empty,
				true).SetDirtyIfEqualValue(true));
			// default(FormWindowState) is FormWindowState.Normal, whose numeric value is 0. Every
			// window and dialog state key in this method starts from it.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.FormStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.ScreenshotPanelVisibleKey,
				true,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.EnableScreenshotsKey,
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.EnableHighlightKey,
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.ValidationFormBoundsKey,
				Rectangle.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Recorder.EnableValidationWarningsKey,
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Report.ShowInvisibleCharactersKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.GeneratedCodeNamespaceKey,
				"MyTestProject",
				ElementRepository.CheckGeneratedCodeNamespace,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.GeneratedCodeClassNameKey,
				"New_Repository",
				ElementRepository.CheckGeneratedCodeClassName,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.GeneratedCodeLanguageKey,
				CodeGenLanguage.CSharp,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.AppFolderTimeoutKey,
				new Duration(30000),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.FolderTimeoutKey,
				new Duration(30000),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.ItemTimeoutKey,
				new Duration(30000),
				positiveZeroDurationInterval.CheckInsideInclusive,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.UseAppFolderCacheKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.RepositoryVariableStoredActionKey,
				Configuration.RepositoryVariableDefaultAction.None,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.AutoGenerateFoldersKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Repository.RefScreenshotStoreModeKey,
				Ranorex.Core.Repository.RefScreenshotStoreMode.IncludeUnflushed,
				false));
			// Literal keys are not checked by the compiler. A typo creates a separate key instead
			// of failing the build, and nothing else in this method refers to these column keys.
			// The widths are boxed as plain int.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"repository.ui.name.width",
				250,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"repository.ui.path.width",
				300,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"repository.ui.comment.width",
				200,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"repository.ui.path.visible",
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"repository.ui.comment.visible",
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"repository.ui.screenshot.visible",
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colIdx.width",
				50,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colAction.width",
				120,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colCustom1.width",
				125,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colCustom2.width",
				90,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colCustom3.width",
				110,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colCustom4.width",
				110,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colCustom5.width",
				110,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colItemName.width",
				160,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				(CaseInsensitiveString)"recorder.ui.colComment.width",
				150,
				true));
			// This builds its own Interval<Int32> instead of sharing a static one. Because the
			// check is inclusive from 1, a length of 1 is the smallest value accepted and 0
			// throws. Values must arrive boxed as Int32, so a long would fail the cast.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.RxPath.MaxMatchTextLenKey,
				25,
				new Interval<Int32>(1, Int32.MaxValue).CheckInsideInclusive,
				false));
			// The checker is passed as an explicit null. Other unchecked parameters use the
			// overload that has no checker argument.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.RxPath.BuildModeKey,
				PathBuildMode.ExtendedStepCostReduce,
				null,
				false));
			// The weights key is guarded only against null, so any node tree is accepted. The path
			// build options key below uses PathBuildOptions.CheckXml instead.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.RxPath.WeightsKey,
				defaultWeightsXml,
				CheckNotNull,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.RxPath.EnableUidSearchKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.RxPath.PathBuildOptionsKey,
				defaultPathBuildOptionsXml,
				PathBuildOptions.CheckXml,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.TestCasePropertyDialog.DialogSizeKey,
				Size.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.TestCasePropertyDialog.DialogStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.ModuleGroupBindingDialog.DialogSizeKey,
				Size.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.ModuleGroupBindingDialog.DialogStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.EffectiveDataSetDialog.DialogSizeKey,
				Size.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.EffectiveDataSetDialog.DialogStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.VariableStoreEditorForm.DialogSizeKey,
				Size.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.VariableStoreEditorForm.DialogStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.ManageMobileDevicesForm.DialogSizeKey,
				Size.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.ManageMobileDevicesForm.DialogStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			// The default is the markup of an empty CDATA section, not an empty string.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.KeyValueStore.DataKey,
				"<![CDATA[]]>",
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Spy.AlwaysOnTopKey,
				true,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Spy.FormBoundsKey,
				Rectangle.Empty,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Spy.FormStateKey,
				default(FormWindowState),
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Spy.EnableHighlightKey,
				false,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Spy.SelectedTabIndexKey,
				0,
				true).SetDirtyIfEqualValue(true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Spy.CompleteAncestorSnapshotKey,
				true,
				false));
			// Array.Empty<string>() returns one shared zero-length array, so this key and the next
			// start from the same instance, and the default list holds no entries.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Tools.IgnoredTechnologyLimitationsKey, Array.Empty<string>(),
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Tools.IgnoredDialogsKey,
				Array.Empty<string>(),
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Tools.DisableAllExpensiveFlavorAttributesKey,
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Tools.UseUiaLauncherKey,
				true,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Tools.SyncRepoSelectionWithSpyKey,
				false,
				true));
			// The default list holds twelve names. The first character case differs between
			// entries such as "repo" and "Report", and this method does nothing to normalize them.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Tools.InvalidFileNamesKey,
				new string[] { "Ranorex", "Report", "System", "Validate", "Adapter", "Environment", "Mouse", "Keyboard", "Delay", "Host", "repo", "TestCase" },
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Plugins.Win32.EnableBitBridgeKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.PluginsConfig.Win32Config.WhitelistedProcessesKey,
				Array.Empty<string>(),
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.PluginsConfig.Win32Config.BlacklistedProcessesKey,
				Array.Empty<string>(),
				false));
			// A new empty rawtextconfig tag node is created on each Create call. Its only guard is
			// CheckNotNull, so any later node is accepted if it is not null.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Plugins.RawTextWhiteListKey,
				new XmlNode(XmlNodeType.Element, "rawtextconfig", null),
				CheckNotNull,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.SqlConnector.ProviderKey,
				"System.Data.OleDb",
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.SqlConnector.DialogDataSourceKey,
				"<other>",
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Telemetry.TelemetryEnabledKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Telemetry.TelemetryLoggingEnabledKey,
				false,
				true));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.DebuggerConfig.WithDebuggerKey,
				false,
				true));
			// From here on, the keys are static members reached through the Configuration type
			// rather than through this instance's sections. They still end up registered on this
			// instance.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.EndpointConfiguration.EndpointsKey,
				string.Empty,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestCaseConfiguration.RetryKey,
				0,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestCaseConfiguration.SmartFolderKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestCaseConfiguration.TestCaseKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestCaseConfiguration.ShowWarnKey,
				true,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestCaseConfiguration.AutoBindKey,
				Configuration.AutoBindStoredActionType.NotAssigned,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.ExcelDataLoadingRuntimeConfiguration.DataLoadOptionKey,
				Configuration.ExcelDataLoadingPreference.PreferExcel,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestExecutionConfiguration.CopyRuntimeToOutputKey,
				false,
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.VbCodeGenConfiguration.GenRootNamespaceKey,
				true,
				false));
			// Both flag names sit in one comma-separated string, not in an array or flags enum.
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				Configuration.TestExecutionConfiguration.DexOptimizationsKey,
				"ReuseDirectoryForExecution, DetectChangesOnUpload",
				false));
			configuration.AddConfigParam(new Configuration.ConfigurationParam(
				configuration.Selectors.DefaultSelectorTypeKey,
				SelectorType.XPath,
				true));
			// The returned configuration holds every parameter added above. The custom parameters
			// in RegisterCustomCoreParams are not part of it.
			return configuration;
		}

		/// <summary>
		/// Registers the Ranorex IDE runtime core settings configuration parameters.  
		/// <para>
		/// Additional Ranorex IDE runtime Configuration Keys:
		/// <list type="bullet">
		///	<item><description><see cref="Configuration.KeyboardConfig.SequenceFocusMaxRetriesKey"/></description></item>
		///	<item><description><see cref="Configuration.KeyboardConfig.SequenceFocusBackoffIntervalKey"/></description></item>
		///	<item><description><see cref="Core.Recorder.Recorder.FocusResolvingEnabledKey"/></description></item>
		///	<item><description><see cref="Core.Recorder.Recorder.FocusResolvingTopLevelFallbackEnabledKey" /></description></item>
		///	<item><description><see cref="Perf.TracersKey" /></description></item>
		///	<item><description><see cref="Perf.DirectoryKey" /></description></item>
		///	<item><description><see cref="Mouse.InterpolationModeKey" /></description></item>
		///	<item><description><see cref="Mouse.DisableOnActionKey" /></description></item>
		/// </list>
		/// </para>
		/// </summary>
		internal static void RegisterCustomCoreParams()
		{
			// Register is static on Configuration and Create never calls it, so these eight
			// parameters are registered separately from the ones added to a Configuration
			// instance. The arguments are the key, display name, category, description and
			// default. The type of the default (enum, string, bool or int) is the type listed for
			// each key in the class summary.
			Configuration.Register(new Configuration.CustomConfigurationParam(
				(CaseInsensitiveString)"perftracing.tracers",
				"Active tracer",
				"Performance Tracing",
				"Selects the active performance tracer(s).",
				PerfTracers.None));
			// The backslashes are doubled only for C#, so the stored text is
			// %MyDocuments%\Ranorex\TraceLogs. The placeholder is passed through unexpanded here.
			Configuration.Register(new Configuration.CustomConfigurationParam(
				(CaseInsensitiveString)"perftracing.directory",
				"Output directory",
				"Performance Tracing",
				"Selects the performance tracing log output directory.",
				"%MyDocuments%\\Ranorex\\TraceLogs"));
			Configuration.Register(new Configuration.CustomConfigurationParam(
				(CaseInsensitiveString)"mouse.interpolation.mode",
				"Mouse move interpolation mode",
				"Mouse",
				"Interpolation modes for the mouse cursor moving between start and end points (Mouse.Move(..)).",
				Mouse.MouseInterpolationMode.Optimized));
			Configuration.Register(new Configuration.CustomConfigurationParam(
				(CaseInsensitiveString)"mouse.disableonaction",
				"Disable user input during automation actions",
				"Mouse",
				"Disables manual mouse movement and clicks while a mouse input action is performed.",
				true));
			// The default is the plain int 5. No range check is passed with these custom
			// parameters.
			Configuration.Register(new Configuration.CustomConfigurationParam(
				Configuration.KeyboardConfig.SequenceFocusMaxRetriesKey,
				"Keyboard sequence max focus retries",
				"Keyboard",
				"Number of retries made when trying to focus the target element of a key sequence.",
				5));
			// The default is a plain int 20, which the description gives in ms, and not a Duration
			// like the timing keys in Create. A value read back from this key is therefore an int.
			Configuration.Register(new Configuration.CustomConfigurationParam(
				Configuration.KeyboardConfig.SequenceFocusBackoffIntervalKey,
				"Keyboard sequence backoff interval",
				"Keyboard",
				"Cumulative time interval (ms) between focus attempts.",
				20));
			// Like the other literal keys, this one is cast to CaseInsensitiveString, and a typo
			// here would create a different key rather than a compile error.
			Configuration.Register(new Configuration.CustomConfigurationParam(
				(CaseInsensitiveString)"recorder.focusresolving.Enabled",
				"Enable focus resolving for keyboard input",
				"Recorder",
				"Try to resolve the focused element for recorded keyboard input actions.",
				true));
			Configuration.Register(new Configuration.CustomConfigurationParam(
				(CaseInsensitiveString)"recorder.focusresolving.TopLevelFallbackEnabled",
				"Enable focus resolving with fallback top-level item for keyboard input",
				"Recorder",
				"Try to resolve the focused element for recorded keyboard input actions and use top-level fallback items.",
				true));
		}

		/// <summary>
		/// This has the same shape as the Interval checks: it takes the raw value and returns the
		/// accepted value, or it throws. It throws ArgumentException, while Interval throws
		/// ArgumentOutOfRangeException. The latter derives from ArgumentException, so a handler for
		/// ArgumentException catches both.
		/// </summary>
		private static object CheckNotNull(object value)
		{
			// Only null is rejected. An XmlNode of any shape passes, including an empty tag like
			// the rawtextconfig default, so no structure is checked for the keys that use this.
			if (value == null)
			{
				throw new ArgumentException("must not be null.");
			}
			return value;
		}

		/// <summary>
		/// T only needs CompareTo, so double, Int32 and Duration all qualify. Instances cannot
		/// change after construction, which lets the two static intervals be shared by every
		/// parameter that uses them.
		/// </summary>
		private class Interval<T> where T : IComparable<T>
		{
			/// <summary>
			/// Nothing checks that min is not greater than max. With min above max, every value
			/// would fail one of the two comparisons.
			/// </summary>
			public Interval(T min, T max)
			{
				this.min = min;
				this.max = max;
			}

			/// <summary>
			/// Both bounds are accepted here. With positiveZeroDurationInterval, Duration.Zero
			/// passes, so the key press pre-delay, the recorder timings and the repository timeouts
			/// may be zero, unlike the search timeout, which uses the min-exclusive check.
			/// </summary>
			public object CheckInsideInclusive(object tObject)
			{
				// Unboxing needs the exact boxed type. An int 1 handed to the double interval, or
				// an int handed to the Duration interval, throws InvalidCastException before any
				// range is compared. For the double and Int32 intervals, a null value throws
				// NullReferenceException on this cast rather than an argument exception.
				T t = (T)tObject;
				// The comparison is strictly less than 0, so a value equal to min passes.
				if (t.CompareTo(this.min) < 0)
				{
					// The bound is concatenated through its ToString. For the Int32 interval used
					// for the match text length, the message reads "must not be less than 1.".
					throw new ArgumentOutOfRangeException("tObject", "must not be less than " + this.min + ".");
				}
				// This check is identical in both methods: the upper bound is always inclusive, so
				// max itself, for example Double.MaxValue, is accepted.
				if (t.CompareTo(this.max) > 0)
				{
					throw new ArgumentOutOfRangeException("tObject", "must not be greater than " + this.max + ".");
				}
				// The returned object is a new box of the same value. Callers get the checked
				// value back, not the argument reference.
				return t;
			}

			public object CheckInsideMinExclusive(object tObject)
			{
				T t = (T)tObject;
				// With the lower bound exclusive, the minimum itself is rejected. For
				// positiveZeroDoubleInterval, 0.0 throws and 0.001 passes. Double.CompareTo ranks
				// NaN below every number, so NaN also throws here, while PositiveInfinity fails
				// the max check below. The search timeout, the timeout factor and the function
				// execution timeout use this check, so none of them accepts zero.
				if (t.CompareTo(this.min) <= 0)
				{
					// For the shared double interval, the message reads "must not be less than or
					// equal to 0.". For Duration, the text comes from Duration's own ToString.
					throw new ArgumentOutOfRangeException("tObject", "must not be less than or equal to " + this.min + ".");
				}
				if (t.CompareTo(this.max) > 0)
				{
					throw new ArgumentOutOfRangeException("tObject", "must not be greater than " + this.max + ".");
				}
				return t;
			}

			/// <summary>
			/// The bounds are read only by the two check methods and are never exposed.
			/// </summary>
			private readonly T max;
			private readonly T min;
		}
	}
}
