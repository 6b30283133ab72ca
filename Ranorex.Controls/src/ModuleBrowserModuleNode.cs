using System.ComponentModel;

using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
    /// <summary>
    /// node of a module
    /// </summary>
    public class ModuleBrowserModuleNode : ModuleBrowserNode, IUpdateNodeObserver, IModuleBrowserNodeWithName
    {
        /// <summary>
        /// internal constructor
        /// </summary>
        internal protected ModuleBrowserModuleNode( string name, CaseInsensitiveString refId, string fileName, ModuleType? moduleType ) : base(name)
        {
            Name        = name;
            RefId       = refId;
            FileName    = fileName;
            ModuleType  = moduleType ?? ModuleType.Unknown;
        }

        /// <summary>
        /// The text shown in the tree and for search. Set only sets Name.
        /// </summary>
        public override string Text
        {
            get
            {
                return Name + (!string.IsNullOrEmpty(ModulePath) ? " ("+ ModulePath +")" : string.Empty);
            }
            set
            {
                Name = value;
            }
        }
        RanorexTreeModel IUpdateNodeObserver.TreeModel
        {
            get
            {
                return Model;
            }
        }

        /// <summary>
        /// hierarchical name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// hierarchical path in repository
        /// </summary>
        public string ModulePath
        {
            get;
            set;
        }

        /// <summary>
        /// The type of the module
        /// </summary>
        public ModuleType ModuleType
        {
            get;
            set;
        }

        /// <summary>
        /// description of node - used for details list
        /// </summary>
        public string Description
        {
            get;
            set;
        }
        
        /// <summary>
        /// determines if the filter string is part of the node text; search case-insensitive;
        /// also searches in description text
        /// </summary>
        public override bool IsSearchResult( string filterString )
        {
            var res = base.IsSearchResult(filterString);

            // match for text or empty filter => return result
            if ( res || string.IsNullOrEmpty(filterString) || string.IsNullOrEmpty(Description) )
            {
                return res;
            }

            // match for description
            return Description.ToUpperInvariant().Contains(filterString.ToUpperInvariant());
        }

        void IUpdateNodeObserver.Update()
        {
            var newImage = TestSuiteUtil.GetTestModuleIcon(ModuleType, RefId);
            if (Image != newImage)
            {
                Image = newImage;
                NotifyNodesChanged();
            }
        }
    }
}
