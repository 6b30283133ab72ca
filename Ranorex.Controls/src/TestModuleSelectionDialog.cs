/*
 * Shows a read-only module browser with OK and Cancel buttons, and enables OK only when the tree
 * selection fits SelectionMode. Each selection change reruns UpdateOkButton, and a double-click
 * closes the dialog with OK only while OK is enabled. Callers read CurrentModuleBrowserNodes or
 * CurrentFolderNode once it closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using Button = System.Windows.Forms.Button;
    using Form = System.Windows.Forms.Form;

    /// <summary>
    /// Dialog showing a module browser: the user picks modules (or module groups), or a destination folder.
    /// </summary>
    public class TestModuleSelectionDialog : Form
    {
        private TestModuleBrowser testModuleBrowser;
        private Button buttonOk;
        private Button buttonCancel;
        private Panel panelButtons;

        public TestModuleSelectionDialog()
        {
            InitializeComponent();
            testModuleBrowser.CurrentModuleBrowserNodeChanged += (s, e) => UpdateOkButton();
            testModuleBrowser.TvTestModuleBrowser.LeftButtonDoubleClick += (s, e) =>
            {
                if (buttonOk.Enabled)
                {
                    // Setting DialogResult on a modal form closes it.
                    DialogResult = DialogResult.OK;
                }
            };
            UpdateOkButton();
        }

        public TestModuleBrowser TestModuleBrowser
        {
            get { return testModuleBrowser; }
        }

        /// <summary>
        /// Setting this does not refresh the OK button; the new mode takes effect at the next
        /// selection change.
        /// </summary>
        public ModuleBrowserSelectionMode SelectionMode { get; set; } = ModuleBrowserSelectionMode.SelectModules;

        /// <summary>The selected module and module group nodes.</summary>
        public IEnumerable<ModuleBrowserModuleNode> CurrentModuleBrowserNodes
        {
            // ToList takes a snapshot, so the result does not follow later selection changes.
            get { return SelectedNodes.OfType<ModuleBrowserModuleNode>().ToList(); }
        }

        /// <summary>The selected folder or project node (a destination folder); null if none is selected.</summary>
        public ModuleBrowserNode CurrentFolderNode
        {
            get { return SelectedNodes.FirstOrDefault(n => n is ModuleBrowserFolderNode || n is ModuleBrowserProjectNode); }
        }

        /// <summary>Removes the module and module group folders: only the projects stay to be picked.</summary>
        public void FilterOutModuleFolders()
        {
            foreach (var projectNode in testModuleBrowser.ProjectNodes.ToList())
            {
                // The inner ToList is needed because RemoveNode changes projectNode.Nodes during
                // the loop.
                foreach (var folder in projectNode.Nodes.OfType<ModuleBrowserFolderNode>()
                    .Where(f => f.RefId == TestModuleBrowser.ModuleFolderGuid || f.RefId == TestModuleBrowser.ModuleGroupFolderGuid).ToList())
                {
                    projectNode.RemoveNode(folder, false, true);
                }
            }
            // The model is notified once, after every removal.
            testModuleBrowser.NotifyTreeModel();
        }

        private IEnumerable<ModuleBrowserNode> SelectedNodes
        {
            // Selected tree nodes whose tag is not a ModuleBrowserNode are dropped.
            get { return testModuleBrowser.TvTestModuleBrowser.SelectedNodes.Select(n => n.Tag).OfType<ModuleBrowserNode>(); }
        }

        private void UpdateOkButton()
        {
            // In folder mode a selected project also counts, while modules alone leave OK
            // disabled.
            buttonOk.Enabled = SelectionMode == ModuleBrowserSelectionMode.SelectFolder
                ? CurrentFolderNode != null
                : CurrentModuleBrowserNodes.Any();
        }

        private void InitializeComponent()
        {
            testModuleBrowser = new TestModuleBrowser();
            buttonOk = new Button();
            buttonCancel = new Button();
            panelButtons = new Panel();
            SuspendLayout();

            testModuleBrowser.Dock = DockStyle.Fill;
            testModuleBrowser.IsReadOnly = true;
            testModuleBrowser.ToolbarVisible = false;
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonOk.SetBounds(214, 8, 80, 25);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonCancel.SetBounds(300, 8, 80, 25);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 40;
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(390, 420);
            Controls.Add(testModuleBrowser);
            Controls.Add(panelButtons);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            Text = "Select Modules";
            Name = "TestModuleSelectionDialog";
            ResumeLayout(false);
        }
    }
}
