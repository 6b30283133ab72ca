using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NLog;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Libs.Domain;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Telemetry.Util;
using System.Windows.Forms;
using Ranorex.Core.Telemetry;
using static Ranorex.Core.Util;
using Ranorex.Core.Testing;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Testing
{
    using Path = System.IO.Path;
	/// <summary>The test module.</summary>
	public class TestModuleLeaf : TestSuiteEntry, IModule, IIterable, ISerializableCloneInfo, Testing.Interfaces.ISerializableToXmlNode, Testing.Interfaces.IRunnable
	{
		internal const string dataBindingString = "databinding";
		internal const string missingDataBindingString = "missingdatabinding";
		internal const string missingDataBindingVariablesString = "missingdatavariablesbinding";

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		private IDictionary<ModuleVarItem, IDataBindingInfo> dataBindingMap;
		private IDictionary<ModuleVarItem, IDataBindingInfo> missingDataSourceMap;
		private IDictionary<ModuleVarItem, IDataBindingInfo> missingDataVariableMap;
		private ModuleVarItemList availableModuleVariables;

		private ITestModule testModule;
		private TestModuleAttribute moduleAttribute;

		/// <summary>Initializes a new instance of the <see cref="T:Ranorex.Core.Testing.TestModuleLeaf"/> class.</summary>
		public TestModuleLeaf() : this(CaseInsensitiveStringExtensions.ToCaseInsensitiveString(Guid.NewGuid()))
		{
		}

		/// <summary>Initializes a new instance of the <see cref="T:Ranorex.Core.Testing.TestModuleLeaf"/> class.</summary>
		/// <param name="id">The id.</param>
		internal TestModuleLeaf(CaseInsensitiveString id) : base(id)
		{
			this.DisplayedModulePath = string.Empty;
			this.ModuleGuid = null;
			this.Type = ModuleType.Unknown;
			this.Enabled = true;
		}

		/// <summary>Initializes a new instance of the <see cref="T:Ranorex.Core.Testing.TestModuleLeaf"/> class.</summary>
		/// <param name="id">The id.</param>
		/// <param name="node">The XML node.</param>
		internal TestModuleLeaf(CaseInsensitiveString id, Ranorex.Libs.Xml.XmlNode node) : base(id, node)
		{
			Type = node.Get("type", ModuleType.Unknown);
			if (node.HasAttribute(XmlAttributeNames.TestModuleLeaf.Ref))
				ModuleGuid = (CaseInsensitiveString) node[XmlAttributeNames.TestModuleLeaf.Ref];
			Enabled = node.Get("enabled", true);
		}

		/// <summary>Currents <see cref="T:IModule"/> module</summary>
		public static IModule Current { get; set; }

		/// <summary>Gets or sets the displayed module path.</summary>
		[System.ComponentModel.Browsable(false)]
		public string DisplayedModulePath { get; set; }

		/// <summary>
		/// Determines whether a module and its child modules should be executed.
		/// </summary>
		public bool Enabled { get; set; }

		/// <summary>
		/// Gets or sets the test module ID.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DisplayName("Module GUID")]
		public CaseInsensitiveString ModuleGuid { get; set; }

		/// <summary>Gets or sets the module type.</summary>
		[System.ComponentModel.Browsable(false)]
		public ModuleType Type { get; internal set; }

		/// <summary>
		/// Determines whether the node is a child of the setup node.
		/// </summary>
		/// <value>
		/// <c>true</c> if the node is a child of the setup node;
		/// otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.Browsable(false)]
		public bool IsDescendantOfSetupNode { get { return TestSuiteEntryExtensions.IsDescendantOfSetupNode(this); } }

		/// <summary>
		/// Determines whether the node is a child of the teardown node.
		/// </summary>
		/// <value>
		/// <c>true</c> if the node is a child of the teardown node;
		/// otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.Browsable(false)]
		public bool IsDescendantOfTearDownNode { get { return TestSuiteEntryExtensions.IsDescendantOfTearDownNode(this); } }

		/// <summary>
		/// Determines whether the test module report activity contains a report item of level ReportLevel.Warn.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool HasWarnings
		{
			get
			{
				if (Activity != null)
				{
					foreach (IReportItem reportItem in Activity.Children)
					{
						if (reportItem is ReportItem item && item.Level == ReportLevel.Warn)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>Gets or sets the data binding map.</summary>
		/// <value>The data binding map.</value>
		[System.ComponentModel.Browsable(false)]
		public IDictionary<ModuleVarItem, IDataBindingInfo> DataBindingMap
		{ 
			get { return dataBindingMap ?? (dataBindingMap = new Dictionary<ModuleVarItem, IDataBindingInfo>(0)); }
			internal set { dataBindingMap = value; } 
		}

		/// <summary>
		/// Gets the name of the entry and the module location if set.
		/// </summary>
		public override string DisplayName => Name + (!string.IsNullOrEmpty(DisplayedModulePath) ? $" ({DisplayedModulePath})" : String.Empty);

		/// <summary>
		/// Gets the count of test iterations for this module (x Data Source Rows),
		/// only 1 by default.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public int RunIterationCount { get; private set; }

		/// <summary>
		/// Gets the test suite.
		/// </summary>
		internal TestSuite TestSuite { get { return Root as TestSuite; } }

		/// <summary>Gets or sets the available module variables.</summary>
		/// <value>The available module variables.</value>
		[System.ComponentModel.Browsable(false)]
		internal ModuleVarItemList AvailableModuleVariables
		{
			get { return availableModuleVariables ?? (availableModuleVariables = new ModuleVarItemList()); }
		}

		/// <summary>Gets or sets the missing data source map.</summary>
		/// <value>The missing data source map.</value>
		[System.ComponentModel.Browsable(false)]
		internal IDictionary<ModuleVarItem, IDataBindingInfo> MissingDataSourceMap
		{ 
			get { return missingDataSourceMap ?? (missingDataSourceMap = new Dictionary<ModuleVarItem, IDataBindingInfo>(0)); }
			set { missingDataSourceMap = value; }
		}

		/// <summary>Gets or sets the missing data binding map.</summary>
		/// <value>The missing data binding map.</value>
		[System.ComponentModel.Browsable(false)]
		internal IDictionary<ModuleVarItem, IDataBindingInfo> MissingDataVariableMap
		{ 
			get { return missingDataVariableMap ?? (missingDataVariableMap = new Dictionary<ModuleVarItem, IDataBindingInfo>(0)); }
			set { missingDataVariableMap = value; }
		}

		/// <summary>
		/// Gets/sets the current activity
		/// </summary>
		protected Activity Activity { get; set; }

		/// <summary>Refreshes the data bindings of this test module.</summary>
		public void RefreshDataBindingsDomUpdate()
		{
			var itemsToInclude = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();
			var itemsToRemove = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();

			// check if current variable can be bound again
			if (MissingDataVariableMap.Count > 0)
			{
				foreach (var kvp in MissingDataVariableMap)
				{
					if (AvailableModuleVariables.Contains(kvp.Key.Id))
					{
						itemsToInclude.Add(kvp);
					}
				}

				if (itemsToInclude.Count > 0)
				{
					foreach (var kvp in itemsToInclude)
					{
						if (!DataBindingMap.ContainsKey(kvp.Key))
						{
							this.AddDataBinding(kvp.Key, kvp.Value);
						}
						MissingDataVariableMap.Remove(kvp);
					}
					
					Root.HasDirtyModules = true;
				}
			}
			
			// get all current variables that are not available anymore
			foreach (var kvp in DataBindingMap)
			{
				if (!AvailableModuleVariables.Contains(kvp.Key.Id))
				{
					itemsToRemove.Add(kvp);
				}
			}

			// remove all old module variables and create new ones
			if (itemsToRemove.Count > 0)
			{
				foreach (var kvp in itemsToRemove)
				{
					var newModuleVariable = AvailableModuleVariables.FirstOrDefault(mv => mv.ModuleId == kvp.Key.ModuleId && mv.Name == kvp.Key.Name);
					if (newModuleVariable != default(ModuleVarItem))
					{
						RemoveDataBinding(kvp.Key);
						AddDataBinding(newModuleVariable, kvp.Value);
					}
					else
					{
						MissingDataVariableMap[kvp.Key] = kvp.Value;
						RemoveDataBinding(kvp.Key);
					}
				}

				Root.HasDirtyModules = true;
			}

			// update encountered ModuleVariable name-changes
			UpdateModuleVariableName();
		}

		/// <summary>Refreshes the data bindings of this test module, if the test suite was changed.</summary>
		public void RefreshDataBindingsTestSuiteChanged()
		{
			if (TestSuite == null)
			{
				return;
			}
			var itemsToInclude = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();
			TestCaseNode parentTestCaseNode = TestSuiteEntryHierarchy.GetParentTestCase(this);

			/* in case the parent test case does not exist, do not remove bindings because of the
			 * danger of an 'unsaved' state before loading the test suite, e.g. the runlog. */
			if (parentTestCaseNode == null)
			{
				return;
			}

			if (MissingDataSourceMap.Count > 0)
			{
				foreach (var kvp in MissingDataSourceMap)
				{
					if (parentTestCaseNode.DataNameExists(kvp.Value))
					{
						itemsToInclude.Add(kvp);
					}
				}

				foreach (var kvp in itemsToInclude)
				{
					if (!DataBindingMap.ContainsKey(kvp.Key))
					{
						this.AddDataBinding(kvp.Key, kvp.Value);
					}
					MissingDataSourceMap.Remove(kvp);
				}
			}

			var itemsToRemove = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();
			foreach (var kvp in DataBindingMap)
			{
				if (!parentTestCaseNode.DataNameExists(kvp.Value))
				{
					itemsToRemove.Add(kvp);
				}
			}

			foreach (var kvp in itemsToRemove)
			{
				if (MissingDataSourceMap.ContainsKey(kvp.Key))
				{
					MissingDataSourceMap.Remove(kvp.Key);
				}
				MissingDataSourceMap.Add(kvp);
				RemoveDataBinding(kvp.Key);
			}
		}

		/// <summary>
		///  Updates the module's variable name, incl. the data container.
		/// </summary>
		public void UpdateModuleVariableName()
		{
			var itemsToUpdate = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();
			foreach (var kvp in DataBindingMap)
			{
				if (AvailableModuleVariables.ContainsSuperseder(kvp.Key))
				{
					itemsToUpdate.Add(kvp);
				}
			}

			foreach (var kvp in itemsToUpdate)
			{
				Root.HasDirtyModules = true;
				RemoveDataBinding(kvp.Key);
				AddDataBinding(AvailableModuleVariables.GetSuperseder(kvp.Key), kvp.Value);
			}
		}

		/// <summary>
		///  Updates the module's data source name in the av. module variables and the data bindings.
		/// </summary>
		/// <param name="oldBindingInfo">The old binding info.</param>
		/// <param name="newBindingInfo">The new binding info.</param>
		public void UpdateDataName(IDataBindingInfo oldBindingInfo, IDataBindingInfo newBindingInfo)
		{
			var itemsToUpdate = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();
			foreach (var kvp in DataBindingMap)
			{
				if (kvp.Value.OwnerGuidString == oldBindingInfo.OwnerGuidString
				    && kvp.Value.Name == oldBindingInfo.Name)
				{
					itemsToUpdate.Add(kvp);
				}
			}

			foreach (var kvp in itemsToUpdate)
			{
				DataBindingMap[kvp.Key] = newBindingInfo;
			}
		}

		/// <summary>Updates the content of the module.</summary>
		/// <param name="module">The module.</param>
		public void UpdateModuleContent(TestModuleLeaf module)
		{
			this.DataBindingMap = module.DataBindingMap;
			this.MissingDataSourceMap = module.MissingDataSourceMap;
			this.MissingDataVariableMap = module.MissingDataVariableMap;
			this.Name = module.Name;
		}

		/// <summary>Adds a data binding.</summary>
		/// <param name="moduleVariable">The module variable.</param>
		/// <param name="dataBindingInfo">The data binding information.</param>
		public void AddDataBinding(ModuleVarItem moduleVariable, IDataBindingInfo dataBindingInfo)
		{
			DataBindingMap[moduleVariable] = dataBindingInfo;
		}

		/// <summary>Removes a data binding.</summary>
		/// <param name="moduleVariable">The module variable.</param>
		public void RemoveDataBinding(ModuleVarItem moduleVariable)
		{
			DataBindingMap.Remove(moduleVariable);
		}

		/// <summary>Clears the data binding.</summary>
		public void ClearDataBinding()
		{
			DataBindingMap.Clear();
			MissingDataSourceMap.Clear();
		}

		#region ISerializableToXmlNode Members

		void Testing.Interfaces.ISerializableToXmlNode.SerializeToXml(Ranorex.Libs.Xml.XmlNode node)
		{
			if ((CaseInsensitiveString) null != ModuleGuid)
				node[XmlAttributeNames.TestModuleLeaf.Ref] = ModuleGuid.ToString().ToLowerInvariant();

			if (Type != ModuleType.Unknown)
				node["type"] = Type.ToString();

			if (Enabled != true)
				node["enabled"] = Enabled.ToString();

			if (dataBindingMap != null)
				AddDataBindingsToXmlNode(node, dataBindingString, DataBindingMap);

			if (missingDataSourceMap != null)
				AddDataBindingsToXmlNode(node, missingDataBindingString, MissingDataSourceMap);

			if (missingDataVariableMap != null)
				AddDataBindingsToXmlNode(node, missingDataBindingVariablesString, MissingDataVariableMap);
		}

		#endregion

		#region ISerializableCloneInfo Members

		void ISerializableCloneInfo.SerializeCloneInfo(Ranorex.Libs.Xml.XmlNode node)
		{
			if (missingDataSourceMap != null)
				AddDataBindingsToXmlNode(node, missingDataBindingString, MissingDataSourceMap);

			if (missingDataVariableMap != null)
				AddDataBindingsToXmlNode(node, missingDataBindingVariablesString, MissingDataVariableMap);
            // Setting path property
            if (!String.IsNullOrEmpty(this.DisplayedModulePath))
                node["path"] = DisplayedModulePath;

			// Setting modulevariable property
            if (availableModuleVariables != null
                && AvailableModuleVariables.Count > 0)
            {
                var modNode = node.AddElement("modulevariablenames");
                foreach (ModuleVarItem id in AvailableModuleVariables)
                {
                    if (id.ToString() != String.Empty)
                    {
                        var idNode = modNode.AddElement("modulevariable");
                        idNode["name"] = id.Name.ToString();
                        idNode["id"] = id.Id.ToString();
						if(id.FullModuleName != null)
							idNode["fullname"] = id.FullModuleName;
                    }
                }
            }
        }

		void ISerializableCloneInfo.DeSerializeCloneInfo(Ranorex.Libs.Xml.XmlNode node, Testing.Interfaces.ITestSuiteEntryRoot __owner)
		{
			// Reading path property
			DisplayedModulePath = node.Get("path", String.Empty);
			
			// Reading modulevariable nodes from cache only needed for initializing
			// TestModuleInfos with unavailable module assemblies.
			if (node.HasChild("modulevariablenames"))
			{
				var modNode = node.Child("modulevariablenames");
                if(modNode.Children != null)
                {
                    foreach (var idNode in modNode.Children)
                    {
                        var name = idNode.Get<string>("name");
                        var id = idNode.Get<CaseInsensitiveString>("id", (CaseInsensitiveString)Guid.Empty.ToString());
                        var fullname = idNode.Get<string>("fullname", String.Empty);
                        if (!String.IsNullOrEmpty(name))
                        {
                            var mv = new ModuleVarItem((CaseInsensitiveString)name, id, this.Id, this.Name, this.DisplayedModulePath, fullname);
                            AvailableModuleVariables.Add(mv);
                        }
                    }
                }
			}
        }

		#endregion
		#region HackForDeSerialization
		internal class HackForDeSerialization
		{
			internal static void HackCreateDataBindingFromNode(
				TestModuleLeaf tml,
				Ranorex.Libs.Xml.XmlNode node, Testing.Interfaces.ITestSuiteEntryRoot owner,
				string dataBindingString, Func<IDictionary<ModuleVarItem, IDataBindingInfo>> dbm)
			{
				TestSuite testSuite = owner as TestSuite;
				if (testSuite == null)
					return;
				TestCaseNode currentParentTestCaseNode = TestSuiteEntryHierarchy.GetParentTestCase(tml.Parent);
				if (currentParentTestCaseNode == null)
					return;
                if (!(node.HasChild(dataBindingString)))
					return;
				var dataNode = node.Child(dataBindingString);
				if (dataNode.Children == null)
					return;
                foreach (var varNode in dataNode.Children)
				{
					var variableName = varNode.HasAttribute("variablename") ?
						varNode["variablename"]
						: varNode["name"];

					// read variable id, create empty guid string id if it not exists

					var variableId = varNode.Get<CaseInsensitiveString>(
						XmlAttributeNames.TestModuleLeaf.VariableId,
						(CaseInsensitiveString)Guid.Empty.ToString());
					string dataName = null;
					if (varNode.HasAttribute("source"))
						dataName = varNode["source"];
					else if (varNode.HasAttribute("dataname"))
						dataName = varNode["dataname"];

					string bindingId = null;
					if (varNode.HasAttribute("id"))
						bindingId = varNode["id"];
					else if(varNode.HasAttribute(XmlAttributeNames.TestModuleLeaf.DataSourceId))
						bindingId = varNode[XmlAttributeNames.TestModuleLeaf.DataSourceId];
                    if (currentParentTestCaseNode != null )
					{
						if(dataName != null && bindingId != null)
                        {
                            var dataConnectorId = new Guid(bindingId);
                            var dataCache = testSuite.DataConnectorManager.GetDataCacheByConnectorId(dataConnectorId);
                            IDataBindingInfo dataBindingInfo = null;
                            if (dataCache != null)
                            {
                                dataBindingInfo = new DataConnectorBindingInfo(
                                    dataName,
                                    (CaseInsensitiveString)bindingId,
                                    currentParentTestCaseNode.DataContext
                                );
                            }
                            else
                            {
                                dataBindingInfo = new ParameterDataBindingInfo(
                                    dataName,
                                    (CaseInsensitiveString)bindingId,
                                    currentParentTestCaseNode
                                );
                            }
                            var moduleVariable = new ModuleVarItem(
                                (CaseInsensitiveString)variableName,
                                variableId,
                                tml.Id,
                                tml.Name,
                                string.Empty, string.Empty);
                            dbm.Invoke()[moduleVariable] = dataBindingInfo;
                        }
					} 
				}
			}
		}
		#endregion

		/// <summary>Gets the test module instance, creating it if necessary.</summary>
		/// <param name="runTargetLeaf">The leaf the module is run for.</param>
		/// <returns>The test module instance or null if it could not be resolved.</returns>
		internal ITestModule GetTestModuleInstance(TestModuleLeaf runTargetLeaf)
		{
			InitializeTestModuleInstance(runTargetLeaf);
			return testModule;
		}

		#region ITestSuiteEntry Members

        /// <summary>
		/// Gets the factory identifier.
		/// </summary>
		/// <returns>The factory identifer.</returns>
		protected internal override string DoGetFactoryIdentifier() {
			return "testmodule";
		}
		#endregion

		/// <summary>Throws if the given name is not valid for a test module.
		/// </summary>
		/// <param name="value">The value.</param>
		protected override void ThrowIfNameNotOk(string value)
		{
			this.ThrowIfNameNotOk<TestModuleLeaf>(value);

		}

		private static string ResolveDisplayedAssemblyName(TestModuleActivator.TestModuleFactoryMethod moduleFactoryMethod, Type testSuiteContainerType)
		{
			var displayedAssemblyName = string.Empty;

			try
			{
				var defaultFactoryMethod = moduleFactoryMethod.Target as TestModuleActivator.DefaultFactoryMethod;
				if (defaultFactoryMethod != null)
				{
					var moduleType = defaultFactoryMethod.ModuleType;
					if (moduleType != null && !Equals(moduleType.Assembly, testSuiteContainerType.Assembly))
					{
						return Path.GetFileNameWithoutExtension(moduleType.Assembly.Location);
					}
				}
			}
			catch (Exception ex)
			{
				logger.Warn(() =>
								$"Resolving module assembly name failed. {ex}");
			}

			return displayedAssemblyName;
		}

		private static void AddDataBindingsToXmlNode(Ranorex.Libs.Xml.XmlNode node, string dataBindingString, IDictionary<ModuleVarItem, IDataBindingInfo> dbm)
		{
			if (dbm.Count <= 0)
				return;

			var bindingNode = node.AddElement(dataBindingString);

			foreach (var kvp in dbm)
			{
				if (kvp.Value != null && !String.IsNullOrEmpty(kvp.Value.Name))
				{
					var childNode = bindingNode.AddElement("var");
					childNode["variablename"] = kvp.Key.Name.ToString();
					if (kvp.Key.Id != (CaseInsensitiveString)Guid.Empty.ToString())
						childNode[XmlAttributeNames.TestModuleLeaf.VariableId] = kvp.Key.Id.ToString();
					childNode["dataname"] = kvp.Value.Name;
					childNode[XmlAttributeNames.TestModuleLeaf.DataSourceId] = kvp.Value.OwnerGuidString.ToString();
				}
			}
		}

		private void InitializeTestModuleInstance(TestModuleLeaf runTargetLeaf)
		{
			if (runTargetLeaf == null)
				throw new ArgumentNullException(nameof(runTargetLeaf));
			if (testModule != null)
				return;

			var testSuite = runTargetLeaf.TestSuite;
			var testSuiteContainerType = testSuite?.ContainerType;
            var referencedAssemblies = testSuite?.ReferencedAssemblies;

            var factory = TestModuleActivator.ResolveFactoryMethod(ModuleGuid, Name, testSuiteContainerType, referencedAssemblies, out moduleAttribute);
			if (factory != null && moduleAttribute != null)
			{
				testModule = factory();
				Type = moduleAttribute.ModuleType;
				RunIterationCount = moduleAttribute.IterationCount;
				DisplayedModulePath = ResolveDisplayedAssemblyName(factory, testSuiteContainerType);
				UpdateParentDisplayName(runTargetLeaf as ModuleGroupLeaf);
			}
		}

		private void UpdateParentDisplayName(ModuleGroupLeaf runTargetGroupLeaf)
		{
			if (runTargetGroupLeaf?.Activity is TestModuleGroupActivity moduleGroupActivity 
				&& runTargetGroupLeaf.DisplayedModulePath == null)
			{
				runTargetGroupLeaf.DisplayedModulePath = DisplayedModulePath;
				moduleGroupActivity.ModuleGroupName = runTargetGroupLeaf.DisplayName;
			}
		}

        /// <summary>Executes the test suite entry on the interpreter.</summary>
        /// <returns>The current testing status.</returns>
        /// <param name="parentDataContext">The data context of the test suite.</param>
        /// <param name="childSkip">If subsequent test cases should be skipped.</param>
        public virtual TestResult Run(Data.DataContext parentDataContext, bool childSkip)
		{
            if (SapBridgeManager.HasElevatedPrivilegesRequired())
            {
                MessageBox.Show(RestartWarning.ElevatedPrivilegesMessage, RestartWarning.ElevatedPrivilegesTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return TestResult.FailedStopped;
            }
            SapBridgeManager.Clear();
            SapBridgeManager.Initialize();

            if (childSkip || !Enabled)
			{
				return TestResult.Skipped;
			}

		    try 
			{
				var errorBehavior = Parent is TestCaseNode testCaseNode ? testCaseNode.ErrorBehavior : ErrorBehavior.Stop;

				return RunWithRepeats(parentDataContext, errorBehavior);
			}
			catch (Exception ex) // handles exceptions on element level for testsuites and modulegroups as well as modules
			{
				Current = this;
				var activity = new TestModuleActivity(Name, 
					ModuleGuid, 
					Comment, 
					Type, 
					ActivityExecType.RunIteration, 
					1);

				using (ActivityContext.Begin(Activity = activity))
				{
					return TestRunHelper.HandleError(ex);
				}
			}
		}

		private static TestResult ResolveCurrentStatusAndReportIfFailed(TestResult result)
		{
			if (ActivityStack.Current.Status != ActivityStatus.Failed)
			{
				ActivityStack.Current.Status = Testing.TestSuite.InferStatus(result);
			}

			if (ActivityStack.Current.Status == ActivityStatus.Failed)
			{
				result = TestResult.FailedContinue;
				Report.Log(ReportLevel.Error, "Module", "The module has failed because one or more actions have failed.");

				TestReport.SaveLocalScreenshotBuffer();
			}

			return result;
		}

		private TestResult RunWithRepeats(Data.DataContext parentDataContext, ErrorBehavior errorBehavior)
		{
			var result = TestResult.Skipped;
			var testModuleInstance = GetTestModuleInstance(this);

			// in case the module is null, a message for an unavailable module
			// will be reported by RunInternal
			if (TestSuiteMonitorFactory.TryGetMonitorSink(out var monitorSink))
			{
				monitorSink.ModuleStarted(this);
			}

			// handles exceptions on module level
			if (testModuleInstance == null || RunIterationCount <= 1 || Parent is ITestSuiteModuleContainer)
			{
				// log a message for iteration 1, even if there is only 1 iteration
				if (monitorSink != null)
				{
					monitorSink.ModuleIterationStarted(this, 1);
				}

				return RunInternal(parentDataContext);
			}

			// repeat the module if RunIterationCount > 1, e.g. due to a bdd feature file
			var attr = new TestEntryIterationContainerActivity(this, Comment, RunIterationCount, IterationExecType.RunIteration);
			using (ActivityContext.Begin(attr))
			{
				var skipIteration = false;

				for (int currentIteration = 1; currentIteration <= RunIterationCount; currentIteration++)
				{
					if (monitorSink != null)
					{
						monitorSink.ModuleIterationStarted(this, currentIteration);
					}

					var resultIteration = RunInternal(parentDataContext, currentIteration, RunIterationCount, skipIteration);

					// exception on the module level
					if (resultIteration == TestResult.Failed && errorBehavior == ErrorBehavior.ContinueParentIteration)
					{
						result = TestResult.Failed; // module did fail
						ActivityStack.Current.Status = Testing.TestSuite.InferStatus(result);
						skipIteration = true;
					}

					if ((resultIteration == TestResult.Failed && errorBehavior == ErrorBehavior.Stop) || resultIteration == TestResult.FailedStopped)
					{
						result = TestResult.FailedStopped; // module did fail
						ActivityStack.Current.Status = Testing.TestSuite.InferStatus(result);
						skipIteration = true;
					}

					result = Testing.TestSuite.InferResult(result, resultIteration);
					ActivityStack.Current.Status = Testing.TestSuite.InferStatus(resultIteration);
				}

				ActivityStack.Current.Status = Testing.TestSuite.InferStatus(result);
			}

			return result;
		}

		private IOverrideModuleVariableHost GetOverrideModuleVariableHost()
		{
			for (TestSuiteEntry ancestor = this; ancestor != null; ancestor = ancestor.Parent)
			{
				if (ancestor is IOverrideModuleVariableHost moduleVariableHost)
				{
					return moduleVariableHost;
				}
			}

			return null;
		}

		private TestResult RunInternal(Data.DataContext parentDataContext, int iteration = 0, int iterationCount = 0, bool skipIteration = false)
		{
			// We use Failed instead of FailedContinue because we have
			// a dedicated ModuleGroup now. This makes it easier to 
			// aggregate the MGs result. But the Module itself
			// (not within a ModuleGroup) does have to handle it.
			TestResult result = TestResult.Failed;
			var rootReportActivity = ActivityStack.Current is RootActivity;

			Current = this;
			var activity = new TestModuleActivity(
				iteration == 0 ? DisplayName : $"{DisplayName} (Iteration: {iteration}/{iterationCount})",
				ModuleGuid, 
				iteration == 0 ? Comment : string.Empty, Type, 
				iteration == 0 ? ActivityExecType.Execute : ActivityExecType.RunIteration, iteration == 0 ? 1 : iteration);

			using (rootReportActivity ? null : ActivityContext.Begin(Activity = activity))
			{
				try
				{
					var moduleInstance = GetTestModuleInstance(this);
					if (moduleInstance == null)
					{
						throw new RanorexException(CreateModuleNotFoundMessage());
					}

					if (parentDataContext == null)
					{
						throw new RanorexException($"The parent data context was not provided for the module '{Name}'{CreateModuleGuidMessage()}.");
					}

					var refDataProvider = new Data.ReflectionDataProvider(moduleInstance);
					var availableModuleVarGuids = InitModuleVarValues(moduleInstance, refDataProvider, GetOverrideModuleVariableHost());

					// report variable value in log
					ReportAndAddBindingToActivityStack(refDataProvider);
					ReportUnBoundModuleVars(availableModuleVarGuids);

					if (skipIteration)
					{
						ActivityStack.Current.Status = ActivityStatus.Ignored;
						result = TestResult.Skipped;
					}
					else
					{
						using (new Data.DataProviderContext(refDataProvider))
						{
							moduleInstance.Run();
						}
						result = TestResult.Passed;
					}

					// report variable value in log
					UpdateAndSaveModuleVarValues(refDataProvider, GetOverrideModuleVariableHost());

					result = ResolveCurrentStatusAndReportIfFailed(result);
				}
				catch (Exception ex)
				{
					SendTelemetryData(ex);
					result = TestRunHelper.HandleError(ex);

					TestReport.SaveLocalScreenshotBuffer();
				}

				if (!(ActivityStack.Current is RootActivity))
				{
					TestReport.ClearTracingScreenshots();
				}
			}

			return result;
		}

		private void UpdateAndSaveModuleVarValues(Data.ReflectionDataProvider refDataProvider, IOverrideModuleVariableHost overrideHost)
		{
			UpdateDataValues(refDataProvider);
			overrideHost?.SaveValues(this, refDataProvider);
		}

		private IDictionary<CaseInsensitiveString, string> InitModuleVarValues(ITestModule testModuleInstance, Data.ReflectionDataProvider refDataProvider, IOverrideModuleVariableHost overrideHost)
		{
			overrideHost?.SetValues(this, refDataProvider);
			var availableModuleVarGuids = overrideHost?.GetAvailableModuleVarGuids(this);
			if (availableModuleVarGuids == null)
			{
				availableModuleVarGuids = TestModuleExtensions.CollectModuleVarGuids(testModuleInstance);
			}

			return availableModuleVarGuids;
		}

		private void UpdateDataValues(Data.ReflectionDataProvider refDataProvider)
		{
			foreach (var kvp in DataBindingMap)
			{
				var varName = kvp.Key.Name;
				var value = refDataProvider.GetValue(varName);
				kvp.Value.Value = value;
			}
		}

		private void ReportUnBoundModuleVars(IDictionary<CaseInsensitiveString, string> availableModuleVarGuids)
		{
			var boundModuleVarItems = DataBindingMap.Keys
				.ToDictionary(mvi => mvi.Id);
			var unboundModuleVarGuids = availableModuleVarGuids
				.Where(mKvp => boundModuleVarItems.ContainsKey(mKvp.Key) == false)
				.ToDictionary(mKvp => mKvp.Key, mKvp => mKvp.Value);

			if (unboundModuleVarGuids.Count > 0)
			{
				var testCaseNodeParent = TestSuiteEntryHierarchy.GetParentTestCase(this);
				if (testCaseNodeParent == null)
				{
					testCaseNodeParent = TestReport.CurrentTestContainerActivity?.TestContainer as TestCaseNode;
				}
				if (testCaseNodeParent == null)
				{
					testCaseNodeParent = ((TestSuiteActivity)TestReport.CurrentTestSuiteActivity)?.TestSuiteEntry as TestCaseNode;
				}
				/* only report warning when warn if unbound is true.
				 * In case of an inherited_not_set effective warn unbound, the data container will also be evaluated
				 * for checking when generating the warning, as specified in the user story of RAN-5619
				 */
				if (testCaseNodeParent == null || testCaseNodeParent.GetEffectiveWarnUnbound())
				{
					StringBuilder sb = new StringBuilder();
					foreach (var kvp in unboundModuleVarGuids)
					{
						sb.Append(kvp.Value + ", ");
					}

					sb.Length -= 2; // remove trailing ", "

					Report.Warn("Data", "The following module variables are not bound to a data column:\r\n" + sb);
				}
			}
		}

		private void ReportAndAddBindingToActivityStack(Data.ReflectionDataProvider refDataProvider)
		{
			StringBuilder sb = new StringBuilder();
			var varReportItem = new VarBindingReportItem();
			int counter = 0;
			sb.AppendLine("Current variable values:");

			foreach (var modVarItem in DataBindingMap)
			{
				var moduleVarGuid = modVarItem.Key;
				var dataBindingInfo = modVarItem.Value;
				var value = dataBindingInfo.Value;
				var uiValue = dataBindingInfo.MaskedUIValue ?? value;
				sb.Append($"${moduleVarGuid.Name} = '{uiValue}', ");
				counter++;
				refDataProvider.SetValue(moduleVarGuid.Name, value);

				// add to activity stack
				varReportItem.AddBinding(moduleVarGuid.Name.ToString(), uiValue);
			}

			ActivityStack.Current.Children.Add(varReportItem);

			if (counter > 0)
			{
				sb.Length -= 2; // remove trailing ", "
				Report.Info("Data", sb.ToString());
			}
		}

		private void SendTelemetryData(Exception exception)
		{
			try
			{
				// No telemetry in case of app crash:
				if (!(exception is RanorexException ranorexException))
					return;

				var errorBehavior = Parent is TestCaseNode testCaseNode ? testCaseNode.ErrorBehavior : ErrorBehavior.Stop;

				RxTelemetry.Client.Track(
					RxTelemetry.Events.RTTestSuite.RxExceptionOnElement(
						ActivityStack.Current.GetTestSuiteId(),
						ranorexException.Message,
						errorBehavior.ToString(),
						ranorexException.MetaInfos));
			}
			catch (Exception ex)
			{
				logger.Debug(ex, "SendTelemetryData");
			}
		}

		private string CreateModuleNotFoundMessage()
		{
			var developerInfo = new StringBuilder();
			developerInfo.AppendFormat("The module '{0}'", Name);
			developerInfo.Append(CreateModuleGuidMessage());
			developerInfo.AppendFormat(" could not be found.", Name);

			var assemblyLoadErrors = TestModuleActivator.AssemblyLoadErrors;
			var errorCount = (assemblyLoadErrors?.Length).GetValueOrDefault();
			if (errorCount > 0)
			{
				var loadingErrorMessages = string.Join(", ", assemblyLoadErrors);
				developerInfo.AppendFormat(
					" The following {0} occurred loading the {1}: {2}.",
					errorCount > 1 ? "errors" : "error",
					errorCount > 1 ? "assemblies" : "assembly",
					loadingErrorMessages);
			}

			return developerInfo.ToString();
		}

		private string CreateModuleGuidMessage()
		{
			return !string.IsNullOrWhiteSpace(ModuleGuid?.ToString()) ? " (with ID {" + ModuleGuid + "})" : string.Empty;
		}
	}
}
