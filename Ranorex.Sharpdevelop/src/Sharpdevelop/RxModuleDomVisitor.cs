/*
 * Abstract base for visitors that turn parsed code entities into module browser nodes. The static
 * maps are shared by every visitor and keep their entries across visits; they are keyed by
 * CaseInsensitiveString module GUIDs or class names. IncludeModules and IncludeProperties are
 * likewise global switches. Each instance carries the entity to visit, the browser, the parent
 * node and a map from include paths to project items.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core.Data;
using Ranorex.Core;
using Ranorex.Controls;

namespace Ranorex.Sharpdevelop
{
	public abstract class RxModuleDomVisitor
	{
        internal static readonly IDictionary<CaseInsensitiveString, ModuleVarItemList> ModuleGuidToPropertiesMap = new Dictionary<CaseInsensitiveString, ModuleVarItemList>();
        internal static readonly IDictionary<CaseInsensitiveString, ModuleVarItemList> ModuleGuidToInternalProperties = new Dictionary<CaseInsensitiveString, ModuleVarItemList>();
        internal static readonly IDictionary<CaseInsensitiveString, string> ModuleGuidToClassNameMap = new Dictionary<CaseInsensitiveString, string>();
        /// <summary>
        /// ClassNameToModuleGuidsMap, ModuleGuidToClassMap and ModuleGuidToFullClassNameMap are
        /// ConcurrentDictionary instances; the other maps are plain Dictionary instances.
        /// </summary>
        internal static readonly IDictionary<CaseInsensitiveString, ICollection<CaseInsensitiveString>> ClassNameToModuleGuidsMap = new ConcurrentDictionary<CaseInsensitiveString, ICollection<CaseInsensitiveString>>();
        internal static readonly IDictionary<CaseInsensitiveString, IClass> ModuleGuidToClassMap = new ConcurrentDictionary<CaseInsensitiveString, IClass>();
		internal static readonly IDictionary<CaseInsensitiveString, string> ModuleGuidToFullClassNameMap = new ConcurrentDictionary<CaseInsensitiveString, string>();
        internal static readonly IDictionary<CaseInsensitiveString, string> ModuleGuidToRelativePathMap = new Dictionary<CaseInsensitiveString, string>();
        internal static readonly IDictionary<CaseInsensitiveString, string> ModuleGuidToFileNameMap = new Dictionary<CaseInsensitiveString, string>();
        internal static readonly IDictionary<CaseInsensitiveString, string> ModuleGuidToDocSummaryMap = new Dictionary<CaseInsensitiveString, string>();

        private static bool includeModules = true;
        private static bool includeProperties = true;

		protected readonly IEntity domContent;
        protected readonly TestModuleBrowser moduleBrowser;
        protected ModuleBrowserNode parent;

        private readonly IDictionary<string, ProjectItem> includeToFolderMap; 

        public static bool IncludeModules 
        { 
            get { return RxModuleDomVisitor.includeModules; }
            set { RxModuleDomVisitor.includeModules = value; }
        }

        public static bool IncludeProperties 
        { 
            get { return RxModuleDomVisitor.includeProperties; }
            set { RxModuleDomVisitor.includeProperties = value; }
        }

        public bool IncludeRootFolders { get; set; }

        public IDictionary<string, ProjectItem> IncludeToFolderMap { get { return includeToFolderMap; } }

        /// <summary>
        /// Chains to the private constructor first, so IncludeRootFolders is already true before
        /// anything else is set. With no map given, the project comes from the entity itself if it
        /// is an IClass, otherwise from its declaring type, so domContent must not be null in that
        /// case.
        /// </summary>
        public RxModuleDomVisitor(IEntity domContent, ModuleBrowserNode parent, TestModuleBrowser testModuleBrowser, IDictionary<string, ProjectItem> includeToFolderMap = null)
            : this()
        {
            this.domContent = domContent;
            this.parent = parent;
            moduleBrowser = testModuleBrowser;
            if (includeToFolderMap == null)
            {
                var project = (IProject) (domContent is IClass ? ((IClass)domContent).ProjectContent.Project : domContent.DeclaringType.ProjectContent.Project);
                this.includeToFolderMap = RxTestingUtil.GetIncludeToFolderMap(project);
            }
            else
            {
                this.includeToFolderMap = includeToFolderMap;
            }
		}

        RxModuleDomVisitor()
        {
            IncludeRootFolders = true;
        }

		
		/// <summary>
		/// Each subclass builds its nodes from domContent, or, in the project visitor, from the
		/// whole project.
		/// </summary>
		public abstract void Visit();
	}
}
