/*
 * Runs a compiled XSLT over an XML document and returns the output as a string.
 */
using System.Text;
using System.Xml;

namespace Ranorex.Core.Utils.Xml
{
    internal static class XslTransformationHelpers
    {
        internal static string ApplyTransformation(XmlDocument xmlDocument, System.Xml.Xsl.XslCompiledTransform xslt, System.Xml.Xsl.XsltArgumentList xsltArguments = null)
        {
            var sb = new StringBuilder();
            // Fragment conformance lets the output have several top-level nodes or bare text.
            var settings = new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment };

            using (var writer = XmlWriter.Create(sb, settings))
            {
                var xslArgumentList = xsltArguments ?? new System.Xml.Xsl.XsltArgumentList();
                xslt.Transform(xmlDocument, xslArgumentList, writer);
                // Flushes before reading the builder, since the return happens before the writer
                // is disposed.
                writer.Flush();
                return sb.ToString();
            }
        }
    }
}
