using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using NLog;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// A entry in the repository. Can be an element or just a container for elements.
	/// </summary>
	[Serializable]
	public sealed class RepositoryItem : RepositoryEntry
	{
		private RxPath path;
		private RxPath robustPath;

		private static readonly Logger logger = LogManager.GetCurrentClassLogger ();

		/// <summary>
		/// Creates a new RepositoryItem.
		/// </summary>
		public RepositoryItem (ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName, RxPath path, Duration searchTimeout, bool? useEnsureVisible)
			: this(owner, parentFolder, name, capabilityName, path, null, searchTimeout, useEnsureVisible)
		{
			Init(parentFolder, path, null, searchTimeout);
		}

		/// <summary>
		/// Creates a new RepositoryItem.
		/// </summary>
		/// <param name="owner">The owner <see cref="ElementRepository"/>.</param>
		/// <param name="parentFolder">The parent <see cref="RepositoryFolder"/>.</param>
		/// <param name="name">The item name.</param>
		/// <param name="capabilityName">The item's capability name.</param>
		/// <param name="path">The item ranorex path.</param>
		/// <param name="robustPath">The item's robust path (maybe <code>null</code>).</param>
		/// <param name="searchTimeout">The search timeout.</param>
		/// <param name="useEnsureVisible">Whether elements should be made visible (scrolled into) before clicking.</param>
		public RepositoryItem(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName, RxPath path, RxPath robustPath, Duration searchTimeout, bool? useEnsureVisible)
			: base(owner, name, capabilityName, useEnsureVisible, parentFolder)
		{
			Init(parentFolder, path, robustPath, searchTimeout);
		}

		/// <summary>
		/// Creates a new RepositoryItem.
		/// </summary>
		public RepositoryItem(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName, RxPath path, Guid id, Duration searchTimeout, bool? useEnsureVisible):  this(owner, parentFolder, name, capabilityName, path, null, id, searchTimeout, useEnsureVisible)
		{
		}

		/// <summary>
		/// Creates a new RepositoryItem.
		/// </summary>
		/// <param name="owner">The owner <see cref="ElementRepository"/>.</param>
		/// <param name="parentFolder">The parent <see cref="RepositoryFolder"/>.</param>
		/// <param name="name">The item name.</param>
		/// <param name="capabilityName">The item capabilityName.</param>
		/// <param name="path">The item ranorex path.</param>
		/// <param name="robustPath">The item robustpath (or <code>null</code>).</param>
		/// <param name="id">The item unique id.</param>
		/// <param name="searchTimeout">The search timeout.</param>
		/// <param name="useEnsureVisible">Whether elements should be made visible (scrolled into) before clicking.</param>
		public RepositoryItem(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName, RxPath path, RxPath robustPath, Guid id, Duration searchTimeout, bool? useEnsureVisible)
			: base(owner, name, capabilityName, useEnsureVisible, parentFolder)
		{
			Id = id;
			this.path = path;
			this.robustPath = robustPath;
			SearchTimeout = searchTimeout;
		}

		/// <summary>
		/// Creates a new RepositoryItem.
		/// </summary>
		public RepositoryItem(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName, RxPath path, Duration searchTimeout, bool? useEnsureVisible, SortedList<string, CompressedImage> images, IList<string> additionalCapNames):this(owner, parentFolder, name, capabilityName, path, null, searchTimeout, useEnsureVisible, images, additionalCapNames)
		{
		}

		/// <summary>
		/// Creates a new RepositoryItem.
		/// </summary>
		/// <param name="owner">The owner <see cref="ElementRepository"/>.</param>
		/// <param name="parentFolder">The parent <see cref="RepositoryFolder"/>.</param>
		/// <param name="name">The item name.</param>
		/// <param name="capabilityName">The item capabilityName.</param>
		/// <param name="path">The item path.</param>
		/// <param name="robustPath">The item robustpath (or <code>null</code>).</param>
		/// <param name="searchTimeout">The search timeout.</param>
		/// <param name="useEnsureVisible">Whether elements should be made visible (scrolled into) before clicking.</param>
		/// <param name="images">The images of this element.</param>
		/// <param name="additionalCapNames">an additional capabilty names used for the capability search</param>
		public RepositoryItem(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName, RxPath path, RxPath robustPath, Duration searchTimeout, bool? useEnsureVisible, SortedList<string, CompressedImage> images, IList<string> additionalCapNames)
			: base(owner, name, capabilityName, useEnsureVisible, parentFolder, images, additionalCapNames)
		{
			Init(parentFolder, path, robustPath, searchTimeout);
		}

		/// <summary>
		/// Creates a new RepositoryItem from an Xml node.
		/// </summary>
		public RepositoryItem(XmlNode node, ElementRepository owner, RepositoryFolder parentFolder)
			: base(node, owner, parentFolder)
		{
			path = new RxPath(node.InnerText);
			if (node.HasAttribute(RB_PATH) && !string.IsNullOrWhiteSpace(node[RB_PATH]))
			{
				robustPath = new RxPath(node[RB_PATH]);
			}

			SearchTimeout = node.Get("searchtimeout", Configuration.Current.Repository.ItemTimeout);
		}

		/// <summary>
		/// The absolute path.
		/// </summary>
		[DisplayName("Absolute Path")]
		[Browsable(true)]
		public override RxPath AbsolutePath {
			get { return path; }
			set {
				if (!value.IsAbsolute || value.Length == 0) {
					throw new ArgumentException("The path '" + value + "' is invalid.");
				}
				ElementRepository.TrackPathChange(this,path,value);
				SetAbsPath (value);
			}
		}

		/// <summary>
		/// The relative path. Relative to the dots leading to the parent folder of this element.
		/// </summary>
		[Browsable(false)]
		public RxPath RelativePath
		{
			get
			{
				return RxPath.RemovePrefix(path, ParentFolder.EffectiveBasePath, true);
			}
			set
			{
				if (value.IsAbsolute)
				{
					throw new RanorexException ("Cannot set an absolute value for a relative item path.");
				}
				var absolutePath = RxPath.Concat(ParentFolder.EffectiveBasePath, value);
				ElementRepository.TrackPathChange(this, path, absolutePath);
				SetAbsPath (absolutePath);
			}
		}

		/// <summary>
		/// The relative app path. Relative to the dots leading to the parent folder of this element.
		/// </summary>
		[Browsable(false)]
		public RxPath RelativeAppPath
		{
			get
			{
				RepositoryAppFolder parentAppFolder = GetContainingAppFolder();
				return RxPath.RemovePrefix(path, parentAppFolder.AbsolutePath, true);
			}
		}

		/// <summary>
		/// Relative robust path or <code>null</code>.
		/// </summary>
		[Browsable(false)]
		public override RxPath RobustPath {
			get {
				if (robustPath == null) {
					return null;
				}
				return RxPath.RemovePrefix (robustPath, ParentFolder.EffectiveBasePath, true);
			}
			set {
				if (value != null && !value.IsAbsolute) {
					throw new RanorexException ("The robust path need to be an absolute path.");
				}
				robustPath = value;
			}
		}

		/// <summary>
		/// The robust path.
		/// </summary>
		[DisplayName ("Robust path")]
		[Browsable (true)]
		public override string RobustPathOverride {
			get {
				if (robustPath == null) {
					return null;
				}
				return robustPath.ToString ();
			}
			set {
				if ((value != null) && (value != ""))
				{
					// robust paths be relative or absolute
					// if no dots are given at the beginning (within the syntactic sugar notation), all xpaths will begin at the first xpath entry
					// better use ... at the beginning of your xpaths if possible
					var newpath = new RxPath (value);
					// if path is relative to parent folder, make it absolute by prepending base path
					if (!ParentFolder.EffectiveBasePath.IsPrefixOf (newpath)) {
						newpath = RxPath.Concat (ParentFolder.EffectiveBasePath, newpath);
					}
					robustPath = newpath;

				}
				else
				{
					robustPath = (RxPath)"";
				}
			}
		}

		/// <summary>
		/// Gets the parent folder in which this items parent folder is being rooted in terms of absolute path
		/// </summary>
		public RootedRepositoryFolder GetParentRootedFolder()
		{
			for (var current = ParentFolder; current != null; current = current.ParentFolder)
			{
				if( !(current is RepositoryAppFolder) && current.IsRooted)
					return current as RootedRepositoryFolder;
			}
			return null;
		}

		/// <summary>
		/// Gets the Xml node.
		/// </summary>
		public override XmlNode GetXmlNode (XmlNode parent, bool withTestImages, RefScreenshotStoreMode refScMode)
		{
			var node = base.GetXmlNode (parent, withTestImages, refScMode);
			node.Name = "item";
			node[RB_PATH] = robustPath != null ? robustPath.ToString() : string.Empty;
			node.AddText (path.ToString ());
			return node;
		}

		internal override void AppendChangeStateHash(LongHash h)
		{
			base.AppendChangeStateHash(h);
			h.Add("item");
			h.Add(path);
			h.Add(robustPath);
		}

		/// <summary>
		/// Initializes the item.
		/// </summary>
		/// <param name="parentFolder">The parent folder of this item.</param>
		/// <param name="path">The path of this item.</param>
		/// <param name="robustPath">The robust path.</param>
		/// <param name="searchTimeout">The search timeout.</param>
		private void Init(RepositoryFolder parentFolder, RxPath path, RxPath robustPath, Duration searchTimeout)
		{
			var parentFolderCheckPath = parentFolder.EffectiveBasePath;
			if (!(parentFolderCheckPath.IsPrefixOf (path)))
			{
				logger.Warn(()=>"Item path violation. '"+parentFolderCheckPath+"' is not a prefix of '"+ path +"'.");
			}

			this.path = path;
			this.robustPath = robustPath;

			// add all variables found to store
			Owner.AddVariablesToStore (path);
			// and variables found in robust path
			if (robustPath != null) {
				Owner.AddVariablesToStore (robustPath);
			}

			SearchTimeout = searchTimeout;
		}

		/// <summary>
		/// Resets this element item to the specified path.
		/// </summary>
		/// <param name="path">The new path.</param>
		private void SetAbsPath(RxPath path)
		{
			if (this.path != path) {
				LiveElement = null;
				ReferencePath = null;
			}
			this.path = path;

			// update the capability name to mirror the current xpath
			UpdateCapabilityName(path);
		}
	}
}
