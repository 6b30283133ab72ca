/*
 * Tailors the XML adapter to test suite documents. It gives nodes identities built from ids, names
 * and their ancestors, marks some nodes as having derived identities or as unique by name, and
 * drops child ordering for list-like sections. GetIdentity checks its rules in a fixed order, so
 * the first rule that matches wins. Scope ids come from id attributes, and a databinding node
 * takes the scope of its parent.
 */
using Ranorex.Libs.Xml;
using System;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Adapts <see cref="XmlTreeAdapter"/> for test suite specific file type.
    /// </summary>
    public class TestSuiteXmlTreeAdapter : XmlTreeAdapter
    {
        /// <summary>
        /// Compared case-insensitively in GetIdentity, and they get UniqueByName only when no
        /// earlier rule has matched.
        /// </summary>
        private static readonly string[] Unicorns = { "testsuitedoc", "testsuiteentryhierarchy", "flatlistofchildren", "childhierarchy", "datasources", "testconfigurations", "references" };

        private static readonly string[] DerivedIdNodes =
        {
            "description", "databinding", "missingdatabinding", "missingdatavariablesbinding", "parameters", "lastknowncolumns", "maskedcolumns", "fallbackcolumns", "column", "columnname", "table", "tr", "th", "td", "file", "conditiongroup"
        };

        /// <summary>
        /// List of nodes where we allow ordering mismatch between theirs and our current child order
        /// </summary>
        private static readonly string[] NodesWithNoChildOrdering =
        {
            "flatlistofchildren", "testconfiguration", "testconfigurations", "databinding", "references", "parameters"
        };

        /// <inheritdoc />
        public override string GetIdentity(XmlNode node)
        {
            var nodeIdentity = base.GetIdentity(node);
            // Checked first, so a flat-list entry never shares an identity with the hierarchy node
            // that has the same id; a missing id yields just "flat-".
            if (node.Parent?.Name == "flatlistofchildren")
            {
                return "flat-" + nodeIdentity;
            }

            // Anything inside a testconfiguration is prefixed with that configuration's name, so
            // id x under a configuration named cfg becomes testrun-cfg-x.
            if (node.HasAncestor("testconfiguration"))
            {
                var testRunAncestor = node.GetAncestor("testconfiguration");
                return "testrun-" + testRunAncestor.GetOrDefault("name", string.Empty) + "-" + nodeIdentity;
            }

            if (node.Name == "testconfiguration")
            {
                // The id is used when present; otherwise the identity is testconf- followed by the
                // name.
                return nodeIdentity ?? "testconf-" + node.GetOrDefault("name");
            }

            if (node.Name == "var")
            {
                // Example: a var in testmodule m1 with datasourceid d and variableid v gives
                // m1/var-d+v, or m1/mvar-d+v under missingdatabinding; with no module ancestor,
                // the leading part is empty.
                return
                    (node.GetAncestor("testmodule", "modulegroup")?.GetOrDefault("id", string.Empty)) +
                    (node.GetAncestor("missingdatabinding") != null ? "/mvar-" : "/var-") +
                    node.GetOrDefault("datasourceid", string.Empty) + "+" +
                    node.GetOrDefault("variableid", string.Empty);
            }

            if (node.Name == "param")
            {
                // Without a smartfoldernode or testcase ancestor, the
                // result is "/param-" followed by the name.
                return (node.GetAncestor("smartfoldernode", "testcase")?.GetOrDefault("id", string.Empty)) + "/param-" + node.GetOrDefault("name", string.Empty);
            }

            if (node.Name == "reference")
            {
                return "reference-" + node.InnerText;
            }

            // Contains compares case-insensitively here, while the name checks above are
            // case-sensitive.
            if (DerivedIdNodes.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
            {
                return NodeIdentity.Derived;
            }

            if (node.HasAncestor("conditiongroup") || node.HasAncestor("datasource"))
            {
                return NodeIdentity.Derived;
            }

            if (Unicorns.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
            {
                return NodeIdentity.UniqueByName;
            }

            return nodeIdentity;
        }

        /// <inheritdoc />
        public override bool IsNodeContentOpaque(XmlNode node)
        {
            if (base.IsNodeContentOpaque(node))
            {
                return true;
            }

            // A table is opaque only when its parent is named exactly DataSource, with a
            // case-sensitive match.
            if (node.Name == "table")
            {
                return node.Parent?.Name == "DataSource";
            }

            return false;
        }

        /// <inheritdoc />
        public override NodeChildOrdering GetChildOrdering(XmlNode node)
        {
            if (NodesWithNoChildOrdering.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
            {
                return NodeChildOrdering.None;
            }

            return base.GetChildOrdering(node);
        }

        /// <inheritdoc />
        public override string GetScopeId(XmlNode node)
        {
            if (node.Name == "databinding")
            {
                // Recurses upward, so a chain of nested databinding nodes shares the scope of the
                // nearest ancestor that is not a databinding.
                return GetScopeId(node.Parent);
            }

            return !node.HasAttribute("id") ? null : node["id"];
        }

        /// <inheritdoc />
        public override string GetDisplayLabel(Node<XmlNode> node)
        {
            return node.Name == "testmodule" ?
                FormatHelper.FormatLabel(node, "name", "type") :
                FormatHelper.FormatLabel(node, "name");
        }
    }
}
