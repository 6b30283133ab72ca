/*
 * Repairs absolute paths in a deep clone of a merged repository tree. Every item, and every folder
 * that has a basepath child other than rootfolder, should have a path starting with the path of
 * its nearest such ancestor folder. When it does not, the entry's old parent-folder path from
 * base, left or right is swapped for the current one. Entries with no usable old path are left as
 * they are.
 */
using Ranorex.Libs.Xml;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public static class RepositoryPathPostprocessor
	{
		private const string ItemNodeName      = "item";
		private const string BasePathNodeName  = "basepath";
		private const string RootFolderNodeName = "rootfolder";
		private const string IdAttribute       = "id";

		public static Tree<XmlNode> Process(Tree<XmlNode> treeBase, Tree<XmlNode> treeLeft, Tree<XmlNode> treeRight, Tree<XmlNode> treeResult)
		{
			Tree<XmlNode> modifiedTreeResult = treeResult.DeepClone();
			var rootedFolders = GetRootedFolders(modifiedTreeResult);
			var rootedFolderSet = new HashSet<Node<XmlNode>>(rootedFolders);

			var itemsAndFoldersInBase = CollectFoldersAndItems(treeBase);
			var itemsAndFoldersInLeft = CollectFoldersAndItems(treeLeft);
			var itemsAndFoldersInRight = CollectFoldersAndItems(treeRight);

			foreach (var nodeToFix in rootedFolders.Concat(GetItems(modifiedTreeResult)))
			{
				// find the parent folder of the node to change
				var parentFolder = nodeToFix
					.GetAncestors()
					.FirstOrDefault(a => rootedFolderSet.Contains(a));

				// find the interesting node that holds the path
				var node = nodeToFix.Name == ItemNodeName ?
					nodeToFix :
					nodeToFix.Children.First(n => n.Name == BasePathNodeName);

				// find the absolute path of the parent
				var parentPath = GetFolderPath(parentFolder);

				var entryPath = node.Attributes.GetOrDefault(XmlTreeAdapter.TextPseudoAttribute, string.Empty);

				// An entry with no parent folder has no prefix to check against.
				if (parentPath == null || entryPath.StartsWith(parentPath))
					continue; // no path to fix here

				// since entryPath and parentPath differ a change is needed
				// we need to find some path as a base for the fix
				string basePath = new[] {
					GetFolderPath(GetParentFolderFromEntryInOtherTree(nodeToFix, itemsAndFoldersInBase)),
					GetFolderPath(GetParentFolderFromEntryInOtherTree(nodeToFix, itemsAndFoldersInLeft)),
					GetFolderPath(GetParentFolderFromEntryInOtherTree(nodeToFix, itemsAndFoldersInRight))
				}.FirstOrDefault(pathCand => pathCand != null && entryPath.StartsWith(pathCand));

				// Candidates are tried in base, left and right order, and the first path that
				// prefixes the entry is used.
				if (basePath == null)
					continue; // no possible fix

				// Example: parent path /a/b and entry /x/y/item, where base had the item under a
				// folder with path /x/y, give /a/b/item.
				var newPath = entryPath.Replace(basePath, parentPath);
				node.SetAttribute(XmlTreeAdapter.TextPseudoAttribute, newPath);
			}

			return modifiedTreeResult;
		}

		private static Node<XmlNode> GetParentFolderFromEntryInOtherTree(Node<XmlNode> nodeToFix, Dictionary<string, Node<XmlNode>> itemsAndFolders)
		{
			// Finds the node with the same id in the other tree, then returns its nearest ancestor
			// whose id is also a collected folder or item, which is its parent folder there.
			itemsAndFolders.TryGetValue(nodeToFix.Attributes[IdAttribute], out Node<XmlNode> sameNodeInOtherTree);

			if (sameNodeInOtherTree == null)
				return null;

			var ancestorFolders = sameNodeInOtherTree.GetAncestors()
				.FirstOrDefault(a => a.Attributes.GetOrDefault(IdAttribute, (string)null) is string ancestorId && itemsAndFolders.ContainsKey(ancestorId));

			return ancestorFolders;
		}

		private static Dictionary<string, Node<XmlNode>> CollectFoldersAndItems(Tree<XmlNode> tree)
		{
			// A duplicate id among one tree's folders and items makes ToDictionary throw.
			return GetRootedFolders(tree).Concat(GetItems(tree))
				.ToDictionary(e => e.Attributes[IdAttribute]);
		}

		private static string GetFolderPath(Node<XmlNode> folder)
		{
			// Gives null for a null folder. First requires the folder to have a basepath child.
			return folder?.Children.First(n => n.Name == BasePathNodeName).Attributes.GetOrDefault(XmlTreeAdapter.TextPseudoAttribute, null);
		}

		private static IEnumerable<Node<XmlNode>> GetRootedFolders(Tree<XmlNode> tree)
		{
			// Folders are recognised by their basepath child. Rootfolder is excluded, so its path
			// never serves as a parent path.
			return tree.GetDescendantsAndSelf()
				.Where(n => n.Name == BasePathNodeName)
				.Select(n => n.Parent)
				.Where(n => n.Name != RootFolderNodeName);
		}

		private static IEnumerable<Node<XmlNode>> GetItems(Tree<XmlNode> result)
		{
			return result.GetDescendantsAndSelf().Where(n => n.Name == ItemNodeName);
		}
	}
}
