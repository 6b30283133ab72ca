/*
 * Declares the nested types, delegates and static fields of the partial RepositoryEditor class. It
 * holds a tooltip provider that shows a tree node's repository entry comment, the names of two
 * clipboard formats for repository XML and images, a class logger, and the delegate signatures for
 * repository updates, spy edit requests and default drop handling.
 */
using System.Drawing.Drawing2D;
using System.Security.Principal;
using System.Windows;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Newtonsoft.Json;
using NLog;
using Ranorex.Common;
using Ranorex.Contracts;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Path;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs;
using Ranorex.Plugin;
using Ranorex.Plugin.Mobile;

namespace Ranorex.Controls
{
	/// <summary>
	/// Displays the contents of a <see cref="Ranorex.Core.Repository.ElementRepository">element repository</see>
	/// </summary>
	public partial class RepositoryEditor : UserControl, IEntriesSelectable, IReadOnlyCapable, Infrastructure.IHasPropertyContent
	{
		/// <summary>
		/// Supplies tree tooltips by resolving the node to its repository entry through
		/// RepositoryEditor.TryGetRepositoryEntry and returning that entry's Comment.
		/// </summary>
		internal class RepositoryCommentToolTipProvider : IToolTipProvider
		{
			public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
			{
				var entry = RepositoryEditor.TryGetRepositoryEntry(node);
				// A node that resolves to no entry yields an empty string instead of null.
				if (entry == null)
				{
					return string.Empty;
				}
				return entry.Comment;
			}
		}

		private delegate void RepositoryUpdateInvoker(bool doUpdate, bool updateUndo);

		/// <summary>
		/// Both format names go through the same FormatVersionName call with the same number, so
		/// the XML and image formats stay named in step.
		/// </summary>
		private static readonly string ClipboardFormatXml =
			RanorexEnvironment.FormatVersionName("RanorexRepositoryXml", 4);

		private static readonly string ClipboardFormatImages =
			RanorexEnvironment.FormatVersionName("RanorexRepositoryImages", 4);

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();


		/// <summary>
		/// Event delegate for the <see cref="RequestEditInSpy"/> event.
		/// </summary>
		public delegate void RequestEditInSpyEventHandler(RepositoryEntry entry, Core.Data.IDataProvider dataProvider);

		private delegate bool PerformDropDefaultInvoker(ElementInfo info);
	}
}
