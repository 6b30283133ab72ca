/*
 * Loads and saves XmlDoc files and offers node helpers. These read attributes with an empty
 * fallback, stamp the version attribute from UpgraderVersions and set attributes only when absent.
 * They also derive a GUID from a node and its ancestry.
 */
using System;
using System.IO;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal static class XmlHelper
    {
        public static XmlDoc GetXmlFromFilePath(AbsoluteFilePath filePath)
        {
            string filePathStr = filePath.ToString();
            // Checking existence first gives a plain Exception naming the path instead of a
            // FileStream error.
            if (!File.Exists(filePathStr))
                throw new Exception($"File {filePath} does not exist");

            // The stream is disposed when the using block exits, so XmlDoc must read everything it
            // needs inside its constructor.
            using (var myStream = new FileStream(filePathStr, FileMode.Open, FileAccess.Read, FileShare.Read))
                return new XmlDoc(myStream, true);
        }

        public static void WriteXmlToFile(XmlDoc xml, AbsoluteFilePath filePath)
        {
            // FileMode.Create truncates an existing file before writing.
            using (var myStream = new FileStream(filePath.ToString(), FileMode.Create, FileAccess.Write))
                xml.Write(myStream);
        }

        public static string Get(XmlNode node, string attribute)
        {
            // A missing attribute yields an empty string, indistinguishable from an attribute
            // present but empty.
            if (node.HasAttribute(attribute))
                return node[attribute];
            return string.Empty;
        }

        public static void AddRanorexVersionAttribute(this XmlNode node)
        {
            node[StringTools.RxVersionAttributeName] = UpgraderVersions.GetRanorexVersionString();
        }

        /// <summary>
        /// Creates a GUID for a node within an XmlDocument
        /// </summary>
        /// <param name="node">XmlNode for which guid should be created</param>
        /// <returns>The created GUID of the XmlNode</returns>
        public static Guid CreateGuid(this XmlNode node)
        {
            // The GUID input is a flat document holding the node without its children, then an
            // index element and a childless copy for each ancestor up to the root. Equal content
            // at the same position gives equal input.
            var fakeXml = new XmlDoc("GUIDROOT");

            var currentNode = node;
            // Add node without children
            fakeXml.AddChild(node.CloneWithoutChildren());

            // Follow this node up in hierarchy until root node is reached
            while (currentNode.Parent != null)
            {
                var realParentNode = currentNode.Parent;
                // IndexOf gives the node's position among its siblings, so identical siblings
                // still produce different inputs.
                int index = realParentNode.Children.IndexOf(currentNode);
                fakeXml.AddElement("GuidNodeIndex", index.ToString());
                fakeXml.AddChild(realParentNode.CloneWithoutChildren());
                currentNode = realParentNode;
            }
            return StringTools2.CreateGuid(Guid.Empty, fakeXml.ToXmlString());
        }

        public static void SetAttributeIfNotExists(this XmlNode node, string attributeName, string value)
        {
            // An existing value, even an empty one, is left unchanged.
            if (!node.HasAttribute(attributeName))
                node.Set(attributeName, value);
        }
    }
}
