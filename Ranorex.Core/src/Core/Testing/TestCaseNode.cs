/*
 * Models one test case or smart folder in a test suite tree. It holds the run settings: report
 * level, error behavior, iteration and retry counts and a data range. It owns a data context of
 * connector rows plus named parameters with masks, and it maps those sources onto the module
 * variables of the modules below it. Loading goes through the XML constructor and then
 * HackForDeSerialization, which sets the data context before children are built; SerializeToXml
 * writes back only non-default values. Run loads the data source, checks the optional run
 * condition, then runs setup, the other children and teardown once, per run iteration or per data
 * row. Each data context is linked to its parent's, so replacing one relinks the child test cases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Tracing;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Testing.Conditions;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using XmlAttributeNames = Ranorex.Libs.Domain.XmlAttributeNames;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Represents a single and logical test unit in a <see cref="TestSuite"/> test case tree.
    /// </summary>
    public class TestCaseNode : TestSuiteEntryContainer, ICheckableEntryHost, ITestContainer, IIterable, IRunnable, ITestContainerInternal, IBindingProvider, ISerializableCloneInfo, ISerializableToXmlNode, IConditionContainer
    {
        /// <summary>
        /// Shared by the instance code and the nested static helpers to log exceptions that are
        /// caught and swallowed.
        /// </summary>
        private static readonly NLog.Logger logger = LoggerFactory.Get();
        /// <summary>
        /// Null until a condition is assigned, deserialized or first read through RunCondition.
        /// Serialization skips it while it is null, and HasCondition reports false while it is
        /// null.
        /// </summary>
        private IConditionRoot runCondition;

        /// <summary>
        /// Resolves a condition's binding with this node as both the condition container and the
        /// test container that owns new parameter bindings.
        /// </summary>
        Data.IDataBindingInfo IConditionContainer.GetBinding(Data.DataBindingType bindingType, System.Guid sourceId, string valueSourceName)
        {
            return GetDataBindingInfo(this, this, bindingType, sourceId, valueSourceName, DataContext);
        }
        
        /// <summary>
        /// Returns the existing binding whose type, owner GUID string and name all match. If there
        /// is none, it builds an unbound one of the requested type. For example, a Parameter
        /// request for name "user" with no match returns a new ParameterDataBindingInfo owned by
        /// testContainer. Any binding type other than DataConnector or Parameter throws
        /// NotSupportedException.
        /// </summary>
        internal static Data.IDataBindingInfo GetDataBindingInfo(IConditionContainer conditionContainer, ITestContainerInternal testContainer, Data.DataBindingType bindingType, System.Guid sourceId, string valueSourceName, IDataContextInternal dataContext)
        {
            // The source GUID is converted with ToCaseInsensitiveString, the same conversion used
            // for the owner strings of the new bindings created below. Lookups and creations
            // therefore agree on the id format.
            var bindingData = conditionContainer.DataBindingInfos.FirstOrDefault(bi => bi.Type == bindingType && bi.OwnerGuidString == sourceId.ToCaseInsensitiveString() && bi.Name == valueSourceName);
            if (bindingData != null)
                return bindingData;
            
            switch (bindingType)
            {
                case Data.DataBindingType.DataConnector:
                    return new Data.DataConnectorBindingInfo(valueSourceName, sourceId.ToCaseInsensitiveString(), dataContext);
                case Data.DataBindingType.Parameter:
                    return new Data.ParameterDataBindingInfo(valueSourceName, sourceId.ToCaseInsensitiveString(), testContainer);
                default:
                    throw new NotSupportedException("Unknown DataBindingType");
            }
        }
        
        /// <summary>
        /// Built again on every read from the DataSources list: connector columns, then inherited
        /// parameters, then own parameters. It fails in the same way DataSources does when the data
        /// context is null.
        /// </summary>
        IEnumerable<Data.IDataBindingInfo> IConditionContainer.DataBindingInfos
        {
            get { return ((IBindingProvider)this).DataSources.Select(ds => ds.BindingInfo); }
        }

        /// <summary>
        /// The getter stores ConditionRoot.Empty the first time it is read, so later reads return
        /// that same instance instead of null.
        /// </summary>
        IConditionRoot IConditionContainer.RunCondition
        {
            get
            {
                if (runCondition == null) runCondition = ConditionRoot.Empty;
                return runCondition;
            }
            set { runCondition = value; }
        }

        bool IConditionContainer.HasCondition
        {
            // A condition counts only when the root group holds at least one entry. An Empty root,
            // or one that was never set, makes InferConditionResult treat the node as
            // unconditioned.
            get { return runCondition != null && ((IConditionGroup)runCondition).Conditions.Length > 0; }
        }
        
        bool IConditionContainer.IsConditionEnabled
        {
            // Both a non-empty group and the root's Enabled flag are needed. A disabled condition
            // is skipped at run time and children run as if there were no condition.
            get { return ((IConditionContainer)this).HasCondition && runCondition.Enabled; }
        }
        
        string IConditionContainer.Name
        {
            get { return Name; }
        }
        
        private IConditionRoot DeserializeAndCreateRunCondition(XmlNode node, TestCaseNode testCaseNode)
        {
            return new ConditionRoot(node, testCaseNode);
        }

        private void SetConditionFromNode(XmlNode node)
        {
            // The run condition is replaced only when a condition-group child element exists.
            // Otherwise the current value, null for freshly loaded nodes, is kept.
            if (node.HasChild(Ranorex.Libs.Domain.XmlNodeNames.Conditions.ConditionGroup))
            {
                var conditionNode = node.Child(Ranorex.Libs.Domain.XmlNodeNames.Conditions.ConditionGroup);
                runCondition = DeserializeAndCreateRunCondition(conditionNode, this);
            }
        }

        /// <summary>
        /// Gives the node a new GUID id and then applies the defaults of the private constructor.
        /// </summary>
        public TestCaseNode()
            : this(System.Guid.NewGuid().ToCaseInsensitiveString())
        {
        }

        /// <summary>
        /// Backing field for RunIterationCount. Its setter keeps the value at 1 or above.
        /// </summary>
        private int iterationCount = 1;

        // Called ONLY by the deserialization code path
        internal TestCaseNode(CaseInsensitiveString id, XmlNode node) : base(id, node)
        {
            // Unlike the private constructor, this one does not set CombinedModuleVariables,
            // DataRange or the data context.
            // HackForDeSerialization.HackSetDataContextAndOtherThings sets them afterwards from
            // the same XML node.
            CheckableEntry = new TestSuiteCheckableEntry(this);
            ReportLevel reportLevel;
            // The inherit marker is the default when the attribute is missing, and also the
            // fallback when the text does not parse. The level actually used is then found through
            // GetEffectiveReportLevel at run time.
            if (!ReportLevel.TryParse(node.Get<string>(XmlAttributeNames.TestCaseNode.ReportLevel,
                    ValueConverter.ToString(ReportSettings.InheritReportLevel)), out reportLevel))
            {
                reportLevel = ReportSettings.InheritReportLevel;
            }
            ReportLevel = reportLevel;
            // A missing attribute leaves null, which means inherit. GetEffectiveWarnUnbound
            // resolves it by walking up the tree.
            WarnForUnboundVariables = node.Get<bool?>(XmlAttributeNames.TestCaseNode.WarnUnboundVariables, default(bool?));
            // Goes through the clamping setter, so a stored 0 or a negative count becomes 1.
            RunIterationCount = node.Get<int>(XmlAttributeNames.IterationCount, 1);
            // Defaults to 0 retries. The RunRetryCount setter turns anything below
            // Retry.RetryOffValue into 0.
            RunRetryCount = node.Get<int>(XmlAttributeNames.RetryCount, 0);
            // The attribute name is spelled out here and in SerializeToXml. Both must stay the
            // same for a stored behavior to load again.
            ErrorBehavior = node.Get<ErrorBehavior>("errorbehavior", ErrorBehavior.ContinueParentIteration);
        }
        
        protected override void ThrowIfNameNotOk(string value)
        {
            this.ThrowIfNameNotOk<TestCaseNode>(value);
        }
        
        // Called to create empty instance for Deserialization
        private TestCaseNode(CaseInsensitiveString id) : base(id)
        {
            // Defaults for a new, unloaded node: inherit the report level, continue the parent
            // iteration on error, combine module variables and use the full data range.
            // DataContext stays null until SetDataContext runs.
            CheckableEntry = new TestSuiteCheckableEntry(this);
            ReportLevel = ReportSettings.InheritReportLevel;
            ErrorBehavior = ErrorBehavior.ContinueParentIteration;
            CombinedModuleVariables = true;
            DataRange = Core.Testing.DataRange.FullRange;
        }

        /// <summary>
        /// Gets the test suite to which the test case node belongs.
        /// </summary>
        [Browsable(false)]
        public TestSuite TestSuite { get { return Root as TestSuite; } }

        /// <summary>
        /// Test case node is a root test case if it is in the root of a smart folder.
        /// </summary>
        [Browsable(false)]
        public bool IsRootTestCase
        {
            // True only when the direct parent is a suite root, not when the node sits deeper in
            // the tree.
            get { return Parent is ITestSuiteEntryRoot; }
        }

        /// <summary>
        /// Gets whether this test case is  a test case or a smart folder.
        /// </summary>
        [Browsable(false)]
        public bool IsTestCase
        {
            get { return !IsSmartFolder; }
        }

        /// <summary>
        /// Test case node is a smart folder if its implementation is a <see cref="SmartFolderNode"/>.
        /// </summary>
        [Browsable(false)]
        public bool IsSmartFolder
        {
            // SmartFolderNode is a subtype, so IsTestCase and the factory identifier both depend
            // on the runtime type.
            get { return this is SmartFolderNode; }
        }

		/// <summary>
		/// Gets or Sets the report level, that is used for activities which are started in the test case.
		/// </summary>
        [DisplayName("Report level")]
        [TypeConverter(typeof(TestSuiteReportLevelConverter))]
        public ReportLevel ReportLevel { get; set; }

		/// <summary>
		/// Gets or Sets the error behavior, that is used for activities which are started in the test case.
		/// </summary>
        [DisplayName("Error behavior")]
        [TypeConverter(typeof(ErrorBehaviorTypeConverter))]
        public ErrorBehavior ErrorBehavior { get; set; }

        /// <summary>
        /// Gets a display name for the test case node to use in the test suite tree.
        /// </summary>
        public override string DisplayName
        {
            // A root test case shows the suite name with a suffix. For example, a root named
            // "Login" displays as "Login - Test suite".
            get { return IsRootTestCase ? Root.Name + " - Test suite" : base.DisplayName; }
        }

        /// <summary>
        /// Gets a collection of all <see cref="TestModuleLeaf"/> instances
        /// of the <see cref="TestCaseNode"/>.
        /// </summary>
        [Browsable(false)]
        public IList<TestModuleLeaf> AllModules
        {
            // A fresh list on each read, in execution order: modules directly under the setup
            // node, then direct module children, then modules directly under the teardown node.
            // Modules inside nested test cases or other containers are not included.
            get
            {
                var ret = new List<TestModuleLeaf>();
                if (HasSetupNode())
                {
                    ret.AddRange(SetupNode.Children.OfType<TestModuleLeaf>());
                }
                ret.AddRange(Children.OfType<TestModuleLeaf>());
                if (HasTearDownNode())
                {
                    ret.AddRange(TearDownNode.Children.OfType<TestModuleLeaf>());
                }
                return ret;
            }
        }

        #region state management stuff
        /// <summary>
        /// Gets or sets whether the test case node  is selected for execution.
        /// </summary>
        public bool Checked
        {
            // Indeterminate counts as checked, because anything other than Unchecked returns true.
            get { return CheckableEntry.CheckState != CheckState.Unchecked; }
            set
            {
                if (value)
                {
                    CheckableEntry.CheckState = CheckState.Checked;
                }
                else
                {
                    CheckableEntry.CheckState = CheckState.Unchecked;
                }
                // Needs the node to sit under a TestSuite root, because the run configuration
                // states of that suite are refreshed after every change.
                TestSuite.RunConfigurationManager.RefreshRunConfigStates(TestSuite);
            }
        }

        /// <summary>
        /// Gets the status from the <see cref="Activity"/> that has a result of the last execution
        /// of this test container.
        /// </summary>
        [Browsable(false)]
        public ActivityStatus Status
        {
            get
            {
                // With no selected run configuration, or one that contains this container as
                // active, the status of the last matching activity is returned, or Ignored if none
                // ran. A container left out of the configuration always reports Ignored.
                var runConfig = TestSuite.rcm.SelectedRunConfig;
                return runConfig == null || runConfig.ContainsActiveTestContainer(this) ?
                              Activity?.Status ?? ActivityStatus.Ignored :
                              ActivityStatus.Ignored;
            }
        }

        /// <summary>
        /// Gets if any warnings are present during test execution report.
        /// </summary>
        [Browsable(false)]
        public bool HasWarnings
        {
            get
            {
                // Only the modules in AllModules are checked, so warnings raised inside nested
                // test cases do not make this true.
                foreach (var module in AllModules)
                {
                    if (module.HasWarnings)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        
        /// <inheritdoc />
        [Browsable(false)]
        public ICheckableEntry CheckableEntry { get; }
        #endregion state management stuff

        /// <inheritdoc />
        [Browsable(false)]
        public ITestContainer ParentContainer { get { return TestSuiteEntryHierarchy.GetAncestors(this).OfType<ITestContainer>().FirstOrDefault(); } }
        
        /// <summary>
        /// Includes every ancestor that implements the internal container interface, in the order
        /// GetAncestors yields them.
        /// </summary>
        IEnumerable<ITestContainerInternal> ITestContainerInternal.Ancestors { get { return TestSuiteEntryHierarchy.GetAncestors(this).OfType<ITestContainerInternal>(); } }

        bool ITestContainerInternal.IsRootTestCase()
        {
            return IsRootTestCase;
        }
        
        /// <summary>
        /// Gets the comment text stripped from html tags.
        /// </summary>
        internal string CommentTextOnly
        {
            // Tags are stripped before entities are decoded, so encoded angle brackets in the text
            // survive as literal characters. For example, "<p>a &amp; b</p>\r\n" becomes "a & b".
            get { return HttpUtil.HtmlDecode(Regex.Replace(Comment ?? string.Empty, @"<[^>]+>", string.Empty)).TrimEnd('\r', '\n'); }
        }

        /// <summary>
        /// Cache of the latest activity for this node. The run paths assign it directly, and the
        /// Activity getter fills it lazily when it is still null.
        /// </summary>
        private TestContainerActivity activity;

        private TestContainerActivity Activity
        {
            get
            {
                // When nothing is cached, the activity stack is walked until an activity whose
                // TestContainer is this node is found. The callback returns false once a match is
                // stored, and the result is kept for later reads.
                if (activity == null)
                {
                    ActivityStack.Instance.VisitAll(delegate (Activity ri)
                    {
                        if ((ri as TestContainerActivity)?.TestContainer == this)
                            activity = (TestContainerActivity)ri;
                        return activity == null;
                    });
                }

                return activity;
            }
        }

        /// <summary>
        /// Adds a parameter key-value pair to the available list of parameters/variables.
        /// </summary>
        /// <param name="name">The parameter name. E.g. the name of another template (conditional node).</param>
        /// <param name="value">The value assigned to this parameter. Will be used as the replacement value.</param>
        public void AddParameter(string name, string value)
        {
            // Requires a data context. Only the value list changes; masks are kept separately
            // through AddParameterMask, whereas InsertParameter and the private RemoveParameter
            // change both lists together.
            DataContext.Parameters.Add(name, value);
        }

        /// <summary>
        /// Removes a parameter at the given index from the available parameter list.
        /// </summary>
        /// <param name="index">The index to remove the parameter at.</param>
        public void RemoveParameter(int index)
        {
            // Removes only from the value list, by position. The matching mask is removed through
            // RemoveParameterMask.
            DataContext.Parameters.RemoveAt(index);
        }

        /// <summary>
        /// Clears the set parameters.
        /// </summary>
        public void ClearParameter()
        {
            DataContext.Parameters.Clear();
        }

        /// <summary>
        /// Adds a parameter mask key-value pair to the available list of parameter masks/variables.
        /// </summary>
        /// <param name="name">The parameter mask name. E.g. the name of another template (conditional node).</param>
        /// <param name="value">The value assigned to this parameter mask. Will be used as a flag for each parameter.</param>
        public void AddParameterMask(string name, string value)
        {
            DataContext.ParameterMasks.Add(name, value);
        }

        /// <summary>
        /// Removes a parameter mask at the given index from the available parameter mask list.
        /// </summary>
        /// <param name="index">The index to remove the parameter mask at.</param>
        public void RemoveParameterMask(int index)
        {
            DataContext.ParameterMasks.RemoveAt(index);
        }

        /// <summary>
        /// Clears the set parameter masks.
        /// </summary>
        public void ClearParameterMask()
        {
            DataContext.ParameterMasks.Clear();
        }

        /// <summary>
        /// Gets all parent <see cref="TestCaseNode"/> instances of this test case.
        /// </summary>
        /// <returns>the parent test cases</returns>
        public IList<TestCaseNode> GetAncestorTestCases()
        {
            // Returned in the order GetAncestors yields them. GetInheritedParameters reverses this
            // list before collecting ancestor parameters.
            return TestSuiteEntryHierarchy.GetAncestors(this).OfType<TestCaseNode>().ToList();
        }

        /// <summary>
        /// Gets all descendant test cases of this test case.
        /// </summary>
        /// <returns>all descendant test cases</returns>
        public IEnumerable<TestCaseNode> GetDescendantTestCases()
        {
            return TestSuiteEntryHierarchy.GetDescendants(this).OfType<TestCaseNode>();
        }

        /// <summary>
        /// Overwrites the instance of the current test case with the new inconsistent test case copy
        /// </summary>
        /// <param name="testCaseNodeCopy">The copy of the test case with new data and values </param>
        public void OverwriteInstanceContent(TestCaseNode testCaseNodeCopy)
        {
            // Takes over the settings and data of the copy while keeping this node's place in the
            // tree. The parent of the old data context is saved first because SetDataContext
            // replaces DataContext. Child test cases are relinked at the end so they inherit from
            // the new context.
            Comment = testCaseNodeCopy.Comment;
            Name = testCaseNodeCopy.Name;
            DataContext dataContextParent = null;
            if (DataContext != null)
            {
                dataContextParent = DataContext.Parent;
            }
            DataRange = testCaseNodeCopy.DataRange;
            ErrorBehavior = testCaseNodeCopy.ErrorBehavior;
            ReportLevel = testCaseNodeCopy.ReportLevel;
            WarnForUnboundVariables = testCaseNodeCopy.WarnForUnboundVariables;
            IsDataRangeActive = testCaseNodeCopy.IsDataRangeActive;
            // With a data source, a fresh context is built from the suite's cache for the same
            // connector id, and the copy's parameters and masks are copied into it. The range is
            // applied only when it is both active and valid.
            if (testCaseNodeCopy.DataContext != null && testCaseNodeCopy.DataContext.Source != null)
            {
                var dataCache = testCaseNodeCopy.TestSuite.DataConnectorManager.GetDataCacheByConnectorId(testCaseNodeCopy.DataContext.Source.Connector.Id);
                SetDataContext(dataCache);
                SetParameters(testCaseNodeCopy.DataContext.Parameters, this);
                SetParameterMasks(testCaseNodeCopy.DataContext.ParameterMasks, this);
                if(testCaseNodeCopy.IsDataRangeActive && testCaseNodeCopy.IsDataRangeValid)
                {
                    SetCurrentDataRange();
                }               
            }
            else
            {
                // Without a data source, the copy's DataContext object itself is taken over rather
                // than duplicated. The copy must have a context here, because the next step sets
                // its Parent.
                DataContext = testCaseNodeCopy.DataContext;
            }
            DataContext.Parent = dataContextParent;
            // Each child test case is relinked on its own. A failure on one child is logged and
            // the loop goes on with the rest.
            foreach (TestSuiteEntry child in Children)
            {
                try
                {
                    var child1 = child as TestCaseNode;
                    if (child1 != null)
                        child1.DataContext.Parent = DataContext;
                }
                catch (Exception ex)
                {
                    logger.Warn(() => $"Exception caught in {nameof(OverwriteInstanceContent)}. {ex}");
                }
            }
        }

        /// <summary>
        /// Writes only values that differ from the load defaults, so an unchanged node adds almost
        /// no attributes. The defaults checked here mirror the ones used by the XML constructor and
        /// HackSetDataContextAndOtherThings.
        /// </summary>
        void ISerializableToXmlNode.SerializeToXml(XmlNode node)
        {
            if (ReportLevel != ReportSettings.InheritReportLevel)
                node.Set(XmlAttributeNames.TestCaseNode.ReportLevel, ReportLevel);
            if (RunIterationCount > 1)
                node.Set(XmlAttributeNames.IterationCount, RunIterationCount);
            if (RunRetryCount > 0)
                node.Set(XmlAttributeNames.RetryCount, RunRetryCount);
            // An explicit value is written, except true on a root test case, which equals the
            // default effective value. So root false is written, root true is omitted, and a
            // nested true is written because it can override an ancestor's false.
            if(WarnForUnboundVariables.HasValue && !(IsRootTestCase && WarnForUnboundVariables.Value))
                node.Set(XmlAttributeNames.TestCaseNode.WarnUnboundVariables, WarnForUnboundVariables);
            // A root test case never writes an error behavior, and other nodes write it only when
            // it is not the default ContinueParentIteration.
            if (!IsRootTestCase && ErrorBehavior != ErrorBehavior.ContinueParentIteration)
                node.Set("errorbehavior", ErrorBehavior);
            // Range attributes appear only when the range is not the full range. The active flag
            // is written only inside this block and only when true, so a full range never stores
            // an active flag.
            if (DataRange != null && !DataRange.Equals(Core.Testing.DataRange.FullRange))
            {
                node.Set("minrange", DataRange.MinRange);
                node.Set("maxrange", DataRange.MaxRange);
                // The exact type is compared, so only a DataRangeSet instance adds the extra text
                // form that LoadDataRange parses back.
                if (DataRange.GetType() == typeof(DataRangeSet))
                { 
                    node.Set("datarangeset", DataRange.ToString());
                }
                if (IsDataRangeActive)
                {
                    node.Set("datarangeactive", IsDataRangeActive);
                }
            }
            if (DataContext != null && DataContext.Source != null)
            {
                // The connector is stored by name. Loading resolves it again with
                // GetDataCacheByConnectorName, so renaming a connector breaks the link.
                node.Set(XmlAttributeNames.TestCaseNode.DataSource, DataContext.Source.Connector.Name);
            }
            if (!CombinedModuleVariables)
            {
                // Only false is written, matching the default of true used on load.
                node.Set("combinedModuleVariables", CombinedModuleVariables);
            }
            SerializationHelper.AddParameterNodes(node, this);
            if(runCondition != null)
                ((ISerializableToXmlNode)runCondition).SerializeToXml(node);
        }

        void ISerializableCloneInfo.SerializeCloneInfo(XmlNode node)
        {
            // Only the check state travels with a clipboard copy. DeSerializeCloneInfo reads it
            // back and keeps the current state when the attribute is missing.
            node.Set("checkstate", CheckableEntry.CheckState);
        }

        void ISerializableCloneInfo.DeSerializeCloneInfo(XmlNode node, ITestSuiteEntryRoot owner)
        {
            // When owner is not null, parameter bindings that point at the id stored in the clip
            // are moved to this node's id by UpdateDataBindingsTestContainerId.
            CheckableEntry.SetCheckState(node.Get<CheckState>("checkstate", CheckableEntry.CheckState));

            // Container is already set. Relevant for pasting clip entry to another test suite
            if (owner != null)
            {
                // Data bindings if we pasted clip entry to another test suite
                UpdateDataBindingsTestContainerId(node);
            }
        }

        /// <summary>
        /// Creates a copy of this test case node including a copy of its owning test suite.
        /// </summary>
        /// <returns>a clone of this test case node</returns>
        internal TestCaseNode CreateCopyInclOwnerCopy()
        {
            // The whole owning suite is copied and the entry with the same Id is looked up in the
            // copy. This requires a TestSuite root, and the cast requires the found entry to be a
            // TestCaseNode.
            return (TestCaseNode)((ITestSuiteEntryRootInternal)TestSuite.CreateCopy()).EntryManager.Find(Id);
        }

        /// <inheritdoc />
        protected internal override string DoGetFactoryIdentifier()
        {
            // The returned key tells a test case apart from a smart folder, based on the runtime
            // type.
            return IsTestCase ? "testcase" : "smartfoldernode";
        }
        
        /// <summary>
        /// Hack for deserialization
        /// </summary>
        internal static class HackForDeSerialization
        {
            /// <summary>
            /// Runs after the XML constructor and before children are created. The data context is
            /// set first, then the data range and its active flag, the combine flag, the parameters
            /// and masks, and finally the run condition. If looking up the connector by name
            /// throws, the warning is logged and DataContext keeps its current value, null for a
            /// fresh node, so the parameters below are dropped.
            /// </summary>
            internal static void HackSetDataContextAndOtherThings(TestCaseNode tcn, XmlNode node, ITestSuiteEntryRoot owner)
            {
                // set data context / handling values before children are created (like module variable names)
                string datasourceName = node.Get<string>(XmlAttributeNames.TestCaseNode.DataSource, null);
                if (datasourceName != null)
                {
                    try
                    {
                        DataCache dataSourceCache = ((TestSuite)owner).DataConnectorManager.GetDataCacheByConnectorName(datasourceName);
                        // Passing Parent explicitly makes the nearest ancestor test case's context
                        // the parent of the new context.
                        tcn.SetDataContext(dataSourceCache, tcn.Parent);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => $"Setting the data context failed. {ex}");
                    }
                }
                else
                {
                    // A context with no cache is still created so that parameters have somewhere
                    // to be stored.
                    tcn.SetDataContext(null, tcn.Parent);
                }
                
                LoadDataRange(tcn, node);
                tcn.IsDataRangeActive = node.Get<bool>("datarangeactive", false);
                    
                // The loaded range is pushed into the context only when it is active and the
                // context accepts its bounds, as checked by IsDataRangeValid.
                if(tcn.IsDataRangeActive && tcn.IsDataRangeValid)
                {
                    tcn.SetCurrentDataRange();
                }                

                tcn.CombinedModuleVariables = node.Get<bool>("combinedModuleVariables", true);

                var parameterNode = default(XmlNode);
                if (node.HasChild(ParametersStr))
                {
                    parameterNode = node.Child(ParametersStr);
                }

                // Each param element supplies name, value and mask. If reading the mask attribute
                // throws, "False" is used, which matches what AddParameterNodes writes when a mask
                // is missing.
                if (parameterNode != null && parameterNode.Children != null)
                {
                    foreach (var param in parameterNode.Children)
                    {
                        //Get Name & Value attributes
                        string attributeName = param.Attributes["name"];
                        string attributeValue = param.Attributes["value"];
                        string attributeMask = "False";
                        try
                        {
                            attributeMask = param.Attributes["mask"];
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(() => $"Mask field is not present in the xml {ex}");
                            attributeMask = "False";
                        }
                        
                        // Parameters are kept only when a data context exists. This is the case
                        // when the no-source branch ran or the connector lookup succeeded.
                        if (tcn.DataContext != null)
                        {
                            tcn.DataContext.Parameters.Add(attributeName, attributeValue);
                            tcn.DataContext.ParameterMasks.Add(attributeName, attributeMask);
                        }
                    }
                }
                tcn.SetConditionFromNode(node);
            }
        }

        private ReportLevel GetEffectiveReportLevel()
        {
            // An explicit level wins. Otherwise the nearest ancestor TestCaseNode is asked
            // recursively, and Info is used when no ancestor decides. For example, child inherit,
            // parent inherit, grandparent Debug gives Debug; inherit all the way up gives Info.
            if (ReportLevel != ReportSettings.InheritReportLevel)
            {
                return ReportLevel;
            }

            TestCaseNode parentTestCase = null;
            for (TestSuiteEntry entry = Parent; entry != null; entry = entry.Parent)
            {
                parentTestCase = entry as TestCaseNode;
                if (parentTestCase != null)
                {
                    break;
                }
            }

            return parentTestCase != null ? parentTestCase.GetEffectiveReportLevel() : ReportLevel.Info;
        }

        private void InsertParameter(string name, string value, string mask, int index)
        {
            // The value and the mask are inserted at the same index so both lists stay aligned by
            // position.
            DataContext.Parameters.Insert(index, name, value);
            DataContext.ParameterMasks.Insert(index, name, mask);
        }

        /// <summary>
        /// Removes the name from both lists. The index returned comes from the mask removal,
        /// because the second call overwrites it, and UpdateBindingData uses it as the fallback
        /// position.
        /// </summary>
        private int RemoveParameter(string name)
        {
            int index;
            DataContext.Parameters.Remove(name, out index);
            DataContext.ParameterMasks.Remove(name, out index);
            return index;
        }

        /// <summary>
        /// The counter is always added to the original name and never chained. If "user" and
        /// "user1" exist, the result is "user2". With no data context, every name counts as unused
        /// and is returned unchanged.
        /// </summary>
        private string MakeUniqueParameterName(string name)
        {
            var uniqueName = name;
            int counter = 1;
            while (IsParameterNameUsed(uniqueName))
            {
                uniqueName = name + counter;
                counter++;
            }
            return uniqueName;
        }

        private bool IsParameterNameUsed(string name)
        {
            return DataContext != null && DataContext.Parameters.ContainsKey(name);
        }

        private IEnumerable<TestModuleLeaf> GetCurrentAndDescendantModules()
        {
            // Includes modules at any depth below this node, including those in setup, teardown
            // and nested test cases.
            return TestSuiteEntryHierarchy.GetCurrentAndDescendants(this).OfType<TestModuleLeaf>();
        }

        private IEnumerable<TestModuleLeaf> GetDescendantModules()
        {
            // Same walk without anything at or below the setup and teardown nodes.
            // RefreshDescendantModuleDataBindings uses it this way.
            return TestSuiteEntryHierarchy.GetDescendants(this)
                .Except(TestSuiteEntryHierarchy.GetCurrentAndDescendants(SetupNode))
                .Except(TestSuiteEntryHierarchy.GetCurrentAndDescendants(TearDownNode))
                .OfType<TestModuleLeaf>();
        }

        /// <summary>
        /// Gets or sets the run iteration count.
        /// </summary>
        [DisplayName("Iteration count")]
        public int RunIterationCount
        {
            get { return iterationCount; }
            set
            {
                // Values below 1, such as 0 or -3, become 1, so a node always runs at least once.
                if (value < 1)
                {
                    value = 1;
                }
                iterationCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the run retry count the user sees.
        /// </summary>
        [DisplayName("Retry count")]
        public string DisplayRetryCount
        {
            // The off value is shown as the off display string, and any other value as its number.
            get { return retryCount == Retry.RetryOffValue ? Retry.RetryOffDisplayString : retryCount.ToString(); }
            set
            {
                int iterations;
                // Numeric text goes through the clamping RunRetryCount setter. The off string is
                // matched without regard to case. Any other text leaves the count unchanged.
                if (int.TryParse(value, out iterations))
                {
                    RunRetryCount = iterations;
                }
                if (Retry.RetryOffDisplayString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    RunRetryCount = Retry.RetryOffValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the run retry count.
        /// </summary>
        [Browsable(false)]
        public int RunRetryCount
        {
            get { return retryCount; }
            set
            {
                // Anything below Retry.RetryOffValue becomes 0. The off value itself and all
                // values above it are stored as given.
                if (value < Retry.RetryOffValue)
                {
                    value = 0;
                }
                retryCount = value;
            }
        }

        /// <summary>
        /// Calculates the count of modules for progress report.
        /// </summary>
        /// <returns>0 if the test case node is disabled, otherwise the count of enabled modules in case of modules,
        /// enabled module could be part of a group of modules.</returns>
        internal int CalcModuleCount()
        {
            // Counts enabled modules among the direct children. It descends into setup, teardown
            // and smart folder nodes but not into plain nested test cases. For example, Setup(m1
            // on, m2 off), m3 on, SmartFolder(m4 on) and TestCase(m5 on) give 3.
            return CountModules(Children);
        }
        private int CountModules(IEnumerable<TestSuiteEntry> entries)
        {
            int moduleCount = 0;
            foreach (var child in entries)
            {
                var testModule = child as TestModuleLeaf;
                if (testModule != null && testModule.Enabled)
                {
                    moduleCount++;
                }
                if (child is SetupNode || child is TearDownNode || child is SmartFolderNode)
                {
                    moduleCount += CountModules(((TestSuiteEntryContainer)child).Children);
                }
            }

            return moduleCount;
        }
        #region IDataContainer Members
        
        /// <summary>
        /// Gets or sets a nullable value of type bool.
        /// </summary>
        [DisplayName("Warn for unbound variables")]
        [TypeConverter(typeof(WarnUnboundVariablesConverter))]
        public bool? WarnForUnboundVariables { get; set; }
        
        /// <summary>
        /// Gets or sets a data range for a data set related to a test case.
        /// </summary>
        [Browsable(false)]
        public bool IsDataRangeActive
        {
            // Also true whenever the data context was changed through the user API, whatever the
            // stored flag says.
            get { return isDataRangeActive || ModifiedViaUserApi; }
            set { isDataRangeActive = value; }
        }
        private bool isDataRangeActive = false;

        /// <summary>
        /// Gets or sets the data range for a data set related to the test case.
        /// </summary>
        [Browsable(false)]
        public DataRange DataRange
        {
            // A range set through the user API on the data context hides the stored one. The
            // setter still writes the backing field, and that value shows again once the flag is
            // cleared.
            get { return ModifiedViaUserApi ? DataContext.UserRange : dataRange; }
            set { dataRange = value; }
        }
        private DataRange dataRange = null;

        /// <summary>
        /// Gets a boolean flag indicating if the range is valid.
        /// </summary>
        [Browsable(false)]
        public bool IsDataRangeValid
        {
            // Valid means a context and a range both exist and the context returns no error text
            // for the range's minimum and maximum.
            get { return DataContext != null && DataRange != null && DataContext.GetDataRangeInvalidString(DataRange.MinRange, DataRange.MaxRange) == null; }
        }

        /// <summary>
        /// Gets a string indicating the ValidationMessage set of the data range.
        /// </summary>
        [Browsable(false)]
        public string DataRangeInvalidString
        {
            // Unlike IsDataRangeValid, this needs both DataContext and DataRange to be non-null.
            get { return DataContext.GetDataRangeInvalidString(DataRange.MinRange, DataRange.MaxRange); }
        }
        
        /// <summary>
        /// Gets the data context of the test case node.
        /// </summary>
        [Browsable(false)]
        public DataContext DataContext { get; private set; }
        /// <summary>
        /// Gets a dictionary of all parameter that live in the data context.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, string> Parameters { get { return (IDictionary<string, string>)DataContext?.Parameters ?? new Dictionary<string, string>(); } }

        /// <summary>
        /// Gets a dictionary of all parameter masks that live in the data context.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, string> ParameterMasks { get { return (IDictionary<string, string>)DataContext?.ParameterMasks ?? new Dictionary<string, string>(); } }

        /// <summary>
        /// Gets the data source of the test case node.
        /// </summary>
        [Browsable(false)]
        public DataConnector DataSource { get { return DataContext?.Source?.Connector; } }
        
        
        ITestSuiteEntryRoot IBindingProvider.Root
        {
            get { return Root; }
        }

        /// <summary>
        /// Always true for test case nodes.
        /// </summary>
        bool IBindingProvider.SupportsAutoGenerateDataSource { get { return true; } }
        
        /// <summary>
        /// The order is connector columns, then parameters inherited from ancestors (marked
        /// inherited), then this node's own parameters. Index numbering restarts at 0 for the
        /// inherited and the own group; connector entries keep their default Index. Each descriptor
        /// is filled with the module variables currently bound to it. A data context is required.
        /// </summary>
        IList<IDataSourceDescriptor> IBindingProvider.DataSources
        {
            get
            {
                List<IDataSourceDescriptor> ret = new List<IDataSourceDescriptor>();
                foreach (DataConnectorBindingInfo availableColumnName in DataContext.AvailableDataColumnNames)
                {
                    // A column whose full name differs from its plain name is flagged as renamed
                    // when its descriptor is built.
                    bool renaming = availableColumnName.FullName != availableColumnName.Name;
                    ret.Add(CreateDataSource(availableColumnName, renaming, DataSourceType.Connector));
                }

                var connectorColumnCount = ret.Count;

                int index = 0;
                foreach (var pair in InheritedParameterInfos)
                {
                    var dataSourceDescriptor = CreateDataSource(pair.Value, true, DataSourceType.Parameter);
                    dataSourceDescriptor.Index = index;
                    ret.Add(dataSourceDescriptor);
                    index++;
                }

                index = 0;
                foreach (var pair in ParameterInfos)
                {
                    var dataSourceDescriptor = CreateDataSource(pair.Value, false, DataSourceType.Parameter);
                    dataSourceDescriptor.Index = index;
                    ret.Add(dataSourceDescriptor);
                    index++;
                }

                // InheritedParameterInfos and ParameterInfos are built again on every read,
                // including the reads inside this log message.
                logger.Debug(() => $"{nameof(IBindingProvider)}.{nameof(IBindingProvider.DataSources)} for test case [{Name}]: {connectorColumnCount} connector column(s), {InheritedParameterInfos.Count} inherited parameter(s), {ParameterInfos.Count()} own parameter(s). {nameof(DataSource)}={DataSource?.Name ?? "<null>"}.");

                return ret;
            }
        }

        IList<IModuleVariableId> IBindingProvider.DataSinks
        {
            get
            {
                // Lists the variables of the modules in AllModules. The first loop adds available
                // variables without a duplicate check; the second adds bound variables only when
                // they are not already listed, which keeps bindings whose variable is no longer
                // available.
                List<IModuleVariableId> modVars = new List<IModuleVariableId>();                
                foreach (var testCaseNode in AllModules)
                {
                    foreach (var variable in testCaseNode.AvailableModuleVariables)
                    {
                        modVars.Add(variable);
                    }
                    
                    foreach (var variable in testCaseNode.DataBindingMap.Keys)
                    {
                        if (!modVars.Contains(variable))
                        {
                            modVars.Add(variable);
                        }
                    }
                }
                return modVars;
            }
        }

        [Browsable(false)]
        private bool ModifiedViaUserApi => DataContext != null && DataContext.ModifiedViaUserApi;

        [Browsable(false)]
        private bool CombinedModuleVariables { get; set; }

        [Browsable(false)]
        private IList<KeyValuePair<string, ParameterDataBindingInfo>> InheritedParameterInfos
        {
            // Built again on each read from all ancestor test cases.
            get { return GetInheritedParameters(); }
        }

        [Browsable(false)]
        private IEnumerable<KeyValuePair<string, ParameterDataBindingInfo>> ParameterInfos
        {
            // Built again on each read from this node's own parameters.
            get { return GetParameters(this); }
        }

        /// <summary>
        /// Starts at this node and walks up the tree. The first TestCaseNode with a value decides,
        /// and true is the default. For example, a node set to null under a parent set to false
        /// gives false.
        /// </summary>
        public bool GetEffectiveWarnUnbound()
        {
            for (TestSuiteEntry i = this; i != null; i = i.Parent)
            {
                var entryAsTestCaseNode = i as TestCaseNode;
                if (entryAsTestCaseNode != null)
                {
                    if(entryAsTestCaseNode.WarnForUnboundVariables.HasValue)
                        return entryAsTestCaseNode.WarnForUnboundVariables.Value;
                }
            }
            return true;
        }

        public int GetRangedDataRowCount()
        {
            // Gives 0 without a source and all rows while the range is inactive; otherwise the
            // range decides. For example, with 10 rows the range's CalcRowCount(10) is used. A
            // data context is required.
            if (DataContext.Source == null)
                return 0;
            
            if (!IsDataRangeActive)
                return DataContext.Source.Rows.Count;

            return DataRange.CalcRowCount(DataContext.Source.Rows.Count);
        }

        /// <summary>
        /// Builds a new context whose parent is the context of the nearest test case found from
        /// notYetSetParent, or from Parent when that is null. Non-empty parameter and mask lists of
        /// the old context are copied into the new one, and child contexts are relinked to it.
        /// </summary>
        public void SetDataContext(DataCache dataCache, TestSuiteEntryContainer notYetSetParent = null)
        {
            var testCaseNode = TestSuiteEntryHierarchy.GetParentTestCase(notYetSetParent ?? Parent);

            //Old parameters exist while switching between in case of multiple views of the same test suite.
            IndexedDictionary<string, string> oldParameters = null;
            IndexedDictionary<string, string> oldParameterMasks = null;
            if (DataContext != null && DataContext.Parameters.Count > 0)
            {
                oldParameters = DataContext.Parameters;
            }
            if (DataContext != null && DataContext.ParameterMasks.Count > 0)
            {
                oldParameterMasks = DataContext.ParameterMasks;
            }
            if (testCaseNode != null)
            {
                try
                {
                    // If building the context with this cache throws, the warning is logged and
                    // the node continues with a context without a source. The parent link and the
                    // parameters are still kept.
                    DataContext = new DataContext(dataCache, testCaseNode.DataContext);
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, "SetDataContext failed for test case [" + Name + "], connector [" + (dataCache?.Connector?.Name ?? "<null>") + "]. Continuing without a data source.");
                    DataContext = new DataContext(null, testCaseNode.DataContext);
                }
            }
            else
            {
                DataContext = new DataContext(dataCache, null);
            }

            foreach (var entry in Children)
            {
                var childTestCase = entry as TestCaseNode;
                if (childTestCase != null && childTestCase.DataContext != null)
                    childTestCase.DataContext.Parent = DataContext;
            }
            if (oldParameters != null)
            {
                SetParameters(oldParameters, this);
            }
            if (oldParameterMasks != null)
            {
                SetParameterMasks(oldParameterMasks, this);
            }
        }

        private static void SetParameters(IndexedDictionary<string, string> parameters, ITestContainer testCaseNode)
        {
            // Clear all parameters at their source don't ClearParameter(), called by HackSetDataContextAndOtherThings(), because this doesn't work for read only case!
            testCaseNode.DataContext.Parameters.Clear();

            // Entries are copied by position, so the order of the source list is kept.
            for (int i = 0; i < parameters.Count; i++)
            {
                testCaseNode.DataContext.Parameters.Add(parameters[i]);
            }
        }

        private static void SetParameterMasks(IndexedDictionary<string, string> parametermasks, ITestContainer testCaseNode)
        {
            // Clear all parameter masks at their source don't ClearParameterMask(), called by HackSetDataContextAndOtherThings(), because this doesn't work for read only case!
            testCaseNode.DataContext.ParameterMasks.Clear();

            // Entries are copied by position, which keeps masks in the same order as their
            // parameters.
            for (int i = 0; i < parametermasks.Count; i++)
            {
                testCaseNode.DataContext.ParameterMasks.Add(parametermasks[i]);
            }
        }

        private static void LoadDataRange(TestCaseNode tcn, XmlNode node)
        {
            // Missing bounds fall back to the full range's minimum and maximum.
            var minRange = node.Get<int>("minrange", Core.Testing.DataRange.FullRange.MinRange);
            var maxRange = node.Get<int>("maxrange", Core.Testing.DataRange.FullRange.MaxRange);
            tcn.DataRange = new Core.Testing.DataRange(minRange, maxRange);
            
            if (node.HasAttribute("datarangeset"))
            {
                // A range-set attribute replaces the simple range only when it parses. Otherwise
                // the minimum–maximum range loaded just above stays.
                var ranges = node.Get<string>("datarangeset", minRange + "-" + maxRange);
                tcn.DataRange = Core.Testing.DataRangeSet.TryParse(ranges) ?? tcn.DataRange;
            }
        }

        [Browsable(false)]
        public void SetRange(string range)
        {
            // Tries a simple range first, then a range set, and falls back to the full range when
            // neither parses.
            DataRange = Core.Testing.DataRange.TryParse(range) ?? (DataRange)(DataRangeSet.TryParse(range)) ?? Core.Testing.DataRange.FullRange;
        }

        public void SetCurrentDataRange()
        {
            // Pushes the current DataRange into the context, which needs a DataContext.
            DataContext.SetRangeInternal(DataRange);
        }

        public void RefreshDescendantModuleDataBindings()
        {
            // Modules under the setup and teardown nodes are excluded by GetDescendantModules.
            foreach (var module in GetDescendantModules())
            {
                module.RefreshDataBindingsTestSuiteChanged();
            }
        }

        #region IDataContainerInternal Members
        void IBindingProvider.Bind(IDataSourceDescriptor dataSourceDescriptor, IModuleVariableId moduleVariableId)
        {
            // Only the concrete descriptor and variable types are accepted; any other
            // implementation throws NotSupportedException.
            var bindingData = dataSourceDescriptor as BindingData;
            if (bindingData == null)
            {
                throw new NotSupportedException("Only BindingData instance allowed.");
            }

            var moduleVar = moduleVariableId as ModuleVarItem;
            if (moduleVar == null)
            {
                throw new NotSupportedException("Only ModuleVariableId instance allowed.");
            }

            Bind(bindingData, moduleVar);
        }

        void IBindingProvider.Unbind(IModuleVariableId moduleVariableId)
        {
            // Only ModuleVarItem is accepted; any other variable implementation throws
            // NotSupportedException.
            var moduleVar = moduleVariableId as ModuleVarItem;
            if (moduleVar == null)
            {
                throw new NotSupportedException("Only ModuleVariableId instance allowed.");
            }

            Unbind(moduleVar);
        }

        void IBindingProvider.SetDataContext(DataCache dataCache)
        {
            SetDataContext(dataCache);
        }

        DataContext IBindingProvider.GetDataContext()
        {
            return DataContext;
        }

        IDataSourceDescriptor IBindingProvider.AddNewDataSource(string name, string value)
        {
            // A null name throws. The name is made unique before use.
            if (name == null) throw new ArgumentNullException("name");
            
            name = MakeUniqueParameterName(name);
            var info = new ParameterDataBindingInfo(name, Id, this) { Value = value};
            // The parameter is stored only when a context exists, but a descriptor is returned
            // either way. This overload adds no mask, so on save the missing mask is written as
            // "False".
            if (DataContext != null && !DataContext.Parameters.ContainsKey(name))
            {
                AddParameter(name, value);
            }
            return new BindingData(info, false, DataSourceType.Parameter);
        }

        IDataSourceDescriptor IBindingProvider.AddNewDataSource(string name, string value, string mask)
        {
            // A null name throws, and the name is made unique first.
            if (name == null) throw new ArgumentNullException("name");

            name = MakeUniqueParameterName(name);
            var info = new ParameterDataBindingInfo(name, Id, this) { Value = value, Mask = mask};
            // The value and the mask are each added only when a context exists and the name is
            // missing from that list.
            if (DataContext != null && !DataContext.Parameters.ContainsKey(name))
            {
                AddParameter(name, value);
            }
            if (DataContext != null && !DataContext.ParameterMasks.ContainsKey(name))
            {
                AddParameterMask(name, mask);
            }
            return new BindingData(info, false, DataSourceType.Parameter);
        }
        
        IDataSourceDescriptor IBindingProvider.AddNewDataSource(string value)
        {
            // Creating a source from a value alone is not supported.
            throw new NotSupportedException();
        }
        
        void IBindingProvider.DeleteDataSource(IDataSourceDescriptor dataSourceDescriptor)
        {
            // The descriptor must be a BindingData. Only the parameter and its mask are removed;
            // module bindings that point to it are left as they are.
            RemoveBindingData((BindingData)dataSourceDescriptor);
        }

        void IBindingProvider.UpdateDataSource(IDataSourceDescriptor dataSourceDescriptor)
        {
            // A null descriptor throws. Otherwise its current name, value, mask and index replace
            // the entry stored under its original name.
            if (dataSourceDescriptor == null) throw new ArgumentNullException("dataSourceDescriptor");

            UpdateBindingData((BindingData)dataSourceDescriptor, dataSourceDescriptor.Name, dataSourceDescriptor.Value, dataSourceDescriptor.Mask, dataSourceDescriptor.Index);
        }
        #endregion IDataContainerInternal Members

        internal bool DataNameExists(IDataBindingInfo dataBindingInfo)
        {
            // Connector columns are checked first. An error while reading them is logged and
            // treated as no match, so inherited and own parameters are still checked.
            try
            {
                foreach (var availableDataName in DataContext.AvailableDataColumnNames)
                {
                    if (availableDataName.Equals(dataBindingInfo))
                        return true;
                }
            }
            catch (System.Exception ex)
            {
                logger.Warn("Error in DataContext.AvailableDataColumnNames. " + ex?.ToString());
            }

            foreach (var pair in InheritedParameterInfos)
            {
                if (pair.Value.Equals(dataBindingInfo))
                    return true;
            }

            foreach (var pair in ParameterInfos)
            {
                if (pair.Value.Equals(dataBindingInfo))
                    return true;
            }

            return false;
        }
        private IDataSourceDescriptor CreateDataSource(IDataBindingInfo info, bool inherited, DataSourceType type)
        {
            // The new descriptor's sinks are every module variable in AllModules bound to the same
            // info.
            var ret = new BindingData(info, inherited, type);
            foreach (var item in GetBoundModuleVariables(info))
            {
                ret.Sinks.Add(item);
            }
            return ret;
        }

        private IList<KeyValuePair<string, ParameterDataBindingInfo>> GetParameters(TestCaseNode testCaseNode)
        {
            var ret = new List<KeyValuePair<string, ParameterDataBindingInfo>>();
            // Each pair's key is the parameter value, not its name. The binding keeps the name and
            // the owning node's id, while the container passed in is always this node. For
            // example, user=admin in parent P gives ("admin", binding user owned by P).
            foreach (var pair in testCaseNode.DataContext.Parameters)
            {
                var bindingInfo = new ParameterDataBindingInfo(pair.Key, testCaseNode.Id.ToString(), this);
                var dataSourceInfo = new KeyValuePair<string, ParameterDataBindingInfo>(pair.Value, bindingInfo);
                ret.Add(dataSourceInfo);
            }
            return ret;
        }

        private IList<KeyValuePair<string, ParameterDataBindingInfo>> GetInheritedParameters()
        {
            var ret = new List<KeyValuePair<string, ParameterDataBindingInfo>>();
            // Ancestors are walked in the reverse of the order GetAncestorTestCases returns them.
            foreach (var testCase in GetAncestorTestCases().Reverse())
            {
                ret.AddRange(GetParameters(testCase));
            }
            
            return ret;
        }

        private void UpdateDataBindingDataName(IDataBindingInfo oldBindingInfo, IDataBindingInfo newBindingInfo)
        {
            // Renames the binding in this node's modules and in the modules of every descendant
            // test case, so every module that can see the parameter follows the new name.
            foreach (var module in AllModules)
            {
                module.UpdateDataName(oldBindingInfo, newBindingInfo);
            }

            foreach (var testCaseNode in GetDescendantTestCases())
            {
                foreach (var module in testCaseNode.AllModules)
                {
                    module.UpdateDataName(oldBindingInfo, newBindingInfo);
                }
            }
        }
        private void UpdateDataBindingsTestContainerId(XmlNode node)
        {
            // The id stored in the clip is compared with this node's id; when they match, nothing
            // changes.
            CaseInsensitiveString id = node.Get<CaseInsensitiveString>("id", null);
            if(id != null && id != Id)
            {
                foreach (var module in GetCurrentAndDescendantModules())
                {
                    var changeList = new Dictionary<ModuleVarItem, IDataBindingInfo>();
                    // For each module at or below this node, parameter bindings owned by the old
                    // id are replaced with bindings of the same name owned by this node.
                    foreach (var moduleVar in module.DataBindingMap.Keys)
                    {
                        ParameterDataBindingInfo bindingInfo = module.DataBindingMap[moduleVar] as ParameterDataBindingInfo;
                        if(bindingInfo != null)
                        {
                            if (bindingInfo.OwnerGuidString == id)
                            {
                                ParameterDataBindingInfo newBindingInfo =
                                    new ParameterDataBindingInfo(bindingInfo.Name, Id, this);
                                changeList.Add(moduleVar, newBindingInfo);
                            }
                        }
                    }

                    // Changes are collected first and written after the key loop ends, so the map
                    // is not changed while its keys are being enumerated.
                    foreach (var entry in changeList)
                    {
                        module.DataBindingMap[entry.Key] = entry.Value;
                    }
                }
            }
        }
        private ModuleVarItemList GetBoundModuleVariables(IDataBindingInfo dataBindingInfo)
        {
            ModuleVarItemList ret = new ModuleVarItemList();
            // Each module variable is added at most once, even when several modules map it to the
            // same source.
            foreach (var module in AllModules)
            {
                foreach (var dataBindingMap in module.DataBindingMap)
                {
                    if (!ret.Contains(dataBindingMap.Key))
                    {
                        if (dataBindingMap.Value.Equals(dataBindingInfo))
                        {
                            ret.Add(dataBindingMap.Key);
                        }
                    }
                }
            }
            return ret;
        }

		private void Unbind(ModuleVarItem moduleVar)
		{
		    // Removes the binding only from modules in AllModules that list the variable. Modules
		    // in nested test cases are not touched.
		    foreach (var module in AllModules)
		    {
		        if (module.AvailableModuleVariables.Contains(moduleVar))
		        {
		            module.RemoveDataBinding(moduleVar);
		        }
		    }
		}

        private void Bind(BindingData bindingData, ModuleVarItem moduleVar)
        {
            // Binds the variable in every module in AllModules that lists it, so one variable
            // shared by several modules gets the same source in each.
            foreach (var module in AllModules)
            {
                if (module.AvailableModuleVariables.Contains(moduleVar))
                {
                    module.AddDataBinding(moduleVar, bindingData.BindingInfo);
                }
            }
        }

        private void RemoveBindingData(IDataSourceDescriptor bindingData)
        {
            // Removes by the descriptor's current name from both the value list and the mask list.
            RemoveParameter(bindingData.Name);
        }

        private void UpdateBindingData(BindingData bindingData, string newName, string newValue, string newMask, int newIndex)
        {
            // Removal happens for any binding type, but only parameter bindings are inserted again
            // and renamed. For example, [a,b,c] updated b→x with index -1 gives [a,x,c], and
            // modules bound to b move to x.
            var oldIndex = RemoveParameter(bindingData.OriginalName);
            var insertAtPos = newIndex >= 0 ? newIndex : oldIndex;

            if (bindingData.BindingInfo is ParameterDataBindingInfo)
            {
                InsertParameter(newName, newValue, newMask, insertAtPos);

                var newBindingInfo = new ParameterDataBindingInfo(newName, bindingData.BindingInfo.OwnerGuidString, this);
                UpdateDataBindingDataName(bindingData.BindingInfo, newBindingInfo);
            }
        }
        #endregion

        /// <inheritdoc />
        public TestResult Run(DataContext parentDataContext, bool childSkip)
        {
            try
            {
                // Enters the pause section before running anything for this node.
                Recorder.PauseResumeServiceFactory.GetPauseResumeService().EnterPauseSection();

                // Monitors are told the result only when the run ends normally.
                var result = RunInternal(childSkip);

                ITestSuiteMonitorSink monitorSink;
                if (TestSuiteMonitorFactory.TryGetMonitorSink(out monitorSink))
                {
                    monitorSink.TestCaseFinished(this, result);
                }
                return result;
            }
            catch (Exception e) when (!ProcessAbortListener.IsUserAbortException(e))
            {
                string inThe = IsTestCase ? "test case" : "smart folder";
                ActivityStack.Current.ErrorMessage = $"An internal error occurred while executing the {inThe}. {e}";
                return TestResult.FailedStopped;
            }
            finally
            {
                // RunInternal changes the global minimum report level, so it is set back to the
                // parent test case's effective level when this node ends.
                ResetDataContext();
                var testCaseParent = TestSuiteEntryHierarchy.GetParentTestCase(Parent);
                if (testCaseParent != null)
                {
                    Report.MinimumReportLevel = testCaseParent.GetEffectiveReportLevel();
                }
            }
        }
        TestResult RunInternal(bool childSkip)
        {
            ResetDataContext();

            // A root test case always runs. Other nodes need the selected run configuration to
            // list them as active and are skipped otherwise.
            if (!IsRootTestCase && !TestSuite.rcm.SelectedRunConfig.ContainsActiveTestContainer(this))
            {
                return TestResult.Skipped;
            }

            // An empty source or a load failure ends the run here with its own activity and
            // result.
            var result = TryLoadDataFromSource();
            if (result != TestResult.Passed)
            {
                return result;
            }
            
            if (TestSuite.ReportSettings.selectedActions.Count > 0)
            {
                Report.FilterActions = TestSuite.ReportSettings.selectedActions;
            }
            else
            {
                // When no actions are selected, the filter is a one-entry list holding "None"
                // rather than an empty list.
                Report.FilterActions = new List<string> { "None" };
            }

            Report.MinimumReportLevel = GetEffectiveReportLevel();
            
            // Run iterations come first. When a data source also exists, each run iteration loops
            // over every data row, through CreateEntryContainer.
            if (RunIterationCount > 1)
            {
                return RunWithIterations(childSkip, IterationExecType.RunIteration);
            }

            if (DataContext?.Source != null)
            {
                return RunWithIterations(childSkip, IterationExecType.DataIteration);
            }
            // No Iterations needed
            return RunWithoutIterations(childSkip);
        }
        
        private void ResetDataContext()
        {
            // Only a context with a source is reset, which lets the next pass over the rows start
            // again.
            if (DataContext?.Source != null)
            {
                DataContext?.Reset(false);
            }
        }
        
        /// <summary>
        /// Runs this test case without any data or run iteration but runs the children without condition.
        /// </summary>
        /// <param name="childSkip">Are children skipped if so set skip to true</param>
        /// <returns></returns>
        TestResult RunWithoutIterations(bool childSkip)
        {
            TestResult result;
            // The retry helper wraps the whole attempt: condition check, activity and child run.
            // Because childSkip is a captured parameter, setting it to true in one attempt keeps
            // later attempts skipped.
            Retry retry = Retry.For(this);
            var retryResult = retry.Do(runRetry =>
            {
                Res<EvaluationResult, Error> evalResult;
                result = InferConditionResult(childSkip, out evalResult);
                // Parameter and mask snapshots are logged only when the node is neither skipped by
                // its parent nor by its own condition.
                using (var executeContainerActivity = ActivityContext.Begin(new TestContainerActivity(this,
                           evalResult, ActivityExecType.Execute, 1, string.Empty, runRetry,
                           LogDataOnBlockedTC(childSkip, result) ? new Dictionary<string, string>(DataContext.Parameters) : null,
                           LogDataOnBlockedTC(childSkip, result) ? new Dictionary<string, string>(DataContext.ParameterMasks) : null,
                           Comment)))
                {
                    // A condition evaluation error ends the attempt without running any children.
                    if (result == TestResult.FailedContinue)
                    {
                        return result;
                    }
                    childSkip = childSkip || result == TestResult.Skipped;
                    // A false condition still runs the children with skip set, so they are
                    // reported as ignored rather than left out.
                    result = RunChildren(childSkip, retryInfo: runRetry);

                    if (childSkip)
                    {
                        ActivityStack.Current.Status = ActivityStatus.Ignored;
                        return TestResult.Skipped;
                    }
                    ActivityStack.Current.Status = TestSuite.InferStatus(result);
                }
                return result;
            });
            return retryResult;
        }

        /// <summary>
        /// Runs a DataIteration
        /// </summary>
        /// <param name="childSkip">Are children skipped if so set skip to true</param>
        /// <param name="executeType">the executing type to execute the run</param>
        /// <returns>a TestResult</returns>
        TestResult RunWithIterations(bool childSkip,  IterationExecType executeType)
        {
            // The overall result starts at Skipped and is folded with each iteration's result.
            // Later iterations after a failure still run, but skipped, through the childSkip flag.
            TestResult overallResult = TestResult.Skipped;
            // A data iteration uses the ranged row count for its activity; a run iteration uses
            // RunIterationCount.
            int iterationCount = executeType == IterationExecType.DataIteration ? GetRangedDataRowCount() : RunIterationCount;

            using (var iterationLoopActivity =
                   ActivityContext.Begin(new TestEntryIterationContainerActivity(this,
                       Comment,
                       iterationCount,
                       executeType,
                       new Dictionary<string, string>(DataContext.Parameters),
                       new Dictionary<string, string>(DataContext.ParameterMasks))))
            {
                var iteration = 1;
                switch (executeType)
                {
                    case IterationExecType.DataIteration:
                        // The loop runs as long as the context moves to another row. A row's label
                        // value is used when it is not blank; otherwise the 1-based iteration
                        // number is used.
                        while (DataContext?.Next(false) ?? false)
                        {
                            string iterationlbl = !string.IsNullOrWhiteSpace(DataContext.CurrentLabelRowData)
                                ? DataContext.CurrentLabelRowData
                                : iteration.ToString();
                            RunIteration(ref childSkip, executeType, ref overallResult, iteration,
                                iterationlbl, DataContext.CurrentMaskedRowData,
                                DataContext.ParameterMasks);
                            iteration++;
                        }
                        break;
                    case IterationExecType.RunIteration:
                        for (iteration = 1; iteration <= iterationCount; iteration++)
                        {
                            RunIteration(ref childSkip, executeType, ref overallResult, iteration, iteration.ToString());
                            // Resetting after each run iteration lets the nested data iterations
                            // of the next pass start from the first row.
                            ResetDataContext();
                        }
                        break;
                    default:
                        throw new RanorexException($"Unexpected {nameof(IterationExecType)} : {executeType}");
                }
            }
            return overallResult;
        }

        private void RunIteration(ref bool childSkip, IterationExecType executeType, ref TestResult overallResult, int iteration, string iterationLabel, IDictionary<string, string> dataRow = null, IDictionary<string, string> parametermasksrow = null)
        {
            TestResult condTestResult;
            
            Res<EvaluationResult, Error> res;
            // The condition is checked once per iteration. When it passes,
            // CreateActivityAndRunChildren checks it again for its activity record.
            condTestResult = InferConditionResult(childSkip, out res);
            TestResult iterationResult;
            if (condTestResult != TestResult.FailedContinue)
            {
                // The cast maps by underlying value, so IterationExecType and ActivityExecType
                // must keep matching members.
                iterationResult = RunIteration(childSkip || condTestResult == TestResult.Skipped, (ActivityExecType)executeType, iteration, iterationLabel, dataRow, parametermasksrow);

            }
            else
            {
                iterationResult = condTestResult;
            }
            // InferResult may set childSkip, which makes the remaining iterations run as skipped.
            InferResult(ref overallResult, ref childSkip, iterationResult);
            ActivityStack.Current.Status = TestSuite.InferStatus(overallResult);
        }

        
        TestResult InferConditionResult(bool childSkip, out Res<EvaluationResult, Error> evalResult)
        {
            // Checked in this order: inherited skip gives Skipped; no condition or a disabled one
            // gives Passed; an evaluation error marks the current activity failed and gives
            // FailedContinue; a false result gives Skipped.
            if (childSkip)
            {
                evalResult = null;
                return TestResult.Skipped;
            }

            IConditionContainer conditionContainer = (IConditionContainer)this;
            if (conditionContainer != null && (!conditionContainer.HasCondition || !conditionContainer.IsConditionEnabled))
            {
                evalResult = null;
                return TestResult.Passed;
            }

            evalResult = ((ICondition)runCondition).Evaluate();

            if (evalResult.IsErr)
            {
                ActivityStack.Current.ErrorMessage = CoreResources.FailedToValidateCondition;
                logger.Info($"Failed to evaluate condition: {evalResult.Err.Value.Message}");
                ActivityStack.Current.Status = ActivityStatus.Failed;
                return TestResult.FailedContinue;
            }
            else if (!evalResult.Ok.Value.HasPassed)
            {
                return TestResult.Skipped;
            }
            
            return TestResult.Passed;
        }

        /// <summary>
        /// Runs a single iteration on the testcase itself.
        /// </summary>
        /// <param name="childSkip">Are children skipped if so set skip to true</param>
        /// <param name="iteration">iteration number</param>
        /// <param name="iterationLabel">iteration label name</param>
        /// <param name="dataRowOrParams">current data row</param>
        /// <param name="executeType">the executing type to execute the run</param>
        /// <returns>a TestResult</returns>
        TestResult RunIteration(bool childSkip, ActivityExecType executeType, int iteration, string iterationLabel, IDictionary<string, string> dataRowOrParams = null, IDictionary<string, string> parametermasks = null)
        {
            // Only a run iteration with a data source nests a full data-row loop. Everything else
            // creates one activity for the iteration.
            if (executeType == ActivityExecType.RunIteration && DataContext?.Source != null)
            {
                return CreateEntryContainer(iteration, childSkip);
            }
            return CreateActivityAndRunChildren(iteration, iterationLabel, childSkip, executeType, dataRowOrParams, parametermasks);
        }

        private TestResult CreateActivityAndRunChildren(int iteration, string iterationLabel, bool childSkip, ActivityExecType executeType, IDictionary<string, string> dataRowOrParams, IDictionary<string, string> parametermasks)
        {
            Retry retry = Retry.For(this);
            var retryResult = retry.Do(runRetry =>
            {
                TestResult result;
                Res<EvaluationResult, Error> evalResult;
                result = InferConditionResult(childSkip, out evalResult);
                TestContainerActivity iterationActivity;
                // The activity is stored in the cache field so that Status reports this latest
                // iteration.
                activity = iterationActivity = new TestContainerActivity(this, evalResult, executeType,
                    iteration, iterationLabel, runRetry,
                    LogDataOnBlockedTC(childSkip, result) ? dataRowOrParams : null,
                    LogDataOnBlockedTC(childSkip, result) ? parametermasks : null, null);

                using (ActivityContext.Begin(iterationActivity))
                {
                    // Children run with skip when either the parent skipped or the condition was
                    // false. A parent skip reports the iteration as ignored and returns Skipped.
                    result = RunChildren(childSkip || result == TestResult.Skipped, runRetry);
                    if (childSkip)
                    {
                        ActivityStack.Current.Status = ActivityStatus.Ignored;
                        return TestResult.Skipped;
                    }
                    ActivityStack.Current.Status = TestSuite.InferStatus(result);
                }

                return result;
            });
            return retryResult;
        }

        private bool LogDataOnBlockedTC(bool childSkip, TestResult condTestResult)
        {
            // True only when neither the parent nor this node's condition caused a skip.
            return !childSkip && !(condTestResult == TestResult.Skipped);
        }

        private TestResult CreateEntryContainer(int iteration, bool childSkip)
        {
            TestResult result;

            // The container activity groups one run iteration, and every data row runs inside it.
            using (ActivityContext.Begin(new TestEntryContainerActivity(iteration, ActivityExecType.RunIteration, this, null)))
            {
                result = RunWithIterations(childSkip, IterationExecType.DataIteration);

                if (childSkip)
                {
                    ActivityStack.Current.Status = ActivityStatus.Ignored;
                    return TestResult.Skipped;
                }

                ActivityStack.Current.Status = TestSuite.InferStatus(result);
            }
            return result;
        }

        /// <summary>
        /// Runs all children of the test case node.
        /// </summary>
        /// <returns>The overall result of the children run.</returns>
        private TestResult RunChildren(bool childSkip, RetryInfo retryInfo)
        {
            ITestSuiteMonitorSink monitorSink;
            if (TestSuiteMonitorFactory.TryGetMonitorSink(out monitorSink))
            {
                monitorSink.TestCaseIterationStarted(this, retryInfo);
            }

            // Setup runs first, and its skip and teardown-pending flags carry into the main
            // children. Teardown gets the original childSkip, so it still runs after a child
            // failed, but not when the whole node was skipped by its parent.
            bool tearDownPending = false;
            var skip = childSkip;
            var result = RunSetupContainer(ref skip, ref tearDownPending);
            result = RunChildren(Children.Where(c => !(c is SetupNode) && !(c is TearDownNode)).ToList(), result, ref skip, ref tearDownPending);
            
            ActivityStack.Current.Status = TestSuite.InferStatus(result);
            result = RunTeardownContainer(result, childSkip);

            ITestSuiteMonitorSink monitorSink1;
            if (TestSuiteMonitorFactory.TryGetMonitorSink(out monitorSink1))
            {
                monitorSink1.TestCaseIterationEnded(this, result, retryInfo);
            }
            return result;
        }

        private TestResult RunChildren(IEnumerable<TestSuiteEntry> entries, TestResult overallResult, ref bool childSkip, ref bool tearDownPending)
        {
            // After a FailedStopped, the pending flag skips the remaining groups and returns the
            // result as it is.
            if (tearDownPending)
            {
                return overallResult;
            }

            foreach (var entry in entries)
            {
                var runnable = entry as IRunnable;
                if (runnable != null)
                {
                    // Every child gets this node's data context and the current skip flag. Later
                    // children after a failure are still called, with skip set.
                    var testResult = runnable.Run(DataContext, childSkip);
                    overallResult = TestSuite.InferResult(overallResult, testResult, entry);
                    ActivityStack.Current.Status = TestSuite.InferStatus(overallResult);

                    // Skip is set for later children after a stopped overall result, after a
                    // failed child test case whose behavior is ContinueParent, and after a failed
                    // module or module container.
                    if (overallResult == TestResult.FailedStopped)
                    {
                        childSkip = true;
                    }

                    if (testResult == TestResult.Failed && entry is TestCaseNode &&
                        ((TestCaseNode)entry).ErrorBehavior == ErrorBehavior.ContinueParent)
                    {
                        childSkip = true;
                    }

                    if (entry is TestModuleLeaf || entry is ITestSuiteModuleContainer)
                    {
                        if (testResult == TestResult.Failed)
                        {
                            childSkip = true;
                        }
                    }

                    if (testResult == TestResult.FailedStopped)
                    {
                        overallResult = TestResult.FailedStopped;
                        tearDownPending = true;
                        childSkip = true;
                    }
                }
            }

            // When this node's behavior is Stop, a Failed total becomes FailedStopped.
            if (overallResult == TestResult.Failed && ErrorBehavior == ErrorBehavior.Stop)
            {
                overallResult = TestResult.FailedStopped;
            }

            return overallResult;
        }

        private TestResult RunSetupContainer(ref bool childSkip, ref bool tearDownPending)
        {
            // A missing setup node gives Skipped, which TestSuite.InferResult folds like an empty
            // start.
            if (!HasSetupNode())
                return TestResult.Skipped;

            return RunChildren(SetupNode.ToEnumerable(), TestResult.Skipped, ref childSkip, ref tearDownPending);
        }

        private TestResult RunTeardownContainer(TestResult overallResult, bool childSkip)
        {
            // Teardown is left out when there is no teardown node, when the run was aborted, or
            // when this node was skipped by its parent. The teardown node itself always runs
            // unskipped.
            if (HasTearDownNode() && !TestSuiteRunner.RunAborted && !childSkip)
            {
                var teardownNode = TearDownNode;
                var testResult = teardownNode.Run(DataContext, childSkip: false);
                overallResult = TestSuite.InferResult(overallResult, testResult, teardownNode);
            }

            if (overallResult == TestResult.Failed && ErrorBehavior == ErrorBehavior.Stop)
            {
                overallResult = TestResult.FailedStopped;
            }
            return overallResult;
        }

        private TestResult TryLoadDataFromSource()
        {
            // A node without a data source passes straight through.
            var sourceName = DataContext?.Source?.Connector.Name;
            if (sourceName == null)
            {
                return TestResult.Passed;
            }

            try
            {
                var interval = PerfInterval.Start();
                try
                {
                    // The load time is traced even when loading throws, because the trace call
                    // sits in the finally block.
                    DataContext.Source.Load();
                }
                finally
                {
                    interval.Stop();
                    PerfTracing.TraceMisc(interval, "datasource-load", sourceName);
                }

                // A source that loads but has no rows produces a warning activity and skips the
                // node.
                if (DataContext.Source.Rows.Count == 0)
                    return PushEmptyDataSourceWarningOntoStack();

                return TestResult.Passed;
            }
            catch (Exception ex) when (!ProcessAbortListener.IsUserAbortException(ex))
            {
                // A load failure is recorded on a failed activity and gives Failed, or
                // FailedStopped when the behavior is Stop.
                return PushFailedDataRowsActivityOntoStack(ex);
            }
        }

        private TestResult PushEmptyDataSourceWarningOntoStack()
        {
            // Uses iteration 0 and empty retry info, and logs the current parameters and masks.
            using (ActivityContext.Begin(activity = new TestContainerActivity(this, null, ActivityExecType.Execute, 0,
                       string.Empty, RetryInfo.Empty,
                       new Dictionary<string, string>(DataContext.Parameters),
                       new Dictionary<string, string>(DataContext.ParameterMasks),
                       Comment)))
            {
                ActivityStack.Current.ErrorMessage =
                    "Warning: The data source is valid but contains zero data rows";
                ActivityStack.Current.Status = ActivityStatus.Ignored;
                return TestResult.Skipped;
            }
        }

        private TestResult PushFailedDataRowsActivityOntoStack(Exception ex)
        {
            // Records the full exception message on an activity with iteration 0, then ends that
            // activity before the result is chosen.
            using (ActivityContext.Begin(activity = new TestContainerActivity(this, null, ActivityExecType.Execute, 0,
                       string.Empty, RetryInfo.Empty,
                       new Dictionary<string, string>(DataContext.Parameters),
                       new Dictionary<string, string>(DataContext.ParameterMasks),
                       Comment)))
            {
                ActivityStack.Current.ErrorMessage =
                    "Failed to get rows from data source: " + ExceptionHelper.GetExceptionFullMessage(ex);
                ActivityStack.Current.Status = ActivityStatus.Failed;
            }

            return ErrorBehavior != ErrorBehavior.Stop ? TestResult.Failed : TestResult.FailedStopped;
        }

        private void InferResult(ref TestResult overallResult, ref bool iterSkip, TestResult childResult)
        {
            // A Failed iteration under either Continue behavior makes the total Failed. Under
            // Stop, or with any FailedStopped, the total becomes FailedStopped. Both cases skip
            // the remaining iterations, and the last line still folds the child result in.
            if(childResult == TestResult.Failed)
            {
                if (ErrorBehavior == ErrorBehavior.ContinueParentIteration || ErrorBehavior == ErrorBehavior.ContinueParent)
                {
                    overallResult = TestResult.Failed;
                    ActivityStack.Current.Status = TestSuite.InferStatus(overallResult);
                    iterSkip = true;
                }
            }

            if (childResult == TestResult.Failed && ErrorBehavior == ErrorBehavior.Stop || childResult == TestResult.FailedStopped)
            {
                overallResult = TestResult.FailedStopped;
                ActivityStack.Current.Status = TestSuite.InferStatus(overallResult);
                iterSkip = true;
            }

            overallResult = TestSuite.InferResult(overallResult, childResult, null);
            // The status is set from the child's result here. RunIteration then sets it again from
            // the overall result.
            ActivityStack.Current.Status = TestSuite.InferStatus(childResult);
        }
        
        static class SerializationHelper
        {
            internal static void AddParameterNodes(XmlNode node, ITestContainer testCaseNode)
            {
                // Nothing is written when there are no parameters. Otherwise each non-null name
                // becomes a param element with its value, or an empty string if missing, and its
                // mask, or "False" if missing.
                if (testCaseNode.DataContext != null && testCaseNode.DataContext.Parameters.Count > 0)
                {
                    XmlNode paramListNode = node.AddElement(ParametersStr);
                    for (int i = 0; i < testCaseNode.DataContext.Parameters.Count; i++)
                    {
                        var parameterName = testCaseNode.DataContext.Parameters[i].Key;
                        if (parameterName != null)
                        {
                            XmlNode paramNode = paramListNode.AddElement("param");
                            paramNode.Set("name", parameterName);

                            string parameterValue;
                            var nameForValue = testCaseNode.DataContext.Parameters.TryGetValue(parameterName, out parameterValue) ? parameterValue : string.Empty;
                            paramNode.Set("value", nameForValue);
                            
                            string parameterMask;
                            var nameForMask = testCaseNode.DataContext.ParameterMasks.TryGetValue(parameterName, out parameterMask) ? parameterMask : "False";
                            paramNode.Set("mask", nameForMask);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Element name shared by writing in AddParameterNodes and reading in
        /// HackSetDataContextAndOtherThings.
        /// </summary>
        internal const string ParametersStr = "parameters";

        /// <summary>
        /// Backing field for RunRetryCount and DisplayRetryCount. It starts at 0 retries.
        /// </summary>
        private int retryCount;
    }
}
