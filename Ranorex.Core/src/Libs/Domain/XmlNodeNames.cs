/*
 * Holds the element names of the XML documents as constants grouped by document or section, plus
 * the set of names a test suite entry may have. That set is a HashSet with the default comparer,
 * so lookups are ordinal and case-sensitive: "testcase" is found, "TestCase" is not. It is exposed
 * as IEnumerable, yet LINQ Contains on it still uses the HashSet lookup rather than a linear scan.
 * A changed value here no longer matches elements stored under the old name.
 */
using System.Collections.Generic;

namespace Ranorex.Libs.Domain
{
    /// <summary>
    /// Element names of the XML files (test suite, module groups, recordings, repositories).
    /// </summary>
    public static class XmlNodeNames
    {
        public const string Description = "description";

        /// <summary>Element names of the entries of a test suite.</summary>
        public static readonly IEnumerable<string> ValidTestSuiteEntryNames = new HashSet<string>
        {
            "testcase", "smartfoldernode", "simplefolder", "testmodule", "setup", "teardown",
            "modulegroupdef", "modulegroup", "testsuite", "modulegroups"
        };

        public static class TestSuite
        {
            public const string TestSuiteDoc = "testsuitedoc";
            public const string TestSuiteEntryHiearchy = "testsuiteentryhierarchy";
            public const string FlatListOfChildren = "flatlistofchildren";
            public const string ChildHierarchy = "childhierarchy";
            public const string References = "references";
            public const string Reference = "reference";
            public const string TestConfigurations = "testconfigurations";
        }

        public static class ModuleGroupTable
        {
            public const string ModuleGroupTableDoc = "modulegroupdoc";
        }

        public static class RecordTable
        {
            public const string RecordTableDoc = "recordtable";
        }

        public static class ElementRepository
        {
            public const string Repository = "repository";
        }

        public static class TestModuleLeaf
        {
            public const string Variable = "variable";
        }

        public static class Conditions
        {
            public const string ConditionGroup = "conditiongroup";
            public const string Condition = "condition";
            public const string LValue = "lvalue";
            public const string RValue = "rvalue";
        }

        public static class ValueSources
        {
            public const string DataValueSourceNode = "datavaluesource";
            public const string DataBindingNode = "databinding";
        }

        public static class DataConnectorManager
        {
            /// <summary>
            /// Has the same string as the datasource attribute in XmlAttributeNames.TestCaseNode;
            /// here it names an element instead.
            /// </summary>
            public const string DataSource = "datasource";
            public const string File = "file";
            public const string ColumnName = "columnname";
            public const string LabelColumn = "labelcolumn";
            public const string MaskedColumns = "maskedcolumns";
            public const string ConnectionString = "connectionstring";
            public const string Provider = "provider";
            public const string DialogDataSource = "dialogdatasource";
            public const string Query = "query";
        }
    }
}
