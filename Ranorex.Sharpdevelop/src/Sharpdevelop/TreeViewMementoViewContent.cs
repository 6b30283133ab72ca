/*
 * Base view that saves and restores which tree nodes are expanded, and expands the whole tree when
 * no saved list was applied.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using Ranorex.Controls;

namespace Ranorex.Sharpdevelop
{
    internal abstract class TreeViewMementoViewContent : RxViewContent, IMementoCapable
    {
        /// <summary>
        /// Until SetMemento runs, CreateMemento returns an empty set instead of the tree's current
        /// expansion.
        /// </summary>
        private bool isMementoInitialized;

        /// <summary>
        /// Cleared when a saved expand list is applied or after the one expand-all, so ExpandAll
        /// runs at most once.
        /// </summary>
        private bool treeUpdateAll = true;
        public abstract TestingTreeView TreeView { get; }

        public TreeViewMementoViewContent ( ICSharpCode.SharpDevelop.OpenedFile primaryFile )
            : base ( primaryFile )
        {
        }

        public virtual ICSharpCode.Core.Properties CreateMemento ()
        {
            var properties = new ICSharpCode.Core.Properties();
            if ( ! isMementoInitialized )
            {
                return properties;
            }
            var expandedNodes = TreeView.GetNodeExpandListIds();
            properties.Set ( "expand", expandedNodes );

            return properties;
        }

        public virtual void SetMemento ( ICSharpCode.Core.Properties memento )
        {
            isMementoInitialized = true;
            if ( memento.Contains ( "expand" ) )
            {
                var expandedIds = memento.Get( "expand", new List<string>() );
                if ( TreeView.SetNodeExpandList ( expandedIds ) )
                {
                    treeUpdateAll = false;
                }
            }
        }

        /// <summary>
        /// Expands everything on the first window change, but only if SetMemento has not already
        /// applied an expand list.
        /// </summary>
        protected override void OnWorkbenchWindowChanged()
        {
            base.OnWorkbenchWindowChanged();

            if ( treeUpdateAll )
            {
                TreeView.ExpandAll();
                treeUpdateAll = false;
            }
        }
    }
}
