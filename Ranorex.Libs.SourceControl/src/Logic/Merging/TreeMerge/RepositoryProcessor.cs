/*
 * Before a merge, converts each absolute path into a path relative to the nearest ancestor that
 * has a path. After the merge, it converts them back. An item keeps its path in #text, and a
 * folder keeps it in its basepath child. During the merge the relative part is held in rxpath and
 * the absolute one is cleared. Both passes work on a deep clone and visit nodes in reverse
 * document order.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Libs.Xml;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public static class RepositoryProcessor
	{
		private const string RelativePathAttributeName = "rxpath";
		private const string TextPseudoAttributeName = "#text";
		private const string ItemNodeName = "item";
		private const string BasePathNodeName = "basepath";

		public static Tree<XmlNode> ProcessBeforeMerge(Tree<XmlNode> tree)
		{
			Tree<XmlNode> result = tree.DeepClone();
			// Descendants are visited first, so they are made relative while their ancestors still
			// hold the absolute paths they need as a prefix.
			foreach (var node in result.GetDescendantsAndSelf().Reverse())
			{
				var nodePath = GetPath(node);

				if (!(nodePath?.Length > 0))
					continue; // node without path

				string parentPath = node.GetAncestors().Select(n => GetPath(n)).FirstOrDefault(p => p?.Length > 0) ?? string.Empty;

				if (!nodePath.StartsWith(parentPath))
					continue; // folders being moved

				// Example: parent path /a and item path /a/b give rxpath /b.
				var path = nodePath.Substring(parentPath.Length);

				node.SetAttribute(RelativePathAttributeName, path);
				SetNodePath(node, null); // prevent redundant storage
			}
			return result;
		}

		public static Tree<XmlNode> ProcessAfterMerge(Tree<XmlNode> tree)
		{
			Tree<XmlNode> result = tree.DeepClone();
			foreach (var node in result.GetDescendantsAndSelf().Reverse()) // back to front because parents may be added by pull-ins
			{
				if (!node.Attributes.TryGetValue(RelativePathAttributeName, out string relativeNodePath))
					continue; // no relative path here

				// Concatenates the ancestors' relative paths, starting at the nearest ancestor that
				// kept an absolute path (or the root), downwards to rebuild the parent's absolute path.
				var parentPathList = new List<string>();
				// Example: item rxpath x, parent rxpath /f and grandparent absolute path /root
				// give the list /f,/root. Reversed and joined, that is /root/f, so the item's path
				// becomes /root/f/x.
				foreach (var ancestor in node.GetAncestors())
				{
					if (ancestor.Attributes.TryGetValue(RelativePathAttributeName, out string ancestorRelativePath))
					{
						parentPathList.Add(ancestorRelativePath);
						continue;
					}
					var ancestorPath = GetPath(ancestor);
					if (ancestorPath?.Length > 0)
					{
						parentPathList.Add(ancestorPath);
						break;
					}
				}
				parentPathList.Reverse();
				var parentPaths = parentPathList.ToArray();
				node.SetAttribute(RelativePathAttributeName, null);

				var parentPath = string.Join(string.Empty, parentPaths);

				SetNodePath(node, JoinPaths(parentPath, relativeNodePath));
			}
			return result;
		}

		private static string JoinPaths(string left, string right)
		{
			string sep = string.Empty;

			// A slash is added only between two non-empty parts that lack one at the seam: (a, b)
			// gives a/b, and (a/, b) gives a/b.
			if(left.Length > 0 && right.Length > 0 && !left.EndsWith("/") && !right.StartsWith("/"))
			{
				sep = "/";
			}

			return left + sep + right;
		}

		private static void SetNodePath(Node<XmlNode> node, string value)
		{
			if (node.Name == ItemNodeName)
			{
				node.SetAttribute(TextPseudoAttributeName, value);
				return;
			}

			var basePath = GetBasePathNode(node);
			basePath?.SetAttribute(TextPseudoAttributeName, value);
		}

		private static Node<XmlNode> GetBasePathNode(Node<XmlNode> node)
		{
			// Scans from the end, so the last basepath child is used if there are several.
			for (var i = node.Children.Count - 1; i >= 0; i--)
			{
				Node<XmlNode> child = node.Children[i];
				if (child.Name == BasePathNodeName)
				{
					return child;
				}
			}
			return null;
		}

		internal static string GetPath(Node<XmlNode> node)
		{
			var pathNode = node.Name == ItemNodeName ? node : GetBasePathNode(node);
			if (pathNode == null)
				return null;

			// Null means the node cannot carry a path, and an empty string means it can but has
			// none.
			return pathNode.Attributes.GetOrDefault(TextPseudoAttributeName, string.Empty);
		}
	}
}
