using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using NLog;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// A folder in the repository. It can have child <see cref="RepositoryEntry">entries</see>.
	/// </summary>
	[Serializable]
	public abstract class RepositoryFolder : RepositoryEntry, IRepositoryFolder
	{
		/// <summary>
		/// Creates a new RepositoryFolder.
		/// </summary>
		public RepositoryFolder(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName) : base(owner, name, capabilityName, null, parentFolder)
		{
		}

		/// <summary>
		/// Creates a new RepositoryFolder.
		/// </summary>
		public RepositoryFolder(XmlNode node, ElementRepository owner, RepositoryFolder parentFolder) : base(node, owner, parentFolder)
		{
			if (node.Children != null)
				foreach (XmlNode childNode in node.Children)
				{
					// create child entry instance
					var child = ElementRepository.CreateRepositoryEntryFromXmlNode(owner, this, childNode);
					if (child != null)
					{
						children.Add(child);
						owner.AddToGlobalList(child);
					}
				}
		}

		/// <summary>
		/// Represents the reason why a deny to move a repository item
		/// </summary>
		[Flags]
		public enum MoveDisallowedReason
		{
			/// <summary>
			/// Move is allowed.
			/// </summary>
			None = 0x0,

			/// <summary>
			/// Folder or item with the same name alredy exists in the target folder.
			/// </summary>
			NameUsed = 0x1,

			/// <summary>
			/// Item or folder has a parent application folder with a different absolute base path than the target folder.
			/// </summary>
			DifferentAppFolderPaths = 0x2,

			/// <summary>
			/// A sub folder is a application folder.
			/// </summary>
			InvalidLocationForAppfolder = 0x4,

			/// <summary>
			/// A folder cannot be moved into itself
			/// </summary>
			WouldCreateCycle = 0x8,

			/// <summary>
			/// Absolute base path of the source folder or item does not match the absolute base path of the target folder
			/// </summary>
			TargetFolderBasePathMismatch = 0x10,

			/// <summary>
			/// The entry is a recording's item that is not in an application folder
			/// </summary>
			IsRecordingItemNotAppFolder = 0x20

		};

		internal static readonly string InfoSuffix = "Info";
		internal static readonly string SelfKeyword = "Self";

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly string infoSuffixLower = InfoSuffix.ToLowerInvariant();
		private static readonly string selfKeywordLower = SelfKeyword.ToLowerInvariant();

		private readonly List<RepositoryEntry> children = new List<RepositoryEntry>();

		/// <summary>
		/// Is this folder the Root folder or another top level folder (its base path is a prefix of an existing base path in the repository)?
		/// Or does this folder have children that are rooted (contain a full parent folder path) and therefore this folder is rooted.
		/// </summary>
		[Browsable(false)]
		public abstract bool IsRooted { get; }

		/// <summary>
		/// Returns the effective base path of the children in case the folder is rooted or not.
		/// </summary>
		[Browsable(false)]
		public abstract RxPath EffectiveBasePath { get; }

		/// <summary>
		/// Gets the immediate children of this folder.
		/// </summary>
		[Browsable(false)]
		public IList<RepositoryEntry> Children
		{
			get { return children; }
		}

		/// <summary>
		/// Gets all entries of this folder and its child folders.
		/// </summary>
		internal List<RepositoryEntry> AllEntries {
			get {
				var all = new List<RepositoryEntry> ();
				CollectAllEntriesRecursive (this, all);
				return all;
			}
		}

		/// <summary>
		/// Gets all <see cref="RepositoryItem"/>s of this folder and its child folders.
		/// </summary>
		internal List<RepositoryItem> AllEffectiveChildren
		{
			get
			{
				var list = new List<RepositoryItem> ();
				CollectChildItemsRecursive (this, list);
				return list;
			}
		}

		/// <summary>
		/// Appends all important values for the change detection
		/// </summary>
		/// <param name="h">Provide a hash instance for the extension method.</param>
		internal override void AppendChangeStateHash(LongHash h)
		{
			base.AppendChangeStateHash(h);
			foreach (var child in children)
				child.AppendChangeStateHash(h);
		}

		/// <summary>
		/// Gets all sub folders which are rooted in case this are not rooted as well
		/// </summary>
		internal List<RepositoryFolder> AllRootedFolders
		{
			get
			{
				var all = new List<RepositoryFolder>();
				CollectChildRootedFoldersRecursive(this, all);
				return all;
			}
		}

		/// <summary>
		/// Gets all child folders of the folder independent of nesting depth.
		/// </summary>
		internal List<RepositoryFolder> AllChildFolders
		{
			get
			{
				var all = new List<RepositoryFolder>();
				CollectChildFoldersRecursive(this, all);
				return all;
			}
		}

		/// <summary>
		/// Check if an item can be moved to the target folder
		/// </summary>
		/// <param name="child">The repository entry to move</param>
		/// <param name="targetFolder">The target folder</param>
		/// <returns>true if the move is allowed, else false</returns>
		public static bool IsMoveChildAllowed(RepositoryEntry child, RepositoryFolder targetFolder)
		{
			MoveDisallowedReason reason;
			return IsMoveChildAllowed(child, targetFolder, false, out reason);
		}

		/// <summary>
		/// Check if an item can be moved to the target folder
		/// </summary>
		/// <param name="child">The repository entry to move</param>
		/// <param name="targetFolder">The target folder</param>
		/// <param name="allowSameName">If true the name is not checked if already existing in the target folder</param>
		/// <param name="reason">The reason why the file cannot be moved, if the method returned false</param>
		/// <returns>true if the move is allowed, else false</returns>
		public static bool IsMoveChildAllowed(RepositoryEntry child, RepositoryFolder targetFolder, bool allowSameName, out MoveDisallowedReason reason)
		{
			var allowed = true;
			reason = MoveDisallowedReason.None;

			var nameUsedMessage = allowSameName ? null : targetFolder.IsNameUsed(child.Name);
			if (nameUsedMessage != null)
			{
				logger.Trace(() => string.Format(CoreResources.RepositoryFolderMoveNotAllowedBecause, nameUsedMessage));
				reason |= MoveDisallowedReason.NameUsed;
				allowed = false;
			}

			if (!child.GetOwnerAppFolderPath().Equals(targetFolder.GetOwnerAppFolderPath()))
			{
				// if moving child out of root folder we need to check if its app folder is shared by its siblings
				if (!targetFolder.EffectiveBasePath.Equals(RxPath.Root) && !child.GetOwnerAppFolderPath().Equals(RxPath.Root))
				{
					if (child.ParentFolder != child.Owner.RootFolder) //nothing to worry about if parent is root folder anyway
					{
						logger.Trace(() => CoreResources.RepositoryFolderMoveNotAllowedDifferentOwnerAppFolders);
						reason |= MoveDisallowedReason.DifferentAppFolderPaths;
						allowed = false;
					}
				}
			}

			if (child is RepositoryAppFolder && targetFolder != targetFolder.Owner.RootFolder)
				// check if the target folder has an application folder as parent
			{
				var hasAppFolderAsParentFolder = false;
				for (var parentFolder = targetFolder; parentFolder != null; parentFolder = parentFolder.ParentFolder)
				{
					if (parentFolder != parentFolder.Owner.RootFolder &&
					    (parentFolder is RepositoryAppFolder || parentFolder is RootedRepositoryFolder))
					{
						hasAppFolderAsParentFolder = true;
						break;
					}
				}

				if (hasAppFolderAsParentFolder)
				{
					reason |= MoveDisallowedReason.InvalidLocationForAppfolder;
					logger.Trace(() => CoreResources.RepositoryFolderMoveNotAllowedDownHierarchy);
					allowed = false;
				}
			}

			//do not allow a parent folder to be moved to it's own successor hierarchy
			if (child is RepositoryFolder && (child == targetFolder || ((RepositoryFolder)child).IsParent(targetFolder)))
			{
				reason |= MoveDisallowedReason.WouldCreateCycle;
				logger.Trace (() => CoreResources.RepositoryFolderMoveNotAllowedParentIntoChild);
				allowed = false;
			}

			// T1TSR 46410 Move allowed only if target folder EffectiveBasePath is a prefix of child EffectiveBasePath
			var targetBasePath = targetFolder.EffectiveBasePath;
			var item = child as RepositoryItem;

			if (item != null && !targetBasePath.IsPrefixOf(item.AbsolutePath))
			{
				reason |= MoveDisallowedReason.TargetFolderBasePathMismatch;
				logger.Trace(() => CoreResources.RepositoryFolderMoveNotAllowedPrefixNotMatch);
				allowed = false;
			}

			var folder = child as RepositoryFolder;
			if (folder != null && !targetBasePath.IsPrefixOf(folder.EffectiveBasePath))
			{
				if (!folder.IsRooted)
				{
					// only if the folder child will get rooted by the move we need to do more checks
					// else the base path does not change
					// T1TSR-52851 we ignore non matching base paths
					var childrenPaths = new List<RxPath>();
					foreach (var childItem in folder.AllEffectiveChildren)
						childrenPaths.Add(childItem.AbsolutePath);

					// check sub folder paths if there is an application folder as parent
					foreach (var subFolder in folder.AllRootedFolders)
					{
						if (subFolder is RepositoryAppFolder)
						{
							reason |= MoveDisallowedReason.InvalidLocationForAppfolder;
							logger.Trace(() => CoreResources.RepositoryFolderMoveNotAllowedFolderInAppFolder);
							allowed = false;
							break;
						}

						childrenPaths.Add(subFolder.EffectiveBasePath);
					}

					var commonAbsolutePath = RxPath.ExtractCommonPrefix(childrenPaths);
					if (!targetBasePath.IsPrefixOf(commonAbsolutePath) && childrenPaths.Count > 0)
					{
						logger.Trace(() => CoreResources.RepositoryFolderMoveNotAllowedNotMatchBasePath);
						reason |= MoveDisallowedReason.TargetFolderBasePathMismatch;
						allowed = false;
					}
				}
				else
				{
					reason |= MoveDisallowedReason.TargetFolderBasePathMismatch;
					logger.Trace(() => CoreResources.RepositoryFolderMoveNotAllowedNotMatchBasePathPrefixNotMatch);
					allowed = false;
				}
			}

			return allowed;
		}

		/// <summary>
		/// Set the absolute or relative base path of the entry.
		/// </summary>
		/// <param name="targetFolder">The target folder</param>
		/// <param name="entry">The repository entry</param>
		/// <param name="oldPrefixPath">The source path to remove from the entry path</param>
		public static void RebaseEntry(RepositoryFolder targetFolder, RepositoryEntry entry, RxPath oldPrefixPath)
		{
			if (entry is RootedRepositoryFolder)
				((RootedRepositoryFolder)entry).AbsolutePath = RxPath.ChangePrefix(((RootedRepositoryFolder)entry).AbsolutePath, oldPrefixPath, targetFolder.EffectiveBasePath);
			else if (entry is RepositoryFolder)
				((RepositoryFolder)entry).ChangeBasePathForChildren(oldPrefixPath, targetFolder.EffectiveBasePath);
			else if (entry is RepositoryItem)
				((RepositoryItem)entry).AbsolutePath = RxPath.ChangePrefix(((RepositoryItem)entry).AbsolutePath, oldPrefixPath, targetFolder.EffectiveBasePath);
		}

		/// <summary>
		/// Adds a child to this folder.
		/// </summary>
		public void AddChild(RepositoryEntry child)
		{
			AddChild(child, children.Count);
		}

		/// <summary>
		/// Adds a child to this folder with the given index.
		/// </summary>
		public void AddChild(RepositoryEntry child, int index)
		{
			// check if name is used
			string nameUsedMessage = IsNameUsed(child.Name);
			if (nameUsedMessage != null)
			{
				throw new RanorexException(nameUsedMessage);
			}

			if (child is RepositoryAppFolder && ParentFolder != null && ParentFolder.EffectiveBasePath != RxPath.Root)
			{
				throw new RanorexException("Application folders can only be added to the root.");
			}

			RootedRepositoryFolder rFolder = child as RootedRepositoryFolder;
			if (rFolder != null)
			{
				if (!EffectiveBasePath.IsPrefixOf(rFolder.AbsolutePath))
				{
					throw new RanorexException(String.Format("Rooted folder '{0}' basepath '{1}' does not match the parent basepath '{2}'.", Name, EffectiveBasePath, rFolder.AbsolutePath));
				}
			}

			if (index < 0)
				index = 0;
			if (index > children.Count)
				index = children.Count;
			children.Insert(index, child);
			child.ParentFolder = this;
			child.Owner = Owner;
			Owner.AddToGlobalList(child);
			Owner.AssertRepositoryConsistency();
		}

		/// <summary>
		/// Adds a range of children to this folder. In contrast to <see cref="AddChild"/>,
		/// the repository's global dictionary is not updated until it is queried.
		/// </summary>
		public void AddChildren(IEnumerable<RepositoryEntry> childrenToAdd)
		{
			foreach (var child in childrenToAdd)
			{
				// check if name is used
				string nameUsedMessage = IsNameUsed(child.Name);
				if (nameUsedMessage != null)
				{
					throw new RanorexException(nameUsedMessage);
				}

				children.Add(child);
				child.ParentFolder = this;
				child.Owner = Owner;
				Owner.AddToGlobalList(child);
			}
			Owner.AssertRepositoryConsistency();
		}

		/// <summary>
		/// Removes the child from the immediate children of this folder. Does NOT remove the child from any
		/// sub-folders!
		/// </summary>
		public void RemoveChild(RepositoryEntry child)
		{
			Owner.AssertRepositoryConsistency();
			var childAsFolder = child as RepositoryFolder;
			if (childAsFolder != null)
			{
				// remove all children one-by-one (recursively), so that global cache is updated for each
				var grandChildren = childAsFolder.Children;
				for (int i = grandChildren.Count - 1; i >= 0; --i)
					childAsFolder.RemoveChild(grandChildren[i]);
			}
			if (!children.Remove(child))
			{
				throw new ArgumentException("Entry '" + child.Name + "' is not a child of this folder '" + Name + "'.");
			}
			Owner.RemoveFromGlobalList(child);
		}

		/// <summary>
		/// Moves the child into another folder.
		/// </summary>
		public void MoveChild(RepositoryEntry child, RepositoryFolder targetFolder)
		{
			MoveChild(child, targetFolder, false);
		}

		/// <summary>
		/// Moves the child into another folder.
		/// </summary>
		public void MoveChild(RepositoryEntry child, RepositoryFolder targetFolder, bool rebase)
		{
			var oldIndex = children.IndexOf(child);
			if (!children.Remove(child))
			{
				throw new ArgumentException("Entry '" + child.Name + "' is not a child of this folder '" + Name + "'.");
			}

			if (!rebase && !IsMoveChildAllowed(child, targetFolder))
			{
				children.Insert(oldIndex, child);
				throw new ArgumentException("Cannot move entry '" + child.Name + "' to folder '" + targetFolder.Name + "'.");
			}

			if (rebase) // change base path to new constellation
			{
				var rootedParent = child.GetBestRootedParentFolder();
				RebaseEntry(targetFolder, child, rootedParent.AbsolutePath);
			}

			child.ParentFolder = targetFolder;
			targetFolder.children.Add(child);
			child.IsNew = false;
			Owner.AssertRepositoryConsistency();
		}

		/// <summary>
		/// Determines whether or not the target entry is a successor of this folder
		/// </summary>
		/// <returns>true if the target is a successor of this, else false</returns>
		public bool IsParent(RepositoryEntry targetEntry)
		{
			var parent = targetEntry.ParentFolder;
			var found = false;

			for (;parent != null; parent = parent.ParentFolder)
			{
				if (parent == this)
				{
					found = true;
					break;
				}
			}

			return found;
		}

		/// <summary>
		/// Moves the child immediatly before the child entry beforeEntry within the list of children
		/// </summary>
		public void ReorderChildBefore(RepositoryEntry child, RepositoryEntry beforeEntry)
		{

			IsReorderChildAllowed(child, beforeEntry, true);

			var newIndex = children.IndexOf(beforeEntry);
			var oldIndex = children.IndexOf(child);
			children.RemoveAt(oldIndex);
			if (oldIndex < newIndex)
				newIndex--;
			children.Insert(newIndex, child);
		}

		/// <summary>
		/// Determines whether a child can be reordered before a child entry
		/// </summary>
		/// <param name="child">The entry to reorder</param>
		/// <param name="beforeEntry">The entry to put the child before</param>
		/// <param name="throwException">Decides if an exception has to be thrown if the order is not allowed</param>
		/// <returns>True if reordering is allowed, else false</returns>
		public bool IsReorderChildAllowed(RepositoryEntry child, RepositoryEntry beforeEntry, bool throwException)
		{
			if (beforeEntry == null)
			{
				if(throwException)
					throw new ArgumentNullException("beforeEntry");
				return false;
			}

			if (child == null)
			{
				if(throwException)
					throw new ArgumentNullException("child");
				return false;
			}

			if (child == beforeEntry)
			{
				if(throwException)
					throw new ArgumentException("Invalid child and beforeEntry, child and beforeEntry are the same.");
				return false;
			}

			var newIndex = children.IndexOf(beforeEntry);

			if (newIndex >= children.Count || newIndex < 0)
			{
				if(throwException)
					throw new ArgumentException("Invalid new index " + newIndex + "' for child '" + child.Name + "'.");
				return false;
			}

			if (children.IndexOf(child) < 0)
			{
				if(throwException)
					throw new ArgumentException("Entry '" + child.Name + "' is not a child of this folder '" + Name + "'.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// moves a child to the end
		/// </summary>
		public void ReorderChildToEnd(RepositoryEntry child)
		{
			var oldIndex = children.IndexOf(child);

			if (oldIndex < 0)
			{
				throw new ArgumentException("Entry '" + child.Name + "' is not a child of this folder '" + Name + "'.");
			}

			children.RemoveAt(oldIndex);
			children.Add(child);

		}

		/// <summary>
		/// Gets the Xml node.
		/// </summary>
		public override XmlNode GetXmlNode(XmlNode parent, bool withTestImages, RefScreenshotStoreMode refScMode)
		{
			var node = base.GetXmlNode(parent, withTestImages, refScMode);
			node.Name = ParentFolder != null ? "folder" : ElementRepository.RootFolderXmlNodeName;
			foreach (var child in children)
				node.AddChild(child.GetXmlNode(node, withTestImages, refScMode));
			return node;
		}

		/// <summary>
		/// Change base path for childrens recursively
		/// </summary>
		public virtual void ChangeBasePathForChildren(RxPath oldBasePath, RxPath newBasePath)
		{
			foreach (var child in AllEffectiveChildren)
			{
				var childPath = child.AbsolutePath;
				try
				{
					child.AbsolutePath = RxPath.ChangePrefix(childPath, oldBasePath, newBasePath);
				}
				catch (RxPathException e)
				{
					logger.Warn(()=>"Inconsistent repository state for item '" + child.FullName + "' " + e);
					child.AbsolutePath = RxPath.ChangePrefix(childPath, oldBasePath, newBasePath, true);
				}
			}

			foreach (var folder in AllChildFolders)
			{
				if (folder.IsRooted)
				{
					RxPath basePath;
					try
					{
						basePath = RxPath.ChangePrefix(folder.EffectiveBasePath, oldBasePath, newBasePath);
					}
					catch (RxPathException e)
					{
						logger.Warn(()=>"Inconsistent repository state for item '" + folder.FullName + "' " + e);
						basePath = RxPath.ChangePrefix (folder.EffectiveBasePath, oldBasePath, newBasePath,true);
					}

					((folder as RootedRepositoryFolder)).SetBasePath(basePath);
				}
			}
		}

		internal RepositoryFolder GetChildRepositoryFolderByPath(RxPath path)
		{
			foreach (var child in Children)
			{
				var childFolder = child as RootedRepositoryFolder;
				if (childFolder != null && childFolder.RelativeBasePath.Equals(path))
					return childFolder;
			}

			foreach (var repositoryEntry in Children)
			{
				var childFolder = repositoryEntry as RepositoryFolder;
				if (childFolder != null)
				{
					RepositoryFolder result = null;
					result = childFolder.GetChildRepositoryFolderByPath(path);
					if (result != null)
						return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Checks whether the name conflicts with a reserved keyword or the name of a child entry.
		/// </summary>
		/// <returns>A message with the reaseon if the name is used, else null</returns>
		internal string IsNameUsed(string name)
		{
			var lower = name.ToLowerInvariant();

			// Special keyword
			if (lower == selfKeywordLower)
			{
				return string.Format(CoreResources.RepositoryFolderKeywordConflict, name);
			}

			// Conflict with reserved keyword
			if (lower == (selfKeywordLower + infoSuffixLower))
			{
				return string.Format(CoreResources.RepositoryFolderKeywordConflict, name);
			}

			// Check wether name of folder to create ends on "Info"
			var endsWithInfoSuffix = lower.EndsWith(infoSuffixLower);

			// Remove suffix from folder which is to create
			var nameWithoutInfoSuffix = endsWithInfoSuffix ? name.Substring(0, name.Length - InfoSuffix.Length) : String.Empty;
			var lowerNameWithoutInfoSuffix = nameWithoutInfoSuffix.ToLowerInvariant();

			// look for conflicts in siblings
			foreach (var sibling in children)
			{
				var siblingLower = sibling.Name.ToLowerInvariant();

				// name is already used
				if (siblingLower == lower)
				{
					return string.Format(CoreResources.RepositoryFolderNameIsUsed, name);
				}

				// folder to check ends with suffix, but another sibling with equal name exists
				if (siblingLower == (lower + infoSuffixLower))
				{
					return string.Format(CoreResources.RepositoryFolderSuffixConflict, name, InfoSuffix);
				}

				// folder to check has a suffix and name part is already used
				if(endsWithInfoSuffix && siblingLower == lowerNameWithoutInfoSuffix)
				{
					return string.Format(CoreResources.RepositoryFolderWithoutInfoSuffix, name, InfoSuffix, nameWithoutInfoSuffix);
				}
			}

			return null;
		}

		/// <summary>
		/// Collect all items including the current folder for a folder.
		/// </summary>
		private static void CollectAllEntriesRecursive(RepositoryEntry current, List<RepositoryEntry> list)
		{
			list.Add(current);
			var currentAsFolder = current as RepositoryFolder;
			if (currentAsFolder != null)
			{
				foreach (var child in currentAsFolder.Children)
					CollectAllEntriesRecursive (child, list);
			}
		}

		/// <summary>
		/// Collect all items including subfolders for a folder.
		/// </summary>
		private static void CollectChildItemsRecursive(RepositoryFolder folder, List<RepositoryItem> list)
		{
			foreach (var child in folder.Children)
			{
				if (child is RepositoryItem)
					list.Add(child as RepositoryItem);
				if(child is RepositoryFolder)
					CollectChildItemsRecursive(child as RepositoryFolder, list);
			}
		}

		private static void CollectChildRootedFoldersRecursive(RepositoryFolder folder, List<RepositoryFolder> list)
		{
			foreach (var child in folder.Children)
			{
				if (child is RepositoryFolder && (child as RepositoryFolder).IsRooted)
					list.Add(child as RepositoryFolder);
				if(child is RepositoryFolder)
					CollectChildRootedFoldersRecursive(child as RepositoryFolder, list);
			}
		}

		private static void CollectChildFoldersRecursive(RepositoryFolder folder, List<RepositoryFolder> list)
		{
			foreach (var child in folder.Children)
			{
				if (child is RepositoryFolder)
				{
					list.Add(child as RepositoryFolder);
					CollectChildFoldersRecursive(child as RepositoryFolder, list);
				}
			}
		}

		/// <summary>
		/// The owner.
		/// </summary>
		public sealed override ElementRepository Owner {
			get {
				return base.Owner;
			}
			set {
				base.Owner = value;
				foreach (var child in children) {
					child.Owner = value;
				}
			}
		}
	}
}
