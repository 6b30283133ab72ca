using System;
using Ranorex.Libs.Util;

using Ranorex.Libs.Xml;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Root folder of the repository. It cannot be removed.
	/// </summary>
	[Serializable]
	public class RepositoryRootFolder : RepositoryAppFolder
	{
		internal static readonly RxPath RootPath = new RxPath(Path.InitialSet.Root);

		private RepositoryRootFolder(ElementRepository owner, String name) :
			base(owner, null, name, Role.Host.Name, RootPath, null, Duration.Zero, false)
		{
			// nothing special 
		}

		private RepositoryRootFolder(XmlNode node, ElementRepository owner)
			: base(node, owner, null)
		{
			// nothing special
		}

		/// <summary>
		/// Get the absolute base path
		/// </summary>
		public override RxPath AbsolutePath
		{
			get { return RootPath; }
			set {  }
		}

		/// <summary>
		/// Gets or sets the relative base path. When absolute the same as <see cref="AbsolutePath"/>.
		/// </summary>
		/// <seealso cref="AbsolutePath"/>
		public override RxPath RelativeBasePath
		{
			get { return RootPath; }
			set { }
		}

		/// <summary>
		/// Gets or sets search timeout.
		/// </summary>
		public override Duration SearchTimeout
		{
			get { return Duration.Zero; }
			set { }
		}

		/// <summary>
		/// Creates a RepositoryRootFolder instance.
		/// </summary>
		/// <param name="owner">The owner <see cref="ElementRepository"/>.</param>
		/// <param name="name">name of the item</param>
		public static RepositoryRootFolder Create(ElementRepository owner, string name)
		{
			var root = new RepositoryRootFolder(owner, name);
			root.SearchTimeout = Duration.Zero;
			return root;
		}

		/// <summary>
		/// Change base path for childrens recursively
		/// </summary>
		public override void ChangeBasePathForChildren(RxPath oldBasePath, RxPath newBasePath)
		{
		}

		/// <summary>
		/// Optimizes the base path of this folder.
		/// </summary>
		public override void OptimizeBasePath()
		{
		}

		internal static RepositoryRootFolder Create(XmlNode node, ElementRepository owner)
		{
			var root = new RepositoryRootFolder(node, owner);
			root.SearchTimeout = node.Get("searchtimeout", Configuration.Current.Repository.AppFolderTimeout);
			return root;
		}
	}
}
