using System.ComponentModel;

using Ranorex.Core;
using Ranorex.Core.Path;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Class that represents a simple
	/// repository folder
	/// </summary>
	public class SimpleRepositoryFolder : RepositoryFolder
	{
		/// <summary>
		/// Creates a new simple repository folder
		/// </summary>
		/// <param name="parentFolder">The parent folder.</param>
		/// <param name="name">The name.</param>
		/// <param name="capabilityName">The capability name.</param>
		public SimpleRepositoryFolder(ElementRepository owner, RepositoryFolder parentFolder,
		                              string name, string capabilityName)
			: base(owner, parentFolder, name, capabilityName)
		{
		}

		/// <summary>
		/// Creates a new simple repository folder
		/// from XML attributes.
		/// </summary>
		internal SimpleRepositoryFolder(XmlNode node,
		                                ElementRepository owner, RepositoryFolder parentFolder)
			: base(node, owner, parentFolder)
		{
		}
		
		#region Public properties
		
		/// <summary>
		/// flag whether this node is rooted or not
		/// </summary>
		[Browsable(false)]
		public override bool IsRooted{ get{ return false; } }
		
		/// <summary>
		/// Absolute path for this repository element folder using the long path syntax.
		/// </summary>
		[Browsable(false)]
		public override RxPath AbsolutePath
		{
			get
			{
				return null;
			}
			set
			{
				// do nothing
			}
		}
        #region RobustPath

		/// <summary>
		/// The robust path, if it differs from the Long Path.
		/// </summary>
		[Browsable(false)]
		public override RxPath RobustPath
		{
			get
			{
				return null;
			}
			set
			{
				// do nothing
			}
		}
		
        /// <summary>
		/// The robust path override string
		/// </summary>
		[Browsable(false)]
		public override string RobustPathOverride
        {
            get
            {
                return null;
            }
            set
            {
                // do nothing
            }
        }
        
        #endregion
        #endregion
		
		
		/// <summary>
		/// Effective base path of the simple folder
		/// </summary>
		public override RxPath EffectiveBasePath
		{
			get
			{
				RepositoryFolder cur = ParentFolder;
				while(cur != null)
				{
					if(cur.IsRooted)
						return cur.EffectiveBasePath;
					
					cur = cur.ParentFolder;
				}
				return RxPath.Root;
			}
		}
		
		
		/// <summary>
		/// The effective timeout to use when resolving items
		/// in this repository folder.
		/// </summary>
		[Browsable(false)]
		public override Duration EffectiveTimeout
		{
			get
			{
				return this.ParentFolder.EffectiveTimeout;
			}
		}
		#region UseEnsureVisible property
		/// <summary>
		/// Flag if items should be brought into the visble region of the screen
		/// </summary>
		[Browsable(false)]
		public override bool? UseEnsureVisible
		{
			get
			{
				return base.UseEnsureVisible;
			}
			set
			{
				base.UseEnsureVisible = value;
			}
		}
		#endregion
		#region LiveElement property
		[Browsable(false)]
		public override Element LiveElement
		{
			get { return  base.LiveElement; }
			set { 	base.LiveElement = value; }
		}

		#endregion
		/// <summary>
		/// Returns the Xml representation of this node
		/// </summary>
		public override XmlNode GetXmlNode(XmlNode parent, bool withTestImages, RefScreenshotStoreMode refScMode)
		{
			XmlNode node = base.GetXmlNode(parent, withTestImages, refScMode);
			node.Set("isrooted", false);
			
			return node;
		}
	}
}
