/*
 * Tells the tree merge how to identify, order and label nodes of a project-file XML tree. A node's
 * identity comes from a non-blank id child, then from an Include attribute, then from its name if
 * it is the root Project element; otherwise it is derived. ItemGroup and PropertyGroup children
 * are matched without regard to order.
 */
using Ranorex.Libs.Xml;
using System;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public class MsBuildProjectXmlTreeAdapter : XmlTreeAdapter
	{
		public override string GetIdentity(XmlNode node)
		{
			if (node.Children?.Count > 0 && node.HasChild("id"))
			{
				var id = node.GetChildren("id").First().InnerText;
				if (!string.IsNullOrWhiteSpace(id))
				{
					// Trimming and lowercasing make ids that differ only in case or surrounding
					// spaces match.
					return "id-" + id.Trim().ToLowerInvariant();
				}
			}

			var include = node.GetOrDefault("Include", (string)null);
			if (include != null)
			{
				return "item-" + node.Name + "-" + include;
			}

			// The root element "Project" is global
			if (node.Name == "Project" && node.Parent == null)
				return NodeIdentity.UniqueByName;

			return NodeIdentity.Derived;
		}

		static readonly string[] NodesWithNoChildOrdering = new[]
		{
			"ItemGroup",
			"PropertyGroup"
		};

		public override NodeChildOrdering GetChildOrdering(XmlNode node)
		{
			if (NodesWithNoChildOrdering.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
			{
				return NodeChildOrdering.None;
			}

			return base.GetChildOrdering(node);
		}

		public override string GetDisplayLabel(Node<XmlNode> node)
		{
			return FormatHelper.FormatLabel(node, "Include");
		}

		public override bool WithCompactXmlFormatting => true;
	}
}
