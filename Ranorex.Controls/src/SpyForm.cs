using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	using TabPage = System.Windows.Forms.TabPage;

	/// <summary>
	/// The Spy's window: the element tree over the engine's root (or over an opened snapshot), the attributes of the
	/// selected element and its path; snapshots are opened from and saved to files. In repository edit mode
	/// (<see cref="EditRepositoryEntry"/>) the path editor holds a repository entry's path, which the host
	/// writes back through <see cref="ApplyPathToEntry"/> when <see cref="ApplyPathRequested"/> is raised.
	/// </summary>
	public class SpyForm : Form
	{
		public const string SnapshotFilter = "Snapshot files (*.rxsnp)|*.rxsnp|All files (*.*)|*.*";

		private readonly ElementTreeAdv elementTree;
		private readonly ListView attributeList;
		private readonly RxPathEditor pathEditor;
		private readonly TabControl tabs;
		private readonly ToolStripStatusLabel statusLabel;
		private ElementSnapshot snapshot;
		private string editedEntryPath;
		private TrackerCheckBox tracker;
		private bool tracking;

		public SpyForm()
		{
			Text = "Spy";
			Width = 900;
			Height = 600;

			pathEditor = new RxPathEditor { Name = "pathEditor", Dock = DockStyle.Top, Height = 20, SupportEditMode = true };
			pathEditor.ApplyButtonClicked += (s, e) => ApplyPathRequested?.Invoke(this, EventArgs.Empty);
			elementTree = new ElementTreeAdv { Name = "elementTree", Dock = DockStyle.Fill, ShowSendToRepository = true };
			elementTree.InternalStatusChanged += ElementTree_InternalStatusChanged;
			attributeList = new ListView { Name = "attributeList", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			attributeList.Columns.Add("Attribute", 150);
			attributeList.Columns.Add("Value", 250);

			var split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 450 };
			split.Panel1.Controls.Add(elementTree);
			split.Panel2.Controls.Add(attributeList);
			tabs = new TabControl { Name = "tabs", Dock = DockStyle.Fill };
			var elementTab = new TabPage("Element") { Name = "elementTab" };
			elementTab.Controls.Add(split);
			tabs.TabPages.Add(elementTab);

			var menu = new MenuStrip();
			var fileMenu = new ToolStripMenuItem("&File");
			fileMenu.DropDownItems.Add("&Open Snapshot...", null, (s, e) => OpenSnapshotWithDialog());
			fileMenu.DropDownItems.Add("&Save Snapshot...", null, (s, e) => SaveSnapshotWithDialog());
			fileMenu.DropDownItems.Add("&Browse Local Host", null, (s, e) => BrowseLocalHost());
			fileMenu.DropDownItems.Add("E&xit", null, (s, e) => Close());
			var viewMenu = new ToolStripMenuItem("&View");
			viewMenu.DropDownItems.Add("&Refresh", null, (s, e) => RefreshTree());
			viewMenu.DropDownItems.Add("&Track", null, (s, e) => StartTracking());
			menu.Items.Add(fileMenu);
			menu.Items.Add(viewMenu);

			var status = new StatusStrip();
			statusLabel = new ToolStripStatusLabel { Name = "statusLabel" };
			status.Items.Add(statusLabel);

			Controls.Add(tabs);
			Controls.Add(pathEditor);
			Controls.Add(menu);
			Controls.Add(status);
			MainMenuStrip = menu;
		}

		/// <summary>Set by the hosts that show the Spy beside their own window (recorder, studio, maintenance mode).</summary>
		public bool StudioMode { get; set; }

		/// <summary>True once <see cref="InitSpyForm"/> has filled the tree.</summary>
		public bool IsLoaded { get; private set; }

		public event EventHandler SpyFormInitialized;

		/// <summary>Raised when the user applies the path of the edited repository entry (the path editor's apply button).</summary>
		public event EventHandler ApplyPathRequested;

		/// <summary>Raised when the tracking of an element on the screen starts.</summary>
		public event EventHandler TrackingStarted;

		/// <summary>Raised when the tracking of an element on the screen stops.</summary>
		public event EventHandler TrackingStopped;

		/// <summary>Asks the host for the repository that elements are added to.</summary>
		public event Func<ElementRepository> CurrentRepositoryRequested;

		/// <summary>The element selected in the tree, or null; setting it selects the element below the shown root.</summary>
		public Element CurrentElement
		{
			get { return elementTree.CurrentElement; }
			set { SelectElement(value); }
		}

		/// <summary>The element tree (the engine's root or an opened snapshot).</summary>
		public ElementTreeAdv ElementTree => elementTree;

		/// <summary>The path editor above the tree.</summary>
		public RxPathEditor RxPathEditor => pathEditor;

		/// <summary>The path in the path editor (null while it does not parse); setting it shows the path and selects its element.</summary>
		public RxPath CurrentPath
		{
			get { return pathEditor.CurrentPath; }
			set
			{
				SelectElementOfPath(value);
				pathEditor.Text = value == null ? string.Empty : value.ToString();
			}
		}

		/// <summary>True while a repository entry's path is edited.</summary>
		public bool RepositoryEditMode { get; private set; }

		/// <summary>The repository entry whose path is edited, or null.</summary>
		internal IRepositoryEntry EditedEntry { get; private set; }

		/// <summary>The robust path that goes with the path in the editor: the entry's, or that of the element last selected.</summary>
		public RxPath RobustPath { get; private set; }

		/// <summary>Whether closing with a changed path offers Cancel beside Yes and No.</summary>
		public bool ShowRepoEditModeModifiedCancelButton { get; set; } = true;

		/// <summary>True while tracking runs in instant mode (the host's windows stay as they are).</summary>
		public bool IsInInstantTrackingMode { get; private set; }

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
		}

		/// <summary>Raises <see cref="SpyFormInitialized"/> once the window is shown, so that hosts that subscribe after
		/// <see cref="InitSpyForm"/> (maintenance mode's search path) are called.</summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			SpyFormInitialized?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Tracks the element under the mouse; a click selects it in the tree.</summary>
		public void StartTracking()
		{
			try
			{
				if (tracker == null)
				{
					tracker = new TrackerCheckBox { StopAfterClick = true, Size = new System.Drawing.Size(0, 0) };
					tracker.InternalStatusChanged += Tracker_InternalStatusChanged;
					Controls.Add(tracker);
				}
				tracker.CurrentRoot = Host.Local.Element;
				tracker.Start();
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		private void Tracker_InternalStatusChanged(object sender, EventArgs e)
		{
			var running = tracker.CurrentState == TrackerCheckBox.TrackerState.Running;
			if (running && !tracking)
			{
				tracking = true;
				IsInInstantTrackingMode = tracker.IsInInstantTrackingMode;
				TrackingStarted?.Invoke(this, EventArgs.Empty);
			}
			else if (!running && tracking)
			{
				tracking = false;
				SelectElement(tracker.CurrentElement);
				TrackingStopped?.Invoke(this, EventArgs.Empty);
				IsInInstantTrackingMode = false;
			}
		}

		/// <summary>Brings the element tab (tree and attributes) to the front.</summary>
		public void SwitchToElementTab()
		{
			tabs.SelectedIndex = 0;
		}

		/// <summary>
		/// Edits the path of a repository entry: the path editor shows the entry's absolute path in edit mode with its
		/// apply button; the base path of the entry's rooted parent folder is protected. Returns that base path (the
		/// path a new item's relative path is added to), or an empty path where the entry is rooted itself.
		/// </summary>
		internal RxPath EditRepositoryEntry(IRepositoryEntry entry, IDataProvider dataProvider)
		{
			EditedEntry = entry;
			RepositoryEditMode = true;
			Text = "Spy - " + entry.FullName;
			SelectElementOfPath(entry.AbsolutePath);
			RobustPath = entry.RobustPath;

			var rootedFolder = entry.GetBestRootedParentFolderOrSelf();
			var folderPath = rootedFolder == null || rootedFolder == entry || rootedFolder.AbsolutePath == null
				? RxPath.Parse(string.Empty)
				: rootedFolder.AbsolutePath;

			pathEditor.DataProvider = dataProvider;
			pathEditor.ShowApplyButton = true;
			pathEditor.EditMode = true;
			pathEditor.ProtectedPrefixLength = folderPath.ToString().Length;
			editedEntryPath = entry.AbsolutePath == null ? string.Empty : entry.AbsolutePath.ToString();
			pathEditor.Text = editedEntryPath;
			return folderPath;
		}

		/// <summary>
		/// Writes the path editor's path (and the robust path) into the edited entry; a path that does not parse, or
		/// that the entry refuses, is not written and the status line says why.
		/// </summary>
		public void ApplyPathToEntry()
		{
			var path = pathEditor.CurrentPath;
			if (!RepositoryEditMode || EditedEntry == null || path == null)
			{
				statusLabel.Text = "The path is not valid: " + pathEditor.Text;
				return;
			}
			try
			{
				EditedEntry.AbsolutePath = path;
				EditedEntry.RobustPath = RobustPath;
			}
			catch (Exception ex) when (ex is ArgumentException || ex is RxPathException)
			{
				ShowError(ex);
				return;
			}
			editedEntryPath = pathEditor.Text;
			statusLabel.Text = "Path applied to " + EditedEntry.FullName;
		}

		/// <summary>Ends repository edit mode: the path editor shows the selected element's path again.</summary>
		public void LeaveRepositoryEditMode()
		{
			RepositoryEditMode = false;
			EditedEntry = null;
			RobustPath = null;
			Text = "Spy";
			pathEditor.ShowApplyButton = false;
			pathEditor.EditMode = false;
			pathEditor.ProtectedPrefixLength = 0;
			pathEditor.DataProvider = null;
		}

		/// <summary>
		/// Where the edited path differs from the entry's, asks whether to apply it (Yes raises <see cref="ApplyPathRequested"/>).
		/// Returns false when the user cancels.
		/// </summary>
		public bool ConfirmApplyOnPathChanged()
		{
			if (!RepositoryEditMode || EditedEntry == null || pathEditor.Text == editedEntryPath)
				return true;

			var answer = MessageBox.Show(this, "The path of '" + EditedEntry.FullName + "' has changed. Apply the new path?", "Spy",
				ShowRepoEditModeModifiedCancelButton ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (answer == DialogResult.Cancel)
				return false;
			if (answer == DialogResult.Yes)
				ApplyPathRequested?.Invoke(this, EventArgs.Empty);
			return true;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!e.Cancel && e.CloseReason == CloseReason.UserClosing && !ConfirmApplyOnPathChanged())
				e.Cancel = true;
			base.OnFormClosing(e);
		}

		/// <summary>Shows the engine's local root (the desktop) in the tree.</summary>
		public void BrowseLocalHost()
		{
			snapshot = null;
			try
			{
				ClearElementView();
				elementTree.UpdateCurrentHost();
				statusLabel.Text = "Local host";
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		public void RefreshTree()
		{
			if (snapshot != null)
				elementTree.RefreshTree(true);
			else
				BrowseLocalHost();
		}

		public void OpenSnapshot(string fileName)
		{
			try
			{
				ClearElementView();
				snapshot = elementTree.LoadSnapshotFromFile(fileName);
				statusLabel.Text = fileName;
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

		private void ClearElementView()
		{
			attributeList.Items.Clear();
			if (!RepositoryEditMode)
				pathEditor.Text = string.Empty;
		}

		private void ShowError(Exception ex)
		{
			var message = ex.Message;
			for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
				message += " " + inner.Message;
			statusLabel.Text = message;
			Console.Error.WriteLine("Spy: " + message);
		}

		private void SelectElementOfPath(RxPath path)
		{
			if (path == null || path.ToString().Length == 0)
				return;
			try
			{
				Element element;
				if (Host.Local.Element.TryFindSingle(path, Duration.Zero, out element))
					SelectElement(element);
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		private void SelectElement(Element element)
		{
			try
			{
				elementTree.UpdateElementData(element);
				ShowElement(element);
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		private void ElementTree_InternalStatusChanged(object sender, EventArgs e)
		{
			ShowElement(elementTree.CurrentElement);
		}

		private void ShowElement(Element element)
		{
			attributeList.Items.Clear();
			if (element == null)
				return;
			try
			{
				foreach (var attribute in element.Attributes)
					attributeList.Items.Add(new ListViewItem(new[] { attribute.DisplayName, Convert.ToString(element.GetAttributeValue(attribute.DisplayName)) }));
				if (RepositoryEditMode)
					RobustPath = RxPathBuilder.BuildElementPath(null, element, PathBuildMode.Default, true);
				pathEditor.Text = element.GetPath(PathBuildMode.Default).ToString();
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}
	}
}
