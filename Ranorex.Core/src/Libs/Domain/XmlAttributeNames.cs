/*
 * Holds the lowercase attribute names read and written in the XML documents, as compile-time
 * constants grouped by the kind of node that carries them. The top-level names serve several node
 * kinds, and each nested class serves one node kind or settings block. Const values are copied
 * into calling assemblies when they compile, so changing a value here needs those callers rebuilt.
 * A changed value also no longer matches attributes stored under the old name.
 */
namespace Ranorex.Libs.Domain
{
    /// <summary>
    /// Attribute names of the XML files (test suite, module groups, recordings, repositories).
    /// </summary>
    public static class XmlAttributeNames
    {
        public const string Name = "name";
        public const string Id = "id";
        public const string OwnerId = "ownerid";
        public const string IterationCount = "iterationcount";
        public const string RetryCount = "retrycount";
        public const string RxVersion = "rxversion";
        /// <summary>
        /// An alias of RxVersion with the same value; XmlNodeExtensions.AddRxVersionAttribute
        /// writes the product version under this name.
        /// </summary>
        public const string RxVersionAttributeName = RxVersion;

        public static class TestCaseNode
        {
            /// <summary>
            /// The same string is also an element name in XmlNodeNames.DataConnectorManager; here
            /// it is used as an attribute of a test case node.
            /// </summary>
            public const string DataSource = "datasource";
            public const string ReportLevel = "reportlevel";
            public const string WarnUnboundVariables = "warnunboundvariables";
        }

        public static class TestModuleLeaf
        {
            public const string Ref = "ref";
            public const string DataSourceId = "datasourceid";
            public const string VariableId = "variableid";
        }

        public static class ModuleGroupNode
        {
            public const string VariableRef = "variableref";
        }

        public static class Conditions
        {
            public const string Comparison = "comparison";
            public const string Enabled = "enabled";
        }

        public static class ValueSources
        {
            /// <summary>
            /// Holds the same string as the top-level Id, so both constants address one attribute
            /// name.
            /// </summary>
            public const string IdAttr = "id";
            public const string DataNameAttr = "dataname";
            public const string BindingTypeAttr = "bindingtype";
        }

        public static class ReportSettings
        {
            public const string ReportDirectory = "reportdirectory";
            public const string ReportFormatString = "reportformatstring";
            public const string ReportTemplateFolder = "reporttemplatefolder";
            public const string ReportDescription = "reportdescription";
            public const string OverwriteFile = "overwritefile";
            public const string IncludeImages = "includeimages";
            public const string IncludeRecordings = "includerecordings";
            public const string ShowTestData = "showtestdata";
            public const string FilterSuccess = "filtersuccess";
            public const string FilterFailed = "filterfailed";
            public const string FilterBlocked = "filterblocked";
            public const string CreadeSingleReportPDF = "createsinglereportpdf";
            public const string SingleReportPDFDirectory = "singlereportpdfdirectory";
            public const string CreateIndividualReportPDF = "createindividualreportpdf";
        }
    }
}
