using System;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	using TreeNode = System.Windows.Forms.TreeNode;

	/// <summary>
	/// The Spy's window: the element tree over the engine's root (or over an opened snapshot), the attributes of the
	/// selected element and its path; snapshots are opened from and saved to files.
	/// </summary>
	public class SpyForm : Form
	{
		public const string SnapshotFilter = "Snapshot files (*.rxsnp)|*.rxsnp|All files (*.*)|*.*";

		private readonly TreeView elementTree;
		private readonly ListView attributeList;
		private readonly TextBox pathBox;
		private readonly ToolStripStatusLabel statusLabel;
		private ElementSnapshot snapshot;

		public SpyForm()
		{
			Text = "Spy";
			Width = 900;
			Height = 600;

			pathBox = new TextBox { Name = "pathBox", Dock = DockStyle.Top, ReadOnly = true };
			elementTree = new TreeView { Name = "elementTree", Dock = DockStyle.Fill, HideSelection = false };
			elementTree.BeforeExpand += ElementTree_BeforeExpand;
			elementTree.AfterSelect += ElementTree_AfterSelect;
			attributeList = new ListView { Name = "attributeList", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			attributeList.Columns.Add("Attribute", 150);
			attributeList.Columns.Add("Value", 250);

			var split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 450 };
			split.Panel1.Controls.Add(elementTree);
			split.Panel2.Controls.Add(attributeList);

			var menu = new MenuStrip();
			var fileMenu = new ToolStripMenuItem("&File");
			fileMenu.DropDownItems.Add("&Open Snapshot...", null, (s, e) => OpenSnapshotWithDialog());
			fileMenu.DropDownItems.Add("&Save Snapshot...", null, (s, e) => SaveSnapshotWithDialog());
			fileMenu.DropDownItems.Add("&Browse Local Host", null, (s, e) => BrowseLocalHost());
			fileMenu.DropDownItems.Add("E&xit", null, (s, e) => Close());
			var viewMenu = new ToolStripMenuItem("&View");
			viewMenu.DropDownItems.Add("&Refresh", null, (s, e) => RefreshTree());
			menu.Items.Add(fileMenu);
			menu.Items.Add(viewMenu);

			var status = new StatusStrip();
			statusLabel = new ToolStripStatusLabel { Name = "statusLabel" };
			status.Items.Add(statusLabel);

			Controls.Add(split);
			Controls.Add(pathBox);
			Controls.Add(menu);
			Controls.Add(status);
			MainMenuStrip = menu;
		}

		/// <summary>Set by the hosts that show the Spy beside their own window (recorder, studio, maintenance mode).</summary>
		public bool StudioMode { get; set; }

		/// <summary>True once <see cref="InitSpyForm"/> has filled the tree.</summary>
		public bool IsLoaded { get; private set; }

		public event EventHandler SpyFormInitialized;

		/// <summary>The element selected in the tree, or null.</summary>
		public Element CurrentElement => elementTree.SelectedNode?.Tag as Element;

		/// <summary>The status line: the last error or what the tree shows.</summary>
		public string StatusText => statusLabel.Text;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!IsLoaded)
				InitSpyForm();
		}

		public void InitSpyForm()
		{
			BrowseLocalHost();
			IsLoaded = true;
			SpyFormInitialized?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Shows the engine's local root (the desktop) in the tree.</summary>
		public void BrowseLocalHost()
		{
			snapshot = null;
			try
			{
				ShowRoot(Host.Local.Element, "Local host");
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		public void RefreshTree()
		{
			if (snapshot != null)
				ShowRoot(snapshot.RootElement, snapshot.Description);
			else
				BrowseLocalHost();
		}

		public void OpenSnapshot(string fileName)
		{
			try
			{
				snapshot = ElementSnapshot.CreateFromFile(fileName);
				ShowRoot(snapshot.RootElement, fileName);
			}
			catch (Exception ex)
			{
				snapshot = null;
				ShowError(ex);
			}
		}

		/// <summary>Saves the opened snapshot, else a snapshot of the selected element.</summary>
		public void SaveSnapshot(string fileName)
		{
			try
			{
				var toSave = snapshot ?? ElementSnapshot.Capture(CurrentElement ?? Host.Local.Element, false);
				toSave.SaveToFile(fileName);
				statusLabel.Text = "Snapshot saved to " + fileName;
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		private void OpenSnapshotWithDialog()
		{
			using (var dialog = new OpenFileDialog { Filter = SnapshotFilter })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenSnapshot(dialog.FileName);
			}
		}

		private void SaveSnapshotWithDialog()
		{
			using (var dialog = new SaveFileDialog { Filter = SnapshotFilter, DefaultExt = "rxsnp" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SaveSnapshot(dialog.FileName);
			}
		}

		private void ShowRoot(Element root, string source)
		{
			elementTree.BeginUpdate();
			elementTree.Nodes.Clear();
			attributeList.Items.Clear();
			pathBox.Text = string.Empty;
			var node = CreateNode(root);
			elementTree.Nodes.Add(node);
			node.Expand();
			elementTree.EndUpdate();
			statusLabel.Text = source;
		}

		private void ShowError(Exception ex)
		{
			var message = ex.Message;
			for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
				message += " " + inner.Message;
			statusLabel.Text = message;
			Console.Error.WriteLine("Spy: " + message);
		}

		private static TreeNode CreateNode(Element element)
		{
			var node = new TreeNode(element.ToString()) { Tag = element };
			node.Nodes.Add(new TreeNode());
			return node;
		}

		private void ElementTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			var element = e.Node.Tag as Element;
			if (element == null || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
				return;
			e.Node.Nodes.Clear();
			try
			{
				foreach (var child in element.Children)
					e.Node.Nodes.Add(CreateNode(child));
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		private void ElementTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			var element = e.Node.Tag as Element;
			attributeList.Items.Clear();
			if (element == null)
				return;
			try
			{
				foreach (var attribute in element.Attributes)
					attributeList.Items.Add(new ListViewItem(new[] { attribute.DisplayName, Convert.ToString(element.GetAttributeValue(attribute.DisplayName)) }));
				pathBox.Text = element.GetPath(PathBuildMode.Default).ToString();
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}
	}
}
