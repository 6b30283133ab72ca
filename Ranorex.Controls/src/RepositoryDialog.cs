using System;
using System.Windows.Forms;

using Ranorex.Core;

namespace Ranorex.Controls
{
	#region AsynchAddFilterListItemsDialog
	/// <summary>
	/// Dialog to show the progress for adding a list of filtered items to the repo.
	/// </summary>
	public sealed class AsynchAddFilterListItemsDialog : BaseAsynchDialog
	{
		private readonly RepositoryEditor repositoryEditor;
		private readonly ElementTreeAdv elementTree;

		/// <summary>
		/// Initializes a new instance of the dialog.
		/// </summary>
		public AsynchAddFilterListItemsDialog()
			: this (null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the dialog.
		/// </summary>
		public AsynchAddFilterListItemsDialog(RepositoryEditor repo, ElementTreeAdv tree)
		{
			label.Text = "Getting Elements...";
			Name = "AsynchAddFilterListItemsDialog";
			Text = "Adding Elements to Repository...";
			repositoryEditor = repo;
			elementTree = tree;
		}

		/// <summary>
		/// Called from BaseAsynchDialog in worker thread.
		/// </summary>
		protected override void DoAsynchWork()
		{
			PerformDrop();
		}

		private void PerformDrop()
		{
			if (InvokeRequired)
			{
				Invoke((PerformDropInvoker)PerformDrop);
				return;
			}

			// The cache session covers the whole loop and ends before the repository update.
			using (Libs.PerformanceLogger.Performance.ThreadScope(30,
				"FilterListItems.PerformDrop", null))
			using (new CacheSessionContext())
			{
				UpdateText("Getting elements...");
				int idx = 0;
				foreach (var element in elementTree.FilterLeafList)
				{
					// Only leaves below the tree's current element are added.
					if (!elementTree.CurrentElement.IsAncestor(element))
						continue;
					var ptr = ElementInfo.Create(element,
						captureImage: false, captureLineage: true,
						sourceName: "ElementTree");
					// Leaves that give no ElementInfo are skipped and do not advance the counter.
					if(ptr is null)
						continue;
					//update content
					UpdateText($"Getting element {idx} of {elementTree.FilterLeafList.Count}\r\n{ptr.Path}");
					// Drops skip the per-item refresh. A single UpdateContent follows once all
					// elements are in.
					repositoryEditor.PerformDropNoUpdate(ptr);
					idx++;
				}
			}
			UpdateText("Updating repository");
			repositoryEditor.UpdateContent();
		}

		///<summary>
		/// Delegate for Invoking PerformDrop.
		///</summary>
		private delegate void PerformDropInvoker();
	}

	#endregion // class AsynchAddFilterListItemsDialog

	#region AsynchDropElementsDialog

	/// <summary>
	/// Dialog to show progress for dropping elements to the repository.
	/// </summary>
	public sealed class AsynchDropElementsDialog : BaseAsynchDialog
	{
		private readonly RepositoryEditor repoEditor;
		private readonly ElementInfo elemInfo;
		private readonly ElementTreeAdv elemTree;

		/// <summary>
		/// Initializes a new instance of the dialog.
		/// </summary>
		/// <param name="info">The element to drop.</param>
		public AsynchDropElementsDialog(RepositoryEditor repo, ElementInfo info, ElementTreeAdv tree)
		{
			label.Text = "Getting Elements...";
			Name = "AsynchDropElementsDialog";
			Text = "Adding Elements to Repository...";
			repoEditor = repo;
			elemInfo = info;
			elemTree = tree;
		}

		/// <summary>
		/// Called from BaseAsynchDialog in worker thread.
		/// </summary>
		protected override void DoAsynchWork()
		{
			PerformDrop();
		}

		private void PerformDrop()
		{
			try
			{
				// Does nothing when there is no element or editor.
				if (elemInfo != null && repoEditor != null)
				{
					repoEditor.PerformDropInclChildren(elemInfo, elemTree, this);
				}
			}
			catch(System.Threading.ThreadAbortException)
			{
				elemTree.TreeModel.ClearSubNodesList();
			}
		}
	}
	#endregion // Class AsynchDropElementsDialog
}
