/*
 * Upgrades one XML file by rebuilding it through a sequence of node upgraders. It first reads the
 * whole file only to find malformed XML, and records any failure without stopping. Every upgrader
 * then validates the loaded document, and the first exception ends the upgrade with the file left
 * unwritten. Otherwise an empty copy of the root is filled recursively: each old node's bare clone
 * passes through the upgraders in order, and each upgrader sees the previous one's output. A null
 * stops the remaining upgraders and drops that subtree. The new document then overwrites the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs.Xml;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Version6Upgrader
{
    /// <summary>
    /// Abstract Base class to upgrade an <see cref="XmlDoc"/>
    /// </summary>
    internal abstract class XmlDocUpgrader : CommonVersionUpgrader.Upgrader
    {
        /// <summary>
        /// The order of this sequence is the order in which upgraders see and change each node and
        /// attribute.
        /// </summary>
        private readonly IEnumerable<IXmlNodeUpgrader> nodeUgraders;
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDocUpgrader" /> class.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="nodeUgraders">List of <see cref="IXmlNodeUpgrader"/></param>
        public XmlDocUpgrader(AbsoluteFilePath file, IEnumerable<IXmlNodeUpgrader> nodeUgraders)
            : base(file)
        {
            nodeUgraders.CheckNotNull("nodeUgraders");
            this.nodeUgraders = nodeUgraders;
        }

        /// <summary>
        /// Does the upgrade.
        /// </summary>
        protected override UpgraderResult DoUpgrade()
        {
            var messages = new List<Message>();
            using (var rdr = RxXmlTextReader.FromFile(File.Value))
            {
                rdr.XmlResolver = null;
                rdr.Namespaces = false;

                try
                {
                    // The loop body is empty because the read pass only checks that the XML is
                    // well formed.
                    while (rdr.Read())
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Only an Error message is recorded here; the method still goes on to load,
                    // upgrade and write the file.
                    messages.Add(new Message(Message.MessageLevel.Error, string.Format("Invalid XML format: {0}", ex.Message), File));
                }
            }
            var oldDoc = XmlHelper.GetXmlFromFilePath(File);
            var newDoc = oldDoc.CloneXmlDocWithoutChildrenAndttributes();

            try
            {
                foreach (var ugrader in nodeUgraders)
                {
                    ugrader.Validate(oldDoc);
                }
            }
            catch (Exception ex)
            {
                messages.Add(new Message(Message.MessageLevel.Error, ex.Message, File));
                // An early return writes nothing and keeps any read error collected above.
                return new UpgraderResult(messages: messages);
            }

            CopyAndUpgradeNode(oldDoc, newDoc);

            XmlHelper.WriteXmlToFile(newDoc, File);
            // The file is listed as upgraded even when the read check recorded an error.
            return new UpgraderResult(upgradedFiles: File.ToEnumerable(), messages: messages);
        }

        private void CopyAndUpgradeNode(XmlNode oldNode, XmlNode newNode)
        {
            CopyAndUpgradeAttributes(oldNode, newNode);

            var containerElements = oldNode.Children;
            // A null child list counts as having no children.
            foreach (var node in containerElements ?? Enumerable.Empty<XmlNode>())
            {
                var newNodeWithoutContainerElements = node.CloneWithoutChildrenAndttributes();

                foreach (var ugrader in nodeUgraders)
                {
                    ugrader.UpgradeNode(node, ref newNodeWithoutContainerElements);
                    // A null from an upgrader drops this node and all of its descendants, and the
                    // remaining upgraders skip it.
                    if (newNodeWithoutContainerElements == null)
                    {
                        break;
                    }
                }
                // Add child elements to parent
                if (newNodeWithoutContainerElements != null)
                {
                    // The recursion fills the new clone with the old node's attributes and
                    // children.
                    newNode.AddChild(newNodeWithoutContainerElements);

                    // Call this method recursively
                    CopyAndUpgradeNode(node, newNodeWithoutContainerElements);
                }

            }
            // Post hooks for a node run after all of its children are handled, so in the tree they
            // run bottom-up.
            foreach (var nodeUpgrader in nodeUgraders)
            {
                nodeUpgrader.PostUpgradeNode(newNode);
            }
        }

        private void CopyAndUpgradeAttributes(XmlNode oldNode, XmlNode newNode)
        {
            if (oldNode.Attributes != null)
            {
                foreach (var attribute in oldNode.Attributes)
                {
                    // The attribute is wrapped as nullable so an upgrader can delete it by setting
                    // it to null. This method never adds the attribute to newNode itself; it
                    // reaches the new node only through UpgradeAttribute.
                    var attr = attribute as KeyValuePair<string, string>?;
                    foreach (var nodeUpgrader in nodeUgraders)
                    {
                        nodeUpgrader.UpgradeAttribute(newNode, ref attr);
                        if (!attr.HasValue)
                        {
                            // attribute has been deleted
                            break;
                        }
                    }
                }
            }
            // These hooks run once per node after all of its attributes, even when the old node
            // had none.
            foreach (var nodeUpgrader in nodeUgraders)
            {
                nodeUpgrader.PostUpgradeAttributes(newNode);
            }
        }
    }
}
