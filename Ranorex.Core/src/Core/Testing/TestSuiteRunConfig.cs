using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
#if OPENREPORT
    /// <include file="Api.xml" path="Ranorex/Core/Testing/TestSuiteRunConfig/TestSuiteRunConfig/*" />
#else
    /// <exclude/>
#endif
    public class TestSuiteRunConfig : IComparable<TestSuiteRunConfig>
    {
        private readonly TestSuite                               testSuite;
        private          string                                  name;

#if !VBA_EXPORT
        /// <include file="Api.xml" path="Ranorex/Core/Testing/TestSuiteRunConfig/TestContainers/*" />
#endif
        public SortedList<CaseInsensitiveString, CaseInsensitiveString> TestContainers { get; } = new SortedList<CaseInsensitiveString, CaseInsensitiveString>();

        /// <exclude/>
        internal Opt<TestCaseNode> TestCaseSingleRun { get; private set; } = Opt<TestCaseNode>.None;

        /// <exclude/>
        public TestSuiteRunConfig(string name, TestSuite testSuite)
        {
            Name           = name;
            this.testSuite = testSuite;
            EntryManager.Values.OfType<ICheckableEntryHost>()
                        .Where(h => h.CheckableEntry.CheckState != CheckState.Unchecked)
                        .ForAll(h => AddTestContainer(h.Id));
        }

        /// <exclude/>
        public TestSuiteRunConfig(XmlNode node, TestSuite testSuite)
        {
            name           = node.Get("name", string.Empty);
            this.testSuite = testSuite;
            var children = node.Children;
            if (children == null) return;
            children.Where(c => c.HasAttribute("id"))
                    .Select(c => c.Get<CaseInsensitiveString>("id"))
                    .Where(id => EntryManager.ContainsKey(id) && EntryManager[id] is ICheckableEntryHost)
                    .ForAll(id => AddTestContainer(id));
        }

        /// <exclude/>
        internal static TestSuiteRunConfig CreateEmptyTestSuiteRunConfig(string name, TestSuite testSuite)
        {
            var result = new TestSuiteRunConfig(name, testSuite);
            result.TestContainers.Clear();
            return result;
        }

#if !VBA_EXPORT
        /// <include file="Api.xml" path="Ranorex/Core/Testing/TestSuiteRunConfig/Name/*" />
#endif
        public string Name
        {
            get => name;
            set
            {
                var fixedName = value ?? string.Empty;
                name = GetRunConfigFixName(fixedName);
            }
        }

        /// <exclude/>
        public static string GetRunConfigFixName(string name)
        {
            return StringTools2.FixName(name, false, "");
        }

#if !VBA_EXPORT 
        /// <include file="Api.xml" path="Ranorex/Core/Testing/TestSuiteRunConfig/AddTestContainer/*" /> 
#endif
        public void AddTestContainer(CaseInsensitiveString testContainerId)
        {
            if (!TestContainers.ContainsKey(testContainerId))
                TestContainers.Add(testContainerId, testContainerId);
        }

        /// <exclude/>
        public TestSuiteRunConfig CreateCopy()
        {
            var copyXmlNode = new XmlNode("copy");
            return new TestSuiteRunConfig(GetXMLNode(copyXmlNode), testSuite);
        }

        /// <exclude/>
        public void RefreshCheckStates()
        {
            testSuite.GetAllTestSuiteEntries().OfType<ICheckableEntryHost>().ForAll(h => h.CheckableEntry.SetCheckState(CheckState.Unchecked));
            TestContainers.Keys.Select(id => EntryManager.Find(id)).OfType<ICheckableEntryHost>().ForAll(h =>
                                                                                                         {
                                                                                                             h.CheckableEntry.SetCheckState(CheckState.Checked);
                                                                                                             TestSuiteEntryCheckState.NotifyCheckStateToAncestors(h as TestSuiteEntryContainer);
                                                                                                         });
        }

        /// <exclude/>
        public bool ContainsActiveTestContainer(ITestContainer testContainer)
        {
            return EntryManager.ContainsKey(testContainer.Id) && TestContainers.ContainsKey(testContainer.Id);
        }

        /// <exclude/>
        public IList<ITestContainer> GetActiveTestContainers()
        {
            return EntryManager.Values.OfType<ITestContainer>().Where(tc => TestContainers.ContainsKey(tc.Id)).ToList();
        }

        /// <exclude/>
        public XmlNode GetXMLNode(XmlNode parent)
        {
            var xmlNode = parent.CreateElement("testconfiguration");
            xmlNode["name"] = Name;

            TestContainers.Select(kvp => EntryManager.Find(kvp.Key)).OfType<ICheckableEntryHost>().OrderBy(n => n.Id).ForAll(h => xmlNode.AddChild(h.CheckableEntry.GetRunXMLNode(xmlNode)));

            return xmlNode;
        }

        private FlatEntryListByIdManager EntryManager => ((ITestSuiteEntryRootInternal)testSuite).EntryManager;
        
        /// <exclude/>
        public override string ToString()
        {
            return Name;
        }

        /// <exclude/>
        public int CompareTo(TestSuiteRunConfig other)
        {
            return string.Compare(Name, other?.Name);
        }

        /// <exclude/>
        internal void RunningSingleContainer(TestCaseNode testContainer)
        {
            AddTestContainer(testContainer.Id);
            TestCaseSingleRun = Opt.From(testContainer);
        }
    }
}
