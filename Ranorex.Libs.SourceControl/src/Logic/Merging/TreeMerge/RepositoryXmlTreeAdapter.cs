/*
 * Supplies repository-specific identity, scope and label rules to the tree merge. An image node's
 * identity combines its parent's identity with its name. Basepath and icon nodes get derived
 * identities, the Unicorns elements are unique by name, and other nodes use the base adapter's
 * rules.
 */
using Ranorex.Libs.Xml;
using System;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public class RepositoryXmlTreeAdapter : XmlTreeAdapter
	{
		static readonly string[] Unicorns = new[] { "repository", "codegen", "rootfolder", "variables" };
		public override string GetIdentity(XmlNode node)
		{
			if (node.Name == "image")
				return base.GetIdentity(node.Parent) + "/img-" + node.GetOrDefault("name", base.GetIdentity(node));
			else if (DerivedIdNodes.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
				return NodeIdentity.Derived;
			else if(Unicorns.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
				return NodeIdentity.UniqueByName;
			else
				return base.GetIdentity(node);
		}

		static readonly string[] DerivedIdNodes = new[]
		{
			"basepath",
			"icon"
		};

		/// <summary>
		/// This array is empty, so GetChildOrdering always defers to the base class.
		/// </summary>
		static readonly string[] NodesWithNoChildOrdering = new string[]
		{
		};

		public override NodeChildOrdering GetChildOrdering(XmlNode node)
		{
			if (NodesWithNoChildOrdering.Contains(node.Name, StringComparer.OrdinalIgnoreCase))
			{
				return NodeChildOrdering.None;
			}

			return base.GetChildOrdering(node);
		}

		public override string GetScopeId(XmlNode node)
		{
			// Nodes without an id attribute have no scope.
			if (!node.HasAttribute("id"))
				return null;

			return node["id"];
		}

		public override string GetDisplayLabel(Node<XmlNode> node)
		{
			return FormatHelper.FormatLabel(node, "name");
		}
	}
}
