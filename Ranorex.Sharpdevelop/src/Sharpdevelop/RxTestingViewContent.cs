/*
 * Base view for testing editors. It adds column widths to the saved tree memento, detaches tree
 * nodes from the update observer on disposal, and builds navigation points from the current
 * selection.
 */
using System.Linq;
using System.Collections.Generic;
using Aga.Controls.Tree;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Addins;
using Ranorex.Controls;
using Ranorex.Core.Testing;

namespace Ranorex.Sharpdevelop
{
	abstract class RxTestingViewContent : TreeViewMementoViewContent
	{
		protected RxTestingViewContent (OpenedFile primaryFile)
			: base (primaryFile)
		{
		}

		public override void Dispose ()
		{
			var testingEditor = RxTestingUtil.GetTestingEditorByViewContent ( this as IViewContent );
			if ( testingEditor != null && testingEditor.TreeView != null )
			{
				// detach nodes from UpdateNodeObserver
				TestSuiteUtil.DetachNodesFromUpdateNodeObserver ( testingEditor.TreeView );
			}
			
			base.Dispose();
		}

		public override ICSharpCode.Core.Properties CreateMemento ()
		{
			var memento = base.CreateMemento();
			// Stored next to whatever the base memento holds, even when the base returns an empty
			// set.
			memento.Set ( "columnWidth", TreeView.Columns.Select ( c => c.Width ).ToList() );
			return memento;
		}

		public override void SetMemento ( ICSharpCode.Core.Properties memento )
		{
			base.SetMemento ( memento );
			var columnWidthList = memento.Get ( "columnWidth", new List<int>() );
			// Applies only as many widths as both lists have; five saved widths and three columns
			// set the first three.
			for ( var i = 0; i < System.Math.Min ( columnWidthList.Count, TreeView.Columns.Count ); i++ )
			{
				TreeView.Columns[i].Width = columnWidthList[i];
			}
		}

		public override INavigationPoint BuildNavPoint ()
		{
			string title;
			var selectedEntries = itemsSelectable.SelectedDataEntries;
			if ( selectedEntries.Length == 0 )
			{
				title = "No selection";
			}
			else
			{
				// Titles come from the first selected entry and its parent; Data and Parent must
				// be TestSuiteEntry, or the casts throw.
				var head = (TestSuiteEntry)selectedEntries[0].Data;
				if ( selectedEntries.Length == 1 )
				{
					title = head.Name + " - " + ((TestSuiteEntry)head.Parent).Name;
				}
				else
				{
					title = ((TestSuiteEntry)head.Parent).Name + " : <Multiple Selection>";
				}
			}
			// The point carries the indices of all selected entries and the file name.
			return new RxViewNavigationPoint ( selectedEntries.Select ( i => i.Index ).ToArray(),
				PrimaryFileName, title );
		}
	}
}
