using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ranorex.Core;
using Ranorex.Core.Path;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;
using Ranorex.Core.Reporting;
using Ranorex.Core.Resolver;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Class that represents both rooted
	/// repository folders
	/// </summary>
	[Serializable]
	public class RootedRepositoryFolder : RepositoryFolder
	{
		/// <summary>
		/// Base path for this repository element folder using long path syntax.
		/// </summary>
		protected RxPath folderBasePath = RxPath.Root;
		
		private bool usecache = true;

		/// <summary>
		/// Creates a new rooted repository folder 
		/// from XML attributes.
		/// </summary>
		internal RootedRepositoryFolder(Ranorex.Libs.Xml.XmlNode node, ElementRepository owner,
                                        RepositoryFolder parentFolder)
		    : base(node, owner, parentFolder)
		{
			usecache = node.Get("usecache", true);
			
			var basePathValidFromXml = false;
			if(node.HasChild("basepath"))
			{
				folderBasePath = RxPath.Parse(node.Child("basepath").InnerText);
				folderBasePath.IsAbsolute = true;
			}
			else
			{
				basePathValidFromXml = true;
			}

            SearchTimeout = node.Get<Duration>("searchtimeout", Ranorex.Core.Configuration.Current.Repository.FolderTimeout);
			
			if(basePathValidFromXml)
			{
				OptimizeBasePath();
			}

            if (CapabilityName == "unknown") SetBasePath(folderBasePath);
		}
		
		
		/// <summary>
		/// Creates a new rooted repository folder
		/// </summary>
		/// <param name="owner">ElementRepository</param>
		/// <param name="parentFolder">The parent folder.</param>
		/// <param name="name">The name.</param>
		/// <param name="capabilityName">The capability name.</param>
		/// <param name="basePath">Base path for this repository element folder using long path syntax.</param>
		/// <param name="searchTimeout">The search timeout.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		protected RootedRepositoryFolder(ElementRepository owner, RepositoryFolder parentFolder,
		                                 string name, string capabilityName, RxPath basePath,
		                                 Duration searchTimeout, bool useCache)
			: base(owner, parentFolder, name, capabilityName)
		{
			SetBasePath(basePath);
			SearchTimeout = searchTimeout;
			UseCache = useCache;
		}
		#region Public properties
		
		/// <summary>
		/// Use cached items
		/// </summary>
		[DisplayName("Use cache")]
		public bool UseCache
		{
			get
			{
				return usecache;
			}
			set
			{
				usecache = value;
			}
		}
		
		
		/// <summary>
		/// Relative basePath, computed from <see cref="folderBasePath"/> and ParentItem.FolderBasePath
		/// </summary>
		[Browsable(false)]
		public virtual RxPath RelativeBasePath
		{
			get
			{
				if (ParentFolder != null)
				{
					return RxPath.RemovePrefix(folderBasePath, ParentFolder.EffectiveBasePath, true); //not .FolderBasePath since that might not exist, this is the long path!
				}
				return folderBasePath;
			}
			set
			{
				value.IsAbsolute = false;
				RxPath newBasePath = RxPath.Concat(ParentFolder.EffectiveBasePath, value);
				ElementRepository.TrackPathChange(this, folderBasePath, newBasePath);
				ChangeBasePathForChildren(folderBasePath, newBasePath);
				SetBasePath(newBasePath);
			}
		}
		
		internal override void AppendChangeStateHash(Libs.LongHash h)
		{
		    base.AppendChangeStateHash(h);
		    h.Add("rooted");
		    h.Add(usecache);
		    h.Add(folderBasePath);
		}

		/// <summary>
		/// Relative basePath from application element folder path
		/// </summary>
		[Browsable(false)]
		public virtual RxPath RelativeToAppFolderBasePath
		{
			get
			{
				RxPath appFolderPath = GetContainingAppFolder().EffectiveBasePath;//not .FolderBasePath since that might not exist, this is the long path!
				return RxPath.RemovePrefix(EffectiveBasePath, appFolderPath, true);
			}
		}
		
		/// <summary>
		/// Absolute path for this repository element folder using long path syntax
		/// </summary>
		[Browsable(true)]
		[DisplayName("Absolute base path")]
		public override RxPath AbsolutePath
		{
			get
			{
				return folderBasePath;
			}
			set
			{
				RxPath valuePath = value;
				if (!valuePath.IsAbsolute)
				{
					valuePath = (RxPath)valuePath.Clone();
					valuePath.IsAbsolute = true;
				}
				ChangeBasePathForChildren(folderBasePath, valuePath);
				ElementRepository.TrackPathChange(this, folderBasePath, valuePath);
				SetBasePath(valuePath);
			}
		}

        #region RobustPath

        /// <summary>
        /// The robust path, if it differs from the Long Path.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Robust path")]
        public override RxPath RobustPath { get; set; }

		/// <summary>
		/// The robust path, if it differs from the Long Path.
		/// </summary>
		[Browsable(false)]
        [DisplayName("Robust path")]
        public override string RobustPathOverride { get; set; }
        #endregion
        #endregion
		
        

        
        #region Public properties
        /// <summary>
        /// flag whether this node is rooted or not
        /// </summary>
        [Browsable(false)]
        public override bool IsRooted
        {
            get { return true; }
        }
        #endregion
        
	    /// <summary>
	    /// Effective base path of the rooted folder
	    /// </summary>
	    [Browsable(false)]
	    public override RxPath EffectiveBasePath
	    {
	        get
	        {
	            return AbsolutePath;
	        }
	    }
	    
        /// <summary>
        /// Create a rooted repository folder
        /// </summary>
        /// <param name="owner">ElementRepository</param>
        /// <param name="name">Name of the element</param>
        /// <param name="basePath">Base path for this repository element folder using long path syntax.</param>
        /// <param name="useCache">Use cache</param>
		public static RootedRepositoryFolder Create(ElementRepository owner, RepositoryFolder parentFolder,
		                                            string name, string capabilityName, RxPath basePath, Duration searchTimeout, bool useCache)
		{
		    return new RootedRepositoryFolder(owner, parentFolder, name, capabilityName, basePath, searchTimeout, useCache) { SearchTimeout = searchTimeout };
		}
		
		/// <summary>
		/// Returns the Xml representation of this node
		/// </summary>
		public override XmlNode GetXmlNode(XmlNode parent, bool withTestImages, RefScreenshotStoreMode refScMode)
		{
			XmlNode node = base.GetXmlNode(parent, withTestImages, refScMode);
			node.Set("isrooted", true);

			node.Set("usecache", usecache);
			node.AddElementChildWithText("basepath", folderBasePath.ToString());
			
			return node;
		}
		
		
		/// <summary>
		/// Cuts away all duplicate base path folders
		/// and creates direct children as needed
		/// </summary>
		public virtual void OptimizeBasePath()
		{
			if(Children.Count > 0)
			{
				List<RxPath> paths = new List<RxPath>();
				
				foreach(RepositoryItem ri in AllEffectiveChildren)
					paths.Add(ri.AbsolutePath);
				
				foreach(RepositoryFolder folder in AllRootedFolders)
					paths.Add(folder.EffectiveBasePath);
				
				RxPath prefix = RxPath.ExtractCommonPrefix(paths);
				
				// remove trailing descendent axes
				for(int i = prefix.Length - 1; i >= 0; )
				{
					LocationStep step = prefix.LocationSteps[i];
					i--;
					
					if(!PathUtil.IsStepGenericAxisExpansion(step))
						break;
					
					prefix.LocationSteps.RemoveAt(i + 1);
				}
				
				SetBasePath(prefix);
			}
		}
		
		/// <summary>
		/// Sets the folder base path and updates the capability name
		/// </summary>
		/// <param name="newBasePath">New base path</param>
		internal void SetBasePath(RxPath newBasePath)
		{
			bool basePathChanged = folderBasePath != newBasePath;
			
			if(basePathChanged)
			{
				LiveElement = null;
				ReferencePath = null;
			}
			
			folderBasePath = newBasePath;
			
			UpdateCapabilityName(newBasePath);
			
			if (basePathChanged)
			{
			    Owner.AddVariablesToStore(newBasePath);
			}
		}
	}
}
