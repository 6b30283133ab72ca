/*
 * Reads summary values from a test run's XML report file: end time stamp, whether the run was a
 * test suite or standalone, the result, and the error message. The constructor checks once that
 * the file exists, and each Parse method then previews its own attribute or element from that file
 * separately. ParseResultType also stores the raw result text in ResultTypeString and reports a
 * Success with a nonzero total error count as Failed.
 */
using System;
using System.IO;
using System.Xml.XPath;
using Ranorex.Common.Types;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    internal class TestResultParser
    {
        internal const string TelemetryTestSuiteName = "TestSuite";
        internal const string TelemetryStandaloneName = "Standalone";

        readonly Common.Types.AbsoluteFilePath fileName;

        public TestResultParser(Common.Types.AbsoluteFilePath fileName)
        {
            if (fileName == null) throw new ArgumentNullException(nameof(fileName));
            if (!File.Exists(fileName.Value)) throw new FileNotFoundException(fileName.Value);
            this.fileName = fileName;
        }

        public string ParseEndTimeStamp()
        {
            return XmlTools.PreviewXmlAttribute(fileName.Value, new PreviewXmlData("activity", "endtime"));

        }
        
        public string ParseExecutionTypeName()
        {
            // The filter accepts only the value "test-suite", so a null preview means the run is
            // reported as standalone.
            if (XmlTools.PreviewXmlAttribute(fileName.Value,
                    new PreviewXmlData("activity", "type", (string str, out string type) =>
                {
                    type = null;
                    if (str ==  "test-suite")
                    {
                        type = str;
                        return true;
                    }

                    return false;
                })) == null)
            {
                return TelemetryStandaloneName;
            }
            else
            {
                return TelemetryTestSuiteName;
            }
        }
        
        public string ResultTypeString { get; private set; } = null;
        public ActivityStatus? ParseResultType()
        {
            ResultTypeString = XmlTools.PreviewXmlAttribute(fileName.Value, new PreviewXmlData("activity","result"));

            // A missing or unknown result yields null, and ResultTypeString keeps the raw text.
            if (!Enum.TryParse(ResultTypeString, out ActivityStatus resType))
                return null;

            //check for failed asserts
            if (resType == ActivityStatus.Success && int.TryParse(XmlTools.PreviewXmlAttribute(fileName.Value, new PreviewXmlData("activity","totalerrorcount")), out int parsedValue) && parsedValue != default(int))
            {
                // For example, result "Success" with totalerrorcount "2" becomes Failed, while "0"
                // or an unparsable count keeps Success.
                resType = ActivityStatus.Failed;
                ResultTypeString = resType.ToString();
            }

            return resType;
        }

        public string ParseErrorMessage()
        {
            return XmlTools.PreviewXmlElement(fileName.Value, "errormessage");
        }
    }
}
