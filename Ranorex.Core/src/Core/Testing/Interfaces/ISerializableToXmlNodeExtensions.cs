/*
 * Serializes any ISerializableToXmlNode into a fresh document rooted at the test suite document
 * element and returns it as multiline XML text.
 */
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Interfaces
{
    internal static class ISerializableToXmlNodeExtensions
    {
        public static string ToXml(this ISerializableToXmlNode node)
        {
            XmlDoc doc = new(XmlNodeNames.TestSuite.TestSuiteDoc);
            node.SerializeToXml(doc);
            return doc.ToXmlString(XmlFormattingMode.Multiline);
        }
    }
}
