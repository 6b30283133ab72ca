using Ranorex.Libs.Xml;
using System.Collections.Generic;

namespace Ranorex.Tools.Version6Upgrader
{
    /// <summary>
    /// Hooks one upgrader runs per XML node: Validate on the old document first, then UpgradeNode,
    /// which calls UpgradeAttribute for each attribute, then PostUpgradeAttributes and
    /// PostUpgradeNode on the finished new node.
    /// </summary>
    interface IXmlNodeUpgrader
    {
        /// <summary>
        /// Perform some validation operations on the old document before Upgrade is called.
        /// </summary>
        /// <param name="oldDoc">The old document.</param>
        void Validate(XmlDoc oldDoc);

        /// <summary>
        /// Perform some final post operations on the new node that has already been created.
        /// </summary>
        /// <param name="newNode">The new node.</param>
        void PostUpgradeAttributes(XmlNode newNode);

        /// <summary>
        /// Perform some final post operations on the new node and its descendants that have already been created.
        /// </summary>
        /// <param name="newNode">The new node.</param>
        void PostUpgradeNode(XmlNode newNode);


        /// <summary>
        /// Upgrades the specified node if no already done.
        /// <para>The defaul implementation simply copies all sub-nodes (incl. all attributes and text-values) and calls
        /// <see cref="UpgradeAttribute"/> for all attributes.</para>
        /// </summary>
        /// <param name="oldNode">The old node.</param>
        /// <param name="newNode">The new node before optionally upgrading this node. In must be noted, that this node has a parent already.</param>
        void UpgradeNode(XmlNode oldNode, ref XmlNode newNode);

        /// <summary>
        /// Performs the transformation of the old node to the <see cref="newNode" />.
        /// <para>If the upgrader did not have to modify the
        /// the attribute it can ignore it since the <see cref="UpgradeNode" /> method always calls this method for
        /// all node's attributes and since the <see cref="UpgradeNode" /> method copies all node and its attributes
        /// blindly by default.</para>
        /// </summary>
        /// <param name="newNode">The new node.</param>
        /// <param name="attributeKvp">The attribute key value pair.</param>
        void UpgradeAttribute(XmlNode newNode, ref KeyValuePair<string, string>? attributeKvp);
    }
}
