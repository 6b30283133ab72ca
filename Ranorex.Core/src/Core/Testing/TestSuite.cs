namespace Ranorex.Core.Testing
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Linq;
  using System.Windows.Forms;
  using NLog;
  using Ranorex.Common.Types;
  using Ranorex.Core.Data;
  using Ranorex.Core.Monitoring;
  using Ranorex.Core.Reporting;
  using Ranorex.Core.Testing.Interfaces;
  using Ranorex.Libs.Domain;
  using Ranorex.Libs.Extensions.Internal;
  using Ranorex.Libs;
  using Ranorex.Libs.Xml;
  using SystemConsole = System.Console;

  /// <summary>
  /// A class which represents a Ranorex testsuite.
  /// </summary>
  [TypeDescriptionProvider("Ranorex.Controls.TestSuiteDescriptionProvider, Ranorex.Controls")]
  public sealed partial class TestSuite : TestSuiteEntryContainer, ITestSuiteEntryRootInternal, ITestSuiteEntryRoot, ITestSuite, ISerializableToXmlDoc, ISerializableToXmlNode
  {
    private static class TestSuitePostChildDeserializationHelpers
    {
      public static void RunPostChildOperations(
          TestSuite testSuite, XmlNode node, bool captureChangeState)
      {
        // Important: This needs to happen after the TestSuiteEntries are completely
        // deserialized as the global data source section may reference them.
        testSuite.rcm.DeserializeFromXml(node, testSuite);

        testSuite.RxVersion = node.Get<string>(XmlAttributeNames.RxVersion);

        testSuite.SelectedRunConfig.RefreshCheckStates();

        if (captureChangeState)
        {
          // Capture the current state of the test suite so we can avoid reporting
          // it as "dirty" if nothing has changed on it.
          testSuite.Impl.CaptureChangeState();
        }

        if (testSuite.WarnUnboundVariables == null)
        {
          // If not set in XML default to true
          testSuite.WarnUnboundVariables = true;
        }
      }
    }
    
    /// <summary>
    /// Helper class to encapsulate test suite deserialization
    /// </summary>
    internal static class DeserializationHelper
    {
      /// <summary>
      /// Creates a new test suite.
      /// </summary>
      /// <param name="fileName">The file name of the test suite.</param>
      /// <returns>The created TestSuite object. `null` if the file does not exist.</returns>
      public static TestSuite CreateFromFile(string fileName) => CreateFromFile(fileName, null);
      
      /// <summary>
      /// Creates a new test suite.
      /// </summary>
      /// <returns>The created TestSuite object.</returns>
      public static TestSuite CreateFromFile(string fileName, Stream stream) => CreateFromFile(fileName, stream, /*updateWorkingDir*/ File.Exists(fileName));

      /// <summary>
      /// Creates a new test suite.
      /// </summary>
      /// <returns>The created TestSuite object. `null` if the file does not exist.</returns>
      public static TestSuite CreateFromFile(string fileName, Stream stream, bool updateWorkingDir)
      {
        if (!File.Exists(fileName) && stream == null)
        {
          return null;
        }

        if (updateWorkingDir)
        {
          TestSuite.WorkingDirectory = Path.GetDirectoryName(fileName);
        }
        
        Stream stream2 = stream ?? new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        using (stream == null ? stream2 : null)
        {
          TestSuite testSuite = CreateFromXmlNode(new XmlDoc(stream2), true);
          
          testSuite.FileName = fileName;
          
          return testSuite;
        }
      }
      
      /// <summary>
      /// Creates a new test suite from an XML string.
      /// </summary>
      /// <param name="xml">The XML string of the test suite.</param>
      /// <param name="captureChangeState">`true` if the tests uite should be marked unchanged.</param>
      /// <returns>The created TestSuite object.</returns>
      public static TestSuite CreateFromXmlString(string xml, bool captureChangeState)
      {
        return CreateFromXmlNode(XmlDoc.CreateFromString(xml), captureChangeState);
      }

      /// <summary>
      /// Read all parameters from the xml node and add it to the given entry.
      /// </summary>
      /// <param name="node">The xml node containing all necessary information.</param>
      /// <param name="entry">The entry where the parameters will be added.</param>
      public static void GetParametersFromXml(XmlNode node, TestCaseNode entry)
      {
        XmlNode parameters = null;

        if (node.HasChild(@"parameters"))
        {
          parameters = node.Child(@"parameters");
        }

        if (parameters?.Children != null)
        {
          foreach (XmlNode param in parameters.Children)
          {
            var key = param.Attributes[XmlAttributeNames.Name];
            var value = param.Attributes[@"value"];
            var mask = param.Attributes[@"mask"];
            entry.DataContext.Parameters.Add(key, value);
            entry.DataContext.ParameterMasks.Add(key, mask ?? @"False");
          }
        }
      }

      /// <summary>
      /// Read the report level from the given XML node
      /// </summary>
      /// <param name="node">The xml node containing all necessary information.</param>
      public static ReportLevel GetReportLevelFromXml(XmlNode node)
      {
        if (!ReportLevel.TryParse(node.Get(XmlAttributeNames.TestCaseNode.ReportLevel, ValueConverter.ToString(Ranorex.ReportLevel.Info)), out var reportLevel))
        {
          reportLevel = Ranorex.ReportLevel.Info;
        }

        return reportLevel;
      }
    }

    private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
    
    /// <summary> Extension for test suites. (".rxtst") </summary>
    public static readonly string TestSuiteExtension = "." + FileExtensions.TestSuiteExtension;

    [Browsable(false)]
    private string fileName = null;

    private string RxVersion { get; set; }

    private TestSuiteActivity activity = null;
    internal readonly RunConfigurationManager rcm = new RunConfigurationManager();
    private readonly List<string> referencedAssemblies = new List<string>();

    /// <summary>
    /// Gets the currently running test suite.
    /// </summary>
    [Browsable(false)]
    public static ITestSuite Current { get; internal set; }

    /// <summary> Gets the current test module. </summary>
    public static ITestContainer CurrentTestContainer =>
      TestReport.CurrentTestContainerActivity?.TestContainer;

    /// <summary>
    /// Gets or sets the working directory.
    /// </summary>
    [Browsable(false)]
    public static string WorkingDirectory { get; set; }

    ITestContainer ITestSuite.CurrentTestContainer => CurrentTestContainer;

    /// <summary>
    /// Returns the data connector manager for the test suite.
    /// </summary>
    [Browsable(false)]
    public DataConnectorManager DataConnectorManager { get; } = new DataConnectorManager();
    
    /// <summary>
    /// Returns the data binding manager for the test suite.
    /// </summary>
    [Browsable(false)]
    public DataBindingManager DataBindingManager { get; } = new DataBindingManager();
    
    /// <summary>
    /// Returns the report settings for the test suite.
    /// </summary>
    [Browsable(false)]
    public ReportSettings ReportSettings { get; } = new ReportSettings();

    /// <summary> Gets or sets a flag indicating whether to show the progress dialog. </summary>
    [DisplayName("Show progress dialog")]
    public bool ShowProgressDialog { get; set; }
    
    /// <summary> Gets or sets a flag indicating whether to show the full test module path. </summary>
    [DisplayName("Show test module full path")]
    public bool ShowTestModuleFullPath { get; set; }

    /// <summary> Gets or sets the report level of this entry. </summary>
    [DisplayName("Report level")]
    [TypeConverter(typeof(TestSuiteReportLevelConverter))]
    public ReportLevel ReportLevel
    {
      get => TestCaseNodeEntry.ReportLevel;
      set => TestCaseNodeEntry.ReportLevel = value;
    }

    /// <summary> 
    /// Gets or sets if the unbound variables entries should be logged as failed in the report.
    /// </summary>
    [DisplayName("Warn for unbound variables")]
    [TypeConverter(typeof(WarnUnboundVariablesConverter))]
    public bool? WarnUnboundVariables
    {
      get => TestCaseNodeEntry.WarnForUnboundVariables;
      set => TestCaseNodeEntry.WarnForUnboundVariables = value;
    }
    
    /// <summary> Gets or sets the user run label for all tests of the referenced TestSuite.</summary>
    [DisplayName("User run label")]
    public string UserRunLabel { get; set; }

    #region ITestSuite Members

    /// <summary> Gets or sets a flag indicating whether this container is checked. </summary>
    /// <remarks> When unchecked all sub entries are ignored during execution. </remarks>
    [Browsable(false)]
    public bool Checked
    {
      get => TestCaseNodeEntry.Checked;
      set => TestCaseNodeEntry.Checked = value;
    }

    /// <summary> Gets the list of run configurations. </summary>
    [Browsable(false)]
    public IList<TestSuiteRunConfig> RunConfigurations => rcm.RunConfigurations.ToList();

    /// <summary> Gets the active run configuration. </summary>
    [Browsable(false)]
    public TestSuiteRunConfig SelectedRunConfig => rcm.SelectedRunConfig;

    /// <summary> Gets the list of data connector caches used in this test suite. </summary>
    [Browsable(false)]
    public IList<DataCache> DataConnectorCaches => DataConnectorManager.DataConnectorCaches;

    /// <summary> Gets the default parameters of this container. </summary>
    [Browsable(false)]
    public IDictionary<string, string> Parameters => TestCaseNodeEntry.DataContext.Parameters;

    [Browsable(false)]
    public IDictionary<string, string> ParameterMasks => TestCaseNodeEntry.DataContext.ParameterMasks;


    /// <summary> Gets or sets the run label of the current test suite run. </summary>
    [Browsable(false)]
    public string RunLabel { get; set; }

    /// <summary> Gets the list of referenced assemblies. </summary>
    [Browsable(false)]
    public IList<string> ReferencedAssemblies
    {
      get => this.referencedAssemblies.ToArray();
      set
      {
        this.referencedAssemblies.Clear();
        foreach (string assemblyRef in value)
        {
          // Prevent duplicates and the (System) assemblies that are pretty much useless.
          if (!this.referencedAssemblies.Contains(assemblyRef) &&
              !TestModuleActivator.IsSystemOrRanorexAssembly(assemblyRef))
          {
            this.referencedAssemblies.Add(assemblyRef);
          }
        }
      }
    }

    #endregion

    #region ITestSuiteEntryRootInternal Members

    /// <summary> Gets the id registry. </summary>
    [Browsable(false)]
    FlatEntryListByIdManager ITestSuiteEntryRootInternal.EntryManager { get; } = new FlatEntryListByIdManager();

    /// <summary> The id registry, for the IDE add-in. </summary>
    [Browsable(false)]
    internal FlatEntryListByIdManager EntryManager => Impl.EntryManager;

    #endregion

    /// <summary>
    /// Gets or sets the internal change state. This can be used to determine whether
    /// a test suite is considered changed for the purpose of displaying a "dirty state".
    /// Saving the test suite resets this.
    /// </summary>
    [Browsable(false)]
    int ITestSuiteEntryRootInternal.CapturedChangeStateHash { get; set; }

    /// <summary>
    /// Gets or sets whether some test modules are dirty, i.e. have unsaved changes
    /// </summary>
    [Browsable(false)]
    public bool HasDirtyModules { get; set; }

    #region Read-only mode

    /// <summary>
    /// Indicates if the test suite is in readonly mode,
    /// in which no changes will be made to the report
    /// </summary>
    [Browsable(false)]
    public bool IsReadOnly { get; set; }

    #endregion Read-only mode

    /// <summary> Gets a value indicating whether the test suite is dirty. </summary>
    [Browsable(false)]
    public bool IsDirty => ((ITestSuiteEntryRootInternal)this).ComputeChangeStateHash() !=
        ((ITestSuiteEntryRootInternal)this).CapturedChangeStateHash;

    /// <summary>Returns the file path of the test suite file.</summary>
    [Browsable(false)]
    public string FileName
    {
      get => this.fileName;
      set
      {
        this.fileName = value;
        
        string newName = value != null ? Path.GetFileNameWithoutExtension(value) : this.DefaultOwnerName;
        
        this.NameInternal = newName;
        if (this.TestSuiteEntry != null)
        {
          this.TestSuiteEntry.NameInternal = newName;
        }
      }
    }

    /// <summary> Returns the (only) child of the test suite. May be null. </summary>
    [Browsable(false)]
    public TestSuiteEntryContainer TestSuiteEntry
    {
      get
      {
        if (this.Children.Count == 0)
        {
          return null;
        }

        return (TestSuiteEntryContainer)this.Children[0];
      }
    }

    /// <summary>
    /// Gets the name of the test suite.
    /// </summary>
    [Browsable(false)]
    public string DefaultOwnerName => "TestSuite";

    /// <summary>
    /// Gets the test suite entry as a test case node.
    /// </summary>
    [Browsable(false)]
    internal TestCaseNode TestCaseNodeEntry => (TestCaseNode)this.TestSuiteEntry;

    /// <summary>
    /// Gets the associated test suite activity
    /// </summary>
    [Browsable(false)]
    internal TestSuiteActivity Activity
    {
      get
      {
        EnsureTestSuiteActivityIsBound();
        return this.activity;
      }
    }

    internal void EnsureTestSuiteActivityIsBound()
    {
      if (this.activity == null)
      {
        this.activity = TestReport.CurrentTestSuiteActivity as TestSuiteActivity;
      }
    }

    private ITestSuiteEntryRootInternal Impl => this;

    /// <summary>
    /// Creates a new test suite with the given name; it holds one (root) test case that carries the
    /// global parameters, and a default run configuration.
    /// </summary>
    /// <param name="name">The name of the test suite.</param>
    public TestSuite(string name)
    {
      DataBindingManager.EntryManager = Impl.EntryManager;
      NameInternal = name;
      var root = new TestCaseNode();
      root.NameInternal = name;
      AddChildInternalWithoutStrategyValidation(root);
      root.SetDataContext(null, this);
      rcm.EnsureRunConfigsNotEmpty(this);
      WarnUnboundVariables = true;
      ShowProgressDialog = true;
      ReportSettings.ApplyDefaultSettings();
      RxVersion = RanorexEnvironment.FormatVersionName(string.Empty, 4);
    }

    // Called by the deserialization: the data connectors and assembly references are read from the
    // document before the entries (test cases look up their data connector by name).
    internal TestSuite(CaseInsensitiveString id, XmlNode node) : base(id, node)
    {
      DataBindingManager.EntryManager = Impl.EntryManager;
      ((IXmlDeserializable)ReportSettings).DeserializeFromXml(node);
      ShowProgressDialog = node.Get("progressdialog", true);
      UserRunLabel = node.Get<string>("UserRunLabel", null);
      ShowTestModuleFullPath = node.Get("showtestmodulefullpath", false);

      var doc = node.Root;
      XmlNode dataSources;
      if (doc != null && doc.Child(DataConnectorManager.DataSourcesXmlNodeName, out dataSources))
      {
        ((IXmlDeserializable)DataConnectorManager).DeserializeFromXml(dataSources);
      }
      if (doc != null && doc.Name == XmlNodeNames.TestSuite.TestSuiteDoc && doc.HasChild(XmlNodeNames.TestSuite.References))
      {
        DeSerializeAssemblyReferences(node);
      }
    }

    
    /// <summary>
    /// Creates a test suite from a file.
    /// </summary>
    /// <param name="fileName">The file name of the test suite.</param>
    public static TestSuite CreateFromFile(string fileName) => DeserializationHelper.CreateFromFile(fileName);
    
    /// <summary>
    /// Creates a test suite from an xml node.
    /// </summary>
    /// <param name="node">The xml node.</param>
    /// <param name="captureChangeState">Determines whether the test suite shall capture its change state.</param>
    public static TestSuite CreateFromXmlNode(XmlNode node, bool captureChangeState)
    {
      try
      {
        TestSuite testSuite = (TestSuite)new TestSuiteEntryDeSerializer()
          .Create(node, null);

        TestSuitePostChildDeserializationHelpers
          .RunPostChildOperations(testSuite, node, captureChangeState);

        return testSuite;
      }
      catch (Exception e)
      {
        throw new RanorexException(
             "TestSuite XML format is invalid.", e);
      }
    }

    /// <summary>
    /// Gets test suites directory of test suite directory.
    /// <returns>Test suites directory</returns>
    /// </summary>
    public static string GetTestSuitesDirectory()
    {
      return Paths.GetTestSuitesDirectory();
    }

    /// <summary>
    /// This method gets the test container using the capped name.
    /// </summary>
    /// <param name="name">The name of the test container to find.</param>
    /// <returns>The found test container or <see langword="null" />.</returns>
    public ITestContainer GetTestContainer(string name)
    {
      return GetAllTestSuiteEntries()
        .OfType<ITestContainer>()
        .FirstOrDefault(tc => tc.Name == name);
    }

    /// <summary>
    /// This methods gets all test suite entries
    /// </summary>
    [Browsable(false)]
    public IList<TestSuiteEntry> GetAllTestSuiteEntries()
    {
      return FlatEntryListByIdManager.GetAllTestSuiteEntries(((ITestSuiteEntryRootInternal)this).EntryManager);
    }

    /// <summary> Converts itself to an XML document. </summary>
    /// <returns> The XML document. </returns>
    public XmlDoc ToXmlDoc()
    {
      return GetXmlDoc(false);
    }

    /// <summary> Serializes to XML. </summary>
    /// <param name="node"> The node. </param>
    public void SerializeToXml(XmlNode node)
    {
      ((ISerializableToXmlNode) this.ReportSettings).SerializeToXml(node);
      
      if(!this.ShowProgressDialog) 
      {
        node.Set("progressdialog", this.ShowProgressDialog);
      }

      if (!string.IsNullOrEmpty(this.UserRunLabel))
      {
        node.Set("UserRunLabel", this.UserRunLabel);
      }

      node.Set("showtestmodulefullpath", this.ShowTestModuleFullPath);
    }

    /// <summary>
    /// Saves the test suite to a file using the stream and specified path, and returns the actually used filename.
    /// </summary>
    /// <param name="stream">A steam in which to stream the data of the test suite.</param>
    /// <param name="forceSaveAs">Whether to force the user to use the save as dialog.</param>
    public string SaveToFile(Stream stream, bool forceSaveAs)
    {
      var fileName = this.FileName ?? this.Name + TestSuiteExtension;
        
      if (stream == null && !forceSaveAs)
      {
        forceSaveAs = !File.Exists(fileName);
      }

      if (stream == null && (this.FileName == null || forceSaveAs))
      {
        var saveFileDialog = new SaveFileDialog
        {
          DefaultExt = FileExtensions.TestSuiteExtension,
          RestoreDirectory = true,
          InitialDirectory = Paths.GetTestSuitesDirectory()
        };
        FileSystem.TryCreateDirectory(saveFileDialog.InitialDirectory);

        saveFileDialog.OverwritePrompt = true;
        saveFileDialog.Filter = $"Ranorex TestSuite (*.{FileExtensions.TestSuiteExtension})|*.{FileExtensions.TestSuiteExtension}";
        saveFileDialog.FileName = fileName;

        if (saveFileDialog.ShowDialog() != DialogResult.OK)
        {
          return null;
        }

        fileName = saveFileDialog.FileName;
      }
      
      this.NameInternal = Path.GetFileNameWithoutExtension(fileName);
      this.FileName = fileName;
      
      // Make sure we capture the current state of the test suite so it wouldn't be considered dirty
      // after saving.
      Impl.CaptureChangeState();

      XmlDoc doc = ToXmlDoc();
        
      if (stream == null)
      {
        using (stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
        {
          doc.Write(stream, XmlFormattingMode.Multiline);
        }
      }
      else
      {
        doc.Write(stream, XmlFormattingMode.Multiline);
      }
      
      this.HasDirtyModules = false;
      
      return fileName;
    }

    /// <summary> Determines whether the given name is already used in this group. </summary>
    /// <param name="name"> The name. </param>
    /// <param name="existing"> The existing. </param>
    /// <returns> <c>true</c> if [is name used] [the specified name]; otherwise, <c>false</c>. </returns>
    public bool IsNameUsed<T>(string name, Opt<T> existing) where T : TestSuiteEntry
    {
      return NamingRule.IsNameUsed(name, existing, Enumerable.Empty<TestSuiteEntry>());
    }

    public string GetNewUniqueName<T>(string name, Opt<T> existing) where T : TestSuiteEntry
    {
      return NamingRule.MakeUniqueName(name, existing, Enumerable.Empty<TestSuiteEntry>());
    }

    #region ITestSuiteEntryRootInternal Members

    /// <summary>
    /// Marks the test suite unchanged.
    /// </summary>
    internal void CaptureChangeState() => Impl.CaptureChangeState();

    void ITestSuiteEntryRootInternal.CaptureChangeState()
    {
      ((ITestSuiteEntryRootInternal)this).CapturedChangeStateHash =
        ((ITestSuiteEntryRootInternal)this).ComputeChangeStateHash();
    }

    int ITestSuiteEntryRootInternal.ComputeChangeStateHash()
    {
      return ToXmlDoc().GetHashCode();
    }

    string ITestSuiteEntryRootInternal.ToMinimalXmlString()
    {
      return ToXmlDoc().ToXmlString(XmlFormattingMode.None);
    }

    #endregion ITestSuiteEntryRootInternal Members

    internal TestSuite CreateCopy()
    {
      var doc = this.GetXmlDoc(true);
      var deserializer = new TestSuiteEntryDeSerializer(true);
      var copy = (TestSuite) deserializer.Create(doc, /*parent*/ null);

      // Required changes
      TestSuitePostChildDeserializationHelpers.RunPostChildOperations(copy, doc, false);
      
      // Copy data connectors
      copy.DataConnectorManager.ClearDataConnectorsInternal();
      foreach (var dataCache in this.DataConnectorManager.DataConnectorCaches)
      {
        copy.DataConnectorManager.AddDataConnectorCacheInternal(dataCache.CreateCopy());
      }

      // Copy data sources of test modules
      foreach (var item in GetAllTestSuiteEntries())
      {
        if (item is TestCaseNode testModuleItem)
        {
          var originalDataContext = testModuleItem.DataContext;
          var copyDataContext = ((TestCaseNode) ((ITestSuiteEntryRootInternal) copy)
            .EntryManager.Find(testModuleItem.Id)).DataContext;

          if (originalDataContext != null && copyDataContext != null && originalDataContext.Source != null)
          {
            // Copy assignment via object copy.
            copyDataContext.Source = originalDataContext.Source.CreateCopy();
          }
        }
      }

      // Report settings
      copy.ReportSettings.ReportTime = this.ReportSettings.ReportTime;
      copy.ReportSettings.EnableTracingScreenshots = this.ReportSettings.EnableTracingScreenshots;
      copy.ReportSettings.TracingScreenshotMode = this.ReportSettings.TracingScreenshotMode;
      copy.ReportSettings.TracingScreenshotQuality = this.ReportSettings.TracingScreenshotQuality;

      return copy;
    }

    /// <summary>
    /// Adds the given data connectors to this container if not already present.
    /// </summary>
    internal void AddDataConnectors(IEnumerable<DataCache> dataConnectorCaches)
    {
      foreach (var dataConnectorCache in dataConnectorCaches)
      {
        if (!this.DataConnectorManager.IsDataConnectorUsed(dataConnectorCache))
        {
          this.DataConnectorManager.AddDataConnectorCacheInternal(dataConnectorCache);
        }
      }
    }

    /// <summary> Adds the given parameters to the parameter context if not already present. </summary>
    internal void AddParameters(IDictionary<string, string> parameters)
    {
      parameters.Where(p => !this.Parameters.ContainsKey(p.Key)).ForAll(c => this.Parameters.Add(c));
    }

    /// <summary> Returns the data connectors that are actually used in this test suite. </summary>
    internal IEnumerable<DataConnector> GetUsedDataConnectorsInTestSuite()
    {
      return Children.SelectMany(c => c.GetUsedDataConnectors()).ToList();
    }

    /// <summary>
    /// Returns the factory identifier for this entry.
    /// </summary>
    [Browsable(false)]
    protected internal override string DoGetFactoryIdentifier()
    {
      return "testsuite";
    }

    /// <summary>
    /// Checks if the given name is valid
    /// </summary>
    protected override void ThrowIfNameNotOk(string value)
    {
      ThrowIfNameNotOk<TestSuite>(value);
    }

    /// <summary>
    /// Creates a XmlDoc representing the current TestSuite
    /// </summary>
    private XmlDoc GetXmlDoc(bool cloneMode)
    {
      XmlDoc doc = new XmlDoc(XmlNodeNames.TestSuite.TestSuiteDoc);
      if (RxVersion != null)
      {
        doc.AddAttribute(XmlAttributeNames.RxVersion, RxVersion);
      }
      XmlNode node = cloneMode ? TestSuiteEntrySerializer.SerializeCurrentAndDescendantsForCopy(this) : TestSuiteEntrySerializer.SerializeCurrentAndDescendants(this);
      doc.AddChild(node);
      ((ISerializableToXmlNode)DataConnectorManager).SerializeToXml(doc);
      SerializeRunConfigurations(doc);
      SerializeAssemblyReferences(doc);
      return doc;
    }

    private void SerializeAssemblyReferences(XmlDoc node)
    {
      XmlNode referencesNode = node.AddElement(XmlNodeNames.TestSuite.References);
      foreach (string assemblyRef in this.referencedAssemblies)
      {
        referencesNode.AddElementChildWithText(XmlNodeNames.TestSuite.Reference, assemblyRef);
      }
    }

    private void DeSerializeAssemblyReferences(XmlNode node)
    {
      XmlNode testSuiteNode = node.Root;
      if (testSuiteNode == null
          || testSuiteNode.Name != XmlNodeNames.TestSuite.TestSuiteDoc
          || !testSuiteNode.HasChild(XmlNodeNames.TestSuite.References))
      {
        throw new RanorexException("Wrong TestSuite xml structure");
      }
      foreach (XmlNode referenceNode in testSuiteNode.Child(XmlNodeNames.TestSuite.References).GetChildren(
                 XmlNodeNames.TestSuite.Reference))
      {
        referencedAssemblies.Add(referenceNode.InnerText);
      }
    }

    private void SerializeRunConfigurations(XmlDoc node)
    {
      XmlNode testcfglistnode = node.AddElement(XmlNodeNames.TestSuite.TestConfigurations);
      rcm.SerializeToXml(testcfglistnode);
    }

    #region Run

    /// <summary> Triggers a test suite execution. </summary>
    public static event EventHandler TestSuiteStarting;
    /// <summary> Occurs when the testsuite has completed. </summary>
    public static event EventHandler TestSuiteCompleted;

    /// <summary> The type of the test container to use for activity generation. </summary>
    [Browsable(false)] public Type ContainerType { get; set; }

    /// <summary> Runs the test suite and indicates whether the execution was successful. </summary>
    public int Run() => Run(null, string.Empty, /*parameters*/ new Dictionary<string,string>());
    
    /// <summary> Runs a run configuration based on the given parameters.</summary>
    /// <param name="runConfigName">Name of the run config</param>
    /// <param name="parameters">Additional parameters with key (name) and value as pair.</param>
    public int Run(string runConfigName, string runLabel, Dictionary<string, string>parameters)
    {
      ProcessAbortListener.Aborted += ProcessAbortListener_Aborted;
      
      ITestSuiteMonitorSink sink;
      if (TestSuiteMonitorFactory.TryGetMonitorSink(out sink))
      {
        sink.TestSuiteStarted(this);
      }

      TestSuiteRunConfig runConfig = null;
      if (runConfigName != null)
      {
        runConfig = rcm.GetRunConfigByName(runConfigName);
      }
      else
      {
        runConfig = rcm.SelectedRunConfig;
      }
      
      if (runConfig == null)
      {
        throw new RanorexException("The run config with name '" + runConfigName +
                                   "' does not exist in this test suite.");
      }

      // Set selected run config on rcm
      rcm.SelectedRunConfig = runConfig;
      rcm.SelectedRunConfig.RefreshCheckStates();

      var root = TestCaseNodeEntry;
      var context = root.DataContext;

      foreach (var key in parameters.Keys)
      {
        context.Parameters[key] = parameters[key];
      }

      var overallResult = TestResult.Skipped;

      Current = this;

      if (!root.Checked)
      {
        ActivityStack.Current.Status = ActivityStatus.Ignored;
        return -1;
      }

      RxTelemetry.InitTestSuiteTelemetry(ActivityStack.Instance);

      var suite = (TestSuite)Current;
      
      var suiteActivity = new TestSuiteActivity(this.Name, runConfig.Name, new Dictionary<string,string>(context.Parameters), new Dictionary<string, string>(context.ParameterMasks), this.TestSuiteEntry.Comment, runLabel, suite.ReportSettings.ReportDescription, suite.ReportSettings.FilterSuccess, suite.ReportSettings.FilterFailed, suite.ReportSettings.FilterBlocked);
      suiteActivity.TestSuiteEntry = this.TestCaseNodeEntry;
      using (ActivityContext.Begin(suiteActivity))
      {
        bool stopped = false;

        EnsureTestSuiteActivityIsBound();

        OnTestSuiteStarting();

        foreach (var child in this.TestSuiteEntry.Children)
        {
          var testModule = child as IRunnable;
          if (testModule != null)
          {
            var result = testModule.Run(context,stopped);
            overallResult = InferResult(overallResult, result, child);

            if (result == TestResult.FailedStopped ||
                child is SetupNode && result == TestResult.Failed)
            {
              stopped = true;
            }
          }
        }
        
        ActivityStack.Current.Status = InferStatus(overallResult);
        OnTestSuiteCompleted();
        return ActivityStack.Current.Status == ActivityStatus.Success ? 0 : -1;
      }
    }

    internal static ActivityStatus InferStatus(TestResult overallResult)
    {
      if (overallResult == TestResult.Passed)
      {
        return ActivityStatus.Success;
      }
      
      if (overallResult.IsFailed())
      {
        return ActivityStatus.Failed;
      }
      
      return ActivityStatus.Ignored;
    }

    /// <summary> Infers the resulting overall result. </summary>
    /// <returns>TestResult.FailedStopped if any child or the current TestSuite has a failed stopped result,
    /// TestResult.Passed if the overallResult is skipped a result other than NotRun or Skipped is given.
    /// TestResult.Failed if any of the childResults or the currentTestResult failed(FailedStopped | Failed).</returns>
    /// <param name="overallResult">The current value of the overall result.</param>
    /// <param name="childResult">The result of the last child of the test suite.</param>
    /// <param name="entry">The child for which the results should be combined.</param>
    internal static TestResult InferResult(TestResult overallResult, TestResult childResult, TestSuiteEntry entry = null)
    {
      TestResult result = overallResult;
      
      // Should the overall result be increased to a failed state
      if (childResult == TestResult.Failed || childResult == TestResult.FailedContinue)
      {
        result = TestResult.Failed;
      }

      // Should the overall result be decreased to a success state
      if (childResult == TestResult.Passed && (overallResult == TestResult.Skipped))
      {
        result = TestResult.Passed;
      }

      if (entry is TestCaseNode testcasenode && childResult == TestResult.Failed && testcasenode.ErrorBehavior == ErrorBehavior.Stop)
      {
        result = TestResult.FailedStopped;
      }

      if (childResult == TestResult.FailedStopped)
      {
        result = TestResult.FailedStopped;
      }
      
      // when error behavior of a child was stop, we keep this child`s result for the overall result.
      if (overallResult == TestResult.FailedStopped)
      {
        result = TestResult.FailedStopped;
      }

      return result;
    }

    private static void OnTestSuiteStarting()
    {
      try
      {
        if (TestSuiteStarting != null)
        {
          TestSuiteStarting(Current, EventArgs.Empty);
        }
      }
      catch (Exception ex)
      {
        logger.Warn($"Exception in TestSuiteStarting. {ex}");
      }
    }

    private static void ProcessAbortListener_Aborted(object sender, EventArgs e)
    {
      OnTestSuiteCompleted();
    }

    private static void OnTestSuiteCompleted()
    {
      // Pdf
      try
      {
        var suite = (TestSuite)Current;
        
        if (suite.ReportSettings.CreateSingleReportPDF)
        {
          var handler = new PdfHandler(suite);
          handler.CreatePdf();
        }
        else if(suite.ReportSettings.CreateIndividualReportPDF)
        {
          PdfHandler handler = new PdfHandler(suite);

          if (suite != null)
          {
            foreach (var module in suite.GetAllTestSuiteEntries())
            {
              TestCaseNode testModuleNode = module as TestCaseNode;
              if (testModuleNode == null)
              {
                    break;
              }
              int processIterationTestCase = 0;
              bool isSmartFolderInModuleNode = false;

              List<TestCaseNode> testcaseNodes = testModuleNode.Children.OfType<TestCaseNode>().Where(tc => tc.Checked).ToList();
              List<SmartFolderNode> smartFolderNodes = testModuleNode.Children.OfType<SmartFolderNode>().ToList();
              foreach (var child in testcaseNodes)
              {
                if (child.IsTestCase == true)
                {
                    if (child.DisplayName != "[SETUP]" && child.DisplayName != "[TEARDOWN]")
                    {
                      string testcaseVar = TestReport.ReportEnvironment.ReportName;
                      testcaseVar = testcaseVar + "_" + child.DisplayName + "_" + processIterationTestCase;
                      handler.CreateIndividualPdfReportPath(testcaseVar, Convert.ToString(child.Id), suite.ReportSettings.SingleReportPDFDirectory, false);
                    }                  
                }
                else if (child.IsSmartFolder == true)
                {
                    isSmartFolderInModuleNode = true;
                    List<TestCaseNode> smartfoldertestcaseNodes = child.Children.OfType<TestCaseNode>().Where(tc => tc.Checked).ToList();
              
                    int processIterationSmartFolder = 0;
                    foreach (var testcase in smartfoldertestcaseNodes)
                    {
                      if (testcase.DisplayName != "[SETUP]" && testcase.DisplayName != "[TEARDOWN]")
                      { 
                        string testcaseVar = TestReport.ReportEnvironment.ReportName;
                        testcaseVar = testcaseVar + "_" + child.DisplayName + "_" + testcase.DisplayName + "_" + processIterationSmartFolder;
                        handler.CreateIndividualPdfReportPath(testcaseVar, Convert.ToString(testcase.Id), suite.ReportSettings.SingleReportPDFDirectory, isSmartFolderInModuleNode);
                      }
                      processIterationSmartFolder++;
                    }                  
                }
                processIterationTestCase++;
              }               
                break;
            }

            
            try
            {
              if (handler.TestCasenamesAndIds.Count > 0 || handler.SmartfolderTestnamesAndIds.Count > 0)
              {
                  handler.ConvertReportToIndividualPDF();

              }
              if (handler.TestCasenamesAndIds.Count == 0 && handler.SmartfolderTestnamesAndIds.Count == 0)
              {
                  SystemConsole.WriteLine("No reports selected or No reports exists");

              }
            }
            catch (Exception ex)
            {
                SystemConsole.BackgroundColor = ConsoleColor.Black;
                SystemConsole.ForegroundColor = ConsoleColor.Red;
                SystemConsole.WriteLine("ReportToPDF: " + ex.Message);
                SystemConsole.ResetColor();
            }
          }
        }
        
        if (TestSuiteCompleted != null)
        {
          TestSuiteCompleted(Current, EventArgs.Empty);
        }
      }
      catch (Exception ex)
      {
        logger.Warn($"Exception in TestSuiteCompleted. {ex}");
      }

      try
      {
        var suite = (TestSuite)Current;

        // csv report model export
        if (suite.ReportSettings.EnableCSVExport)
        {
          var csvHandler = new CSVHandler(suite);
          csvHandler.CreateCSVReport();
        }
      }
      catch (Exception ex)
      {
        logger.Warn($"Exception in TestSuiteCompleted. {ex}");
      }
    }

    #endregion Run
  }
}
