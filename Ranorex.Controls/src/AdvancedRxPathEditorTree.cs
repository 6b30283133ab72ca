/*
 * Shows an RxPath as a single chain of tree nodes, one per location step: base-path steps come
 * first as gray, read-only ancestors, and the relative path steps follow beneath them. It works in
 * tandem with an AdvancedRxPathEditor. Path edits made in the editor arrive through
 * advEditor_PathChanged, SetPaths and OnUpdatePath, and rebuild the tree with UpdateTreeNodes.
 * Edits made in the tree change the node's LocationStep and then push the path back to the editor
 * through OnPathChanged; these are check boxes and the context-menu axis, node test and optional
 * items. Verification results come back through advEditor_StatusChanged, which caches the found
 * elements, clears pathDirty once the editor is no longer busy, and redraws the status icons. The
 * flags updatingTree, updateAxis and updateNodeTest keep handlers from reacting to the control's
 * own programmatic changes. AdvEditor must be assigned before the control loads or receives paths,
 * since most members dereference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Path;
using Ranorex.Libs;

namespace Ranorex.Controls
{
    /// <summary>
    /// UserControl to edit RxPath with RxPathUI syntax
    /// </summary>
    public class AdvancedRxPathEditorTree : UserControl
    {
        /// <summary>
        /// Verification state of one node; CreateNodeFromStep maps Ok, Warn and Error to status
        /// icons, and None draws no status icon at all.
        /// </summary>
        enum NodeStatus
        {
            None,
            Ok,
            Warn,
            Error,
        }

        /// <summary>
        /// Raised after a tree-side edit has been pushed into the editor by OnPathChanged.
        /// </summary>
        public event EventHandler PathChanged;
        /// <summary>
        /// Raised at the end of advEditor_StatusChanged, after StatusText has been set to the
        /// possibly amended message.
        /// </summary>
        public event EventHandler StatusUpdated;
        /// <summary>
        /// Raised by RefreshFromCurrentPath when the editor has no root element, so the host can
        /// supply one instead of a verification run.
        /// </summary>
        public event EventHandler RequestRootUpdate;

        public AdvancedRxPathEditorTree()
        {
            // Both paths start as the root path so UpdateTreeNodes has non-null paths to walk
            // before the first SetPaths call.
            path = RxPath.Root;
            basePath = RxPath.Root;
            RootElementUnique = true;

            InitializeComponent();

            // Set after InitializeComponent, so it overrides the gray LineColor assigned by the
            // designer code.
            this.treeView.LineColor = Color.Red;
        }

        /// <summary>
        /// When false, advEditor_StatusChanged appends a not-unique note to the status message and
        /// downgrades an Ok result to Warning.
        /// </summary>
        public bool RootElementUnique { get; set; }
        public String StatusText { get; set; }
        /// <summary>
        /// Read from the editor on every access, so it reflects any downgrade made in
        /// advEditor_StatusChanged.
        /// </summary>
        public AdvancedRxPathEditor.VerifyResultStatus StatusLevel
        {
            get
            {
                return advEditor.StatusLevel;
            }
        }

        /// <summary>
        /// Shown in place of the editor while a base-path node is selected; treeView_AfterSelect
        /// uses it without a null check.
        /// </summary>
        public Label BasePathStepInfoLabel { get; set; }

        /// <summary>
        /// The setter moves the StatusChanged and PathChanged subscriptions from the previous
        /// editor to the new one, so a replaced editor no longer drives this tree.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AdvancedRxPathEditor AdvEditor
        {
            get
            {
                return advEditor;
            }
            set
            {
                if (advEditor != null)
                {
                    advEditor.StatusChanged -= advEditor_StatusChanged;
                    advEditor.PathChanged -= advEditor_PathChanged;
                }

                advEditor = value;
                if (advEditor != null)
                {
                    advEditor.StatusChanged += advEditor_StatusChanged;
                    advEditor.PathChanged += advEditor_PathChanged;
                }
            }
        }

        /// <summary>
        /// Does its work only on the first call: it builds the node-test menu from the capabilities
        /// and plugins loaded at that moment. Later calls do nothing because initPending stays
        /// false.
        /// </summary>
        public void UpdateNodeTestList()
        {
            if (initPending)
            {
                initPending = false;

                InitNodeTestList();
                UpdateTreeNodes();

                WinFormsTheme.WinFormsThemeManager.Apply(contextMenuTree);
            }
        }

        /// <summary>
        /// With a root element the editor re-verifies its current path; without one no verification
        /// starts and the host is asked via RequestRootUpdate.
        /// </summary>
        public void RefreshFromCurrentPath()
        {
            if (advEditor.RootElementAvailable)
            {
                advEditor.UpdateFromCurrentPath();
            }
            else
            {
                if (RequestRootUpdate != null)
                  RequestRootUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores the paths in the tree's own form. A null basePath becomes the root path and a
        /// null rootElement becomes the host's element, and path is made relative to basePath. For
        /// example, a base of two steps and a four-step absolute path leave the two remaining steps
        /// in path.
        /// </summary>
        internal void SetPaths(RxPath path, RxPath basePath, Element rootElement, int emptySetLocationStepIndex, bool updatePathEditor)
        {
            this.path = path;
            this.basePath = basePath ?? RxPath.Root;
            this.rootElement = rootElement ?? Host.Current.Element;
            // A base of length 0 means path is kept exactly as passed.
            if (this.basePath.Length > 0)
            {
                this.path = RxPath.RemovePrefix(path, this.basePath, false);
            }

            // Any highlight still waiting for a verification result belonged to the previous path,
            // so it is dropped.
            highlightPending = false;
            this.emptySetLocationStepIndex = emptySetLocationStepIndex;
            OnUpdatePath(updatePathEditor);
        }

        /// <summary>
        /// Builds the axis menu and the first tree once the control loads; the node-test menu is
        /// deferred to UpdateNodeTestList.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitAxisList();
            UpdateTreeNodes();

            WinFormsTheme.WinFormsThemeManager.Apply(contextMenuTree);
        }

        /// <summary>
        /// Every key sets someKeyPressed, which ends a WaitElapsed loop early. Enter is consumed
        /// here so it neither beeps nor reaches default processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            someKeyPressed = true;

            if (keyData == Keys.Enter)
            {
                return true; //just eat it, no beep...
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Cached result elements are dropped first because they belong to the old path. The editor
        /// then receives the new path with its step index at the last step (path.Length - 1). Every
        /// caller in this control passes false for runWorker.
        /// </summary>
        private void OnPathChanged(bool runWorker)
        {
            ClearResultElements();
            advEditor.SetPaths(path, basePath, rootElement, path.Length - 1, runWorker);
            if (PathChanged != null)
                PathChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// resultElementStepIdx -1 means no step has cached elements, so
        /// toolStripButtonHighlight_Click cannot reuse stale results.
        /// </summary>
        private void ClearResultElements()
        {
            currentResultElements = null;
            resultElementStepIdx = -1;
        }

        /// <summary>
        /// Marks the path dirty so nodes show no status until a non-busy status arrives. The tree
        /// only sends the path back to the editor when the change came from the Return key.
        /// </summary>
        void advEditor_PathChanged(object sender, AdvancedRxPathEditor.PathChangedEventArgs args)
        {
            pathDirty = true;
            SetPaths(advEditor.AbsolutePath, advEditor.BasePath, advEditor.RootElement, advEditor.EmptySetLocationStepIndex, args.ChangeReason == AdvancedRxPathEditor.PathChangeReason.ReturnKeyPressed);
        }

        private void OnUpdatePath(bool updateInEditor)
        {
            // Before the window handle exists the new paths are stored but neither the tree nor
            // the cached elements are touched; OnLoad builds the tree later.
            if (!IsHandleCreated)
            {
                // do not update or consume current elements when not active...
                return;
            }

            UpdateTreeNodes();
            ClearResultElements();
            if (updateInEditor)
            {
                // Clamps the remembered selection to the new path, e.g. index 5 with a 3-step path
                // becomes 2. An empty path gives Min(x, -1) = -1, and -1 itself is passed on
                // unchanged.
                if (lastSelectedIndex != -1)
                {
                    lastSelectedIndex = Math.Min(lastSelectedIndex, path.Length - 1);
                }
                advEditor.SetPaths(path, basePath, rootElement, lastSelectedIndex, true);
            }
        }

        /// <summary>
        /// Maps the axis menu captions to Axis values; filled by InitAxisList and read when
        /// checking or applying axis menu items.
        /// </summary>
        readonly Dictionary<string, Axis> nameToAxis = new Dictionary<string, Axis>();

        /// <summary>
        /// Step index last selected by the user; -1 means none, in which case every created node
        /// asks to be selected and the last, deepest one wins.
        /// </summary>
        int lastSelectedIndex = -1;
        /// <summary>
        /// First step index at which the editor found no elements; steps at or beyond it get Error
        /// status. -1 means no such step.
        /// </summary>
        int emptySetLocationStepIndex = -1;

        /// <summary>
        /// Rebuilds the whole tree: each new node is added under the previous one, so the result is
        /// one expanded chain. updatingTree stays true during the rebuild so AfterSelect and
        /// AfterCheck ignore the programmatic selection and check changes.
        /// </summary>
        void UpdateTreeNodes()
        {
            updatingTree = true;

            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            var nodes = treeView.Nodes;
            TreeNode selectedNode = null;

            // The refresh hint shows while the path is dirty, except while the editor is busy
            // verifying.
            if (pathDirty)
            {
                labelRefreshHint.Visible = advEditor.StatusLevel != AdvancedRxPathEditor.VerifyResultStatus.Busy;
            }
            else
            {
                labelRefreshHint.Visible = false;
            }

            Int32 basePathStep = 0;
            // Base steps get Index -1 and are read-only. Their status is Ok or Error only by
            // whether a root element exists, and only the last one is flagged IsRootStep, which
            // enables the root highlight.
            foreach (LocationStep step in basePath.LocationSteps)
            {
                bool shouldSelect;
                NodeStatus nodeStatus = NodeStatus.None;
                if (!advEditor.RootElementAvailable)
                {
                    nodeStatus = NodeStatus.Error;
                }
                else
                {
                    nodeStatus = NodeStatus.Ok;
                }
                TreeNode node = CreateNodeFromStep(-1, step, out shouldSelect, nodeStatus, true, basePathStep == basePath.Length - 1);
                nodes.Add(node);
                if (shouldSelect)
                    selectedNode = node;
                node.ForeColor = Color.DarkGray;
                nodes = node.Nodes;
                basePathStep++;
            }

            // idx counts every step including hidden ones, so a node's Index always equals its
            // step's position in path, which SetLocationStepIndex and the error index rely on.
            Int32 idx = 0;
            foreach (var step in path.LocationSteps)
            {
                // A self step with no name test and no predicates adds nothing readable, so it
                // gets no node but still takes an index.
                if (step.Axis == Axis.Self && step.NodeTest != NodeTest.Name && step.Predicates.Count == 0)
                {
                    idx++; //skip for readability;
                    continue;
                }

                bool shouldSelect;
                NodeStatus nodeStatus = NodeStatus.None;
                if (advEditor.RootElementAvailable)
                {
                    // Status icons appear only when the path is clean and results are cached; e.g.
                    // with emptySetLocationStepIndex 2, steps 0 and 1 are Ok and steps 2 onward
                    // Error.
                    if (!pathDirty)
                    {
                        if (currentResultElements != null)
                        {
                            nodeStatus = (idx >= emptySetLocationStepIndex) && emptySetLocationStepIndex != -1 ? NodeStatus.Error : NodeStatus.Ok;
                        }
                        else
                        {
                            nodeStatus = NodeStatus.None;
                        }
                    }
                    else
                    {
                        nodeStatus = NodeStatus.None;
                    }
                }
                else
                {
                    nodeStatus = NodeStatus.Error;
                }
                TreeNode node = CreateNodeFromStep(idx, step, out shouldSelect, nodeStatus, false, false);
                nodes.Add(node);
                if (shouldSelect)
                    selectedNode = node;
                nodes = node.Nodes;
                idx++;
            }

            // ExpandAll is not a keyboard or mouse action, so treeView_BeforeExpand does not
            // cancel it.
            treeView.ExpandAll();
            if (selectedNode != null)
            {
                // Selecting here while updatingTree is still true keeps treeView_AfterSelect from
                // moving the editor or hiding it.
                treeView.SelectedNode = selectedNode;
                selectedNode.EnsureVisible();
            }

            this.updatingTree = false;
            treeView.EndUpdate();
        }

        /// <summary>
        /// Display texts for the wildcard step shapes recognized in CreateNodeFromStep.
        /// </summary>
        private const String ANY_STR = "(any)";
        private const String ANY_OPTIONAL_STR = "(any optional)";
        private const String ANY_DESCENDANTS_STR = "(any descendants)";

        /// <summary>
        /// Builds one node and its NodeInfo. A descendant-or-self type-node step without predicates
        /// shows as "(any descendants)". A child wildcard without predicates shows as "(any
        /// optional)" or "(any)". Any other step shows its full text. The check box is cleared only
        /// for the descendants and optional forms, matching how treeView_AfterCheck turns an
        /// unchecked step into those forms.
        /// </summary>
        TreeNode CreateNodeFromStep(int idx, LocationStep step, out bool shouldSelect, NodeStatus nodeStatus, bool readOnly, bool isRootStep)
        {
            shouldSelect = false;

            // Fallback icon for node-test names that are not found in the capability lookup.
            Image icon = Role.Unknown.Icon;
            
            String nodeTestName = step.NodeTest == NodeTest.Name ? step.NodeTestName : "*";
            
            var node = new TreeNode(nodeTestName);
            if (ElementEngine.Instance.CapabilityLookup.TryGetValue(nodeTestName, out var capability))
            {
                icon = capability.Icon;
            }
            
            bool isChecked;
            String nodeText = step.ToString();

            String text = String.Empty;
            isChecked = false;

            if (step.Axis == Axis.DescendantOrSelf && step.NodeTest == NodeTest.TypeNode && step.Predicates.Count == 0)
            {
                text = ANY_DESCENDANTS_STR;
                icon = Images.AdvPathEditor_AxisDescOrSelf16;
                isChecked = false;
            }
            else if (step.Axis == Axis.Child
                && (step.NodeTest == NodeTest.TypeNode || step.NodeTest == NodeTest.NameAll)
                && step.Predicates.Count == 0)
            {
                if (step.Optional)
                {
                    text = ANY_OPTIONAL_STR;
                    icon = Images.AdvPathEditor_AxisOptional16;
                    isChecked = false;
                }
                else
                {
                    text = ANY_STR;
                    icon = Images.AdvPathEditor_NodeNameAny16;
                    isChecked = true;
                }
            }
            else
            {
                text = nodeText;
                isChecked = true;
            }

            Image statusIcon = null;
            if (nodeStatus == NodeStatus.Ok)
                statusIcon = Images.Recorder_StatusOK16;
            else if (nodeStatus == NodeStatus.Warn)
                statusIcon = Images.Recorder_StatusWarning16;
            else if (nodeStatus == NodeStatus.Error)
                statusIcon = Images.Recorder_StatusError16;
            else
                statusIcon = null;

            node.Checked = isChecked;

            // Tabs and newlines are removed so the step text draws on a single line.
            text = StringTools2.FilterTabsAndNewlines(text);

            // The node's Text only sizes its hit area; treeView_DrawNode draws NodeInfo.Text, so
            // the padding never appears on screen.
            node.Text = text + " XXXXXXXXXXX"; // for DrawNode width calc

            node.Tag = new NodeInfo { Index = idx, CapIcon = icon, Step = step, StatusIcon = statusIcon, ReadOnly = readOnly, Text = text, IsRootStep = isRootStep, OrigChecked = isChecked };

            // With no remembered selection every node, base steps included, returns true, and
            // UpdateTreeNodes keeps the last one.
            if (idx == lastSelectedIndex || lastSelectedIndex == -1)
                shouldSelect = true;

            return node;
        }

        /// <summary>
        /// Handles each editor status report. It toggles the busy label and highlight commands and
        /// caches the elements found for the editor's current step. It also amends the message for
        /// a non-unique root, runs a pending highlight, and finishes by rebuilding the tree once
        /// verification is over.
        /// </summary>
        void advEditor_StatusChanged(object sender, EventArgs e)
        {
            var status = advEditor.StatusLevel;

            toolStripLabelBusy.Visible = status == AdvancedRxPathEditor.VerifyResultStatus.Busy;
            toolStripButtonHighlight.Enabled = highlightToolStripMenuItem.Enabled = (status == AdvancedRxPathEditor.VerifyResultStatus.Ok || status == AdvancedRxPathEditor.VerifyResultStatus.Warning);

            currentResultElements = advEditor.CurrentElements;
            resultElementStepIdx = advEditor.LocationStepIndex;

            String statusMessage = advEditor.StatusText;
            // Example: Ok while RootElementUnique is false sets the editor to Warning and appends
            // the note. Error keeps Error and also gets the note. The local status keeps the
            // original value for the checks below.
            if (status == AdvancedRxPathEditor.VerifyResultStatus.Ok && !RootElementUnique)
            {
                advEditor.StatusLevel = AdvancedRxPathEditor.VerifyResultStatus.Warning;
                statusMessage = statusMessage + Properties.Resources.SpyStatusMessageParentFolderNotUnique;
            }
            else if (status == AdvancedRxPathEditor.VerifyResultStatus.Error && !RootElementUnique)
            {
                advEditor.StatusLevel = AdvancedRxPathEditor.VerifyResultStatus.Error;
                statusMessage = statusMessage + Properties.Resources.SpyStatusMessageParentFolderNotUnique;
            }

            // A highlight requested while no matching results were cached runs at the first Ok or
            // Warning report.
            if (highlightPending)
            {
                if (status == AdvancedRxPathEditor.VerifyResultStatus.Ok || status == AdvancedRxPathEditor.VerifyResultStatus.Warning)
                {
                    highlightPending = false;
                    ShowCurrentElementsHighlight();
                }
            }

            // The editor's level is read again because it may have been changed above; while Busy
            // the path stays dirty and the tree is left alone.
            if (advEditor.StatusLevel != AdvancedRxPathEditor.VerifyResultStatus.Busy)
            {
                highlightPending = false;
                pathDirty = false;
                emptySetLocationStepIndex = advEditor.EmptySetLocationStepIndex;
                UpdateTreeNodes();
            }

            StatusText = statusMessage;

            if (StatusUpdated != null)
                StatusUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Pumps window messages in 1 ms sleeps until ms milliseconds have passed on sw or a key is
        /// pressed, returning false when a key ended the wait.
        /// </summary>
        bool WaitElapsed(Stopwatch sw, int ms)
        {
            while (sw.ElapsedMilliseconds < ms && !someKeyPressed)
            {
                Application.DoEvents();
                Ranorex.Libs.Threading.ThreadOps.TracedSleep(1);
            }
            return !someKeyPressed;
        }

        bool someKeyPressed = false;

        /// <summary>
        /// Only user-driven expansion is cancelled; programmatic expansion such as ExpandAll still
        /// passes.
        /// </summary>
        void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Mouse, keyboard and plain collapse actions are cancelled, so the chain stays fully
        /// expanded.
        /// </summary>
        void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Action == TreeViewAction.Collapse || e.Action == TreeViewAction.ByMouse || e.Action == TreeViewAction.ByKeyboard)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles user selection; during a rebuild it returns at once.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (updatingTree)
            {
                return;
            }

            var info = (NodeInfo)e.Node.Tag;
            Int32 idx = info.Index;

            // Highlight is enabled only with a root element and a checked selected node, and only
            // for a path step or the last base step.
            toolStripButtonHighlight.Enabled = highlightToolStripMenuItem.Enabled =
                advEditor.RootElementAvailable && treeView.SelectedNode != null && treeView.SelectedNode.Checked &&
                (idx != -1 || (info.IsRootStep && advEditor.RootElementAvailable));

            toolStripButtonRefresh.Enabled = treeView.SelectedNode != null;

            // A path step shows the editor and becomes the remembered selection; a base step hides
            // the editor and shows BasePathStepInfoLabel instead.
            if (idx != -1)
            {
                advEditor.Visible = true;
                lastSelectedIndex = idx;
                BasePathStepInfoLabel.Visible = false;
            }
            else
            {
                advEditor.Visible = false;
                BasePathStepInfoLabel.Visible = true;
            }

            if (e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
            {
                // A check change on a node that was not selected deferred its rebuild and push;
                // the next user selection carries it out here.
                if (requireOnNodeChecked)
                {
                    OnNodeChecked();
                }

                // The editor is moved only when it is not already on this step.
                if (idx != -1 && idx != advEditor.LocationStepIndex)
                {
                    advEditor.SetLocationStepIndex(idx, false);
                }
            }
        }

        /// <summary>
        /// Selects the clicked node and runs the selection logic as a mouse action, so clicking the
        /// node that is already selected still updates the editor and buttons.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            treeView.SelectedNode = e.Node;
            treeView_AfterSelect(sender, new TreeViewEventArgs(e.Node, TreeViewAction.ByMouse));
        }

        /// <summary>
        /// Double click expands only; collapsing by mouse is cancelled in treeView_BeforeCollapse.
        /// </summary>
        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            e.Node.Expand();
        }

        /// <summary>
        /// Read-only base nodes snap back to their original check state, and any other base node is
        /// forced checked. A path step is rewritten. Checking makes it a required NameAll wildcard.
        /// Unchecking clears its predicates and makes it "(any descendants)" on a
        /// descendant-or-self axis, otherwise "(any optional)". Example: a named child step with
        /// predicates, unchecked, becomes "(any optional)". Checked again it shows "(any)", and its
        /// name and predicates are gone.
        /// </summary>
        private void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (updatingTree)
            {
                return;
            }

            var info = (NodeInfo)e.Node.Tag;
            if (info.ReadOnly)
            {
                if (e.Node.Checked != info.OrigChecked)
                {
                    e.Node.Checked = info.OrigChecked;
                }
            }
            else if (info.Index != -1)
            {
                var isChecked = e.Node.Checked;
                var step = ((NodeInfo)e.Node.Tag).Step;
                if (isChecked)
                {
                    if (step.Axis == Axis.DescendantOrSelf)
                    {
                        step.NodeTest = NodeTest.NameAll;
                        step.Optional = false;
                    }
                    else
                    {
                        step.NodeTest = NodeTest.NameAll;
                        step.Optional = false;
                    }
                }
                else
                {
                    step.Predicates.Clear();
                    if (step.Axis == Axis.DescendantOrSelf)
                    {
                        step.NodeTest = NodeTest.TypeNode;
                        step.Optional = false;
                    }
                    else
                    {
                        step.NodeTest = NodeTest.NameAll;
                        step.Optional = true;
                    }
                }
                // The rebuild and push happen at once only for the selected node; otherwise they
                // wait for the next user selection in treeView_AfterSelect.
                if (e.Node.IsSelected)
                {
                    OnNodeChecked();
                }
                else
                {
                    requireOnNodeChecked = true;
                }
            }
            else
            {
                if (!e.Node.Checked)
                    e.Node.Checked = true;
            }
        }

        /// <summary>
        /// Marks the path dirty, rebuilds and repaints, then hands the changed path to the editor
        /// and clears the deferral flag.
        /// </summary>
        private void OnNodeChecked()
        {
            pathDirty = true;
            UpdateTreeNodes();
            Invalidate();
            OnPathChanged(false);

            requireOnNodeChecked = false;
        }

        /// <summary>
        /// Set while the menu code itself changes axis or node-test check marks, so the
        /// CheckedChanged handlers return without editing the step.
        /// </summary>
        bool updateAxis;
        bool updateNodeTest;

        /// <summary>
        /// Node under the mouse when the context menu opened; the axis, node-test and optional
        /// handlers edit this node's step.
        /// </summary>
        TreeNode currentContextNode;

        /// <summary>
        /// Selects the node under the cursor and syncs the menu check marks with its step. The menu
        /// is cancelled over empty space and over base-path nodes (Index -1).
        /// </summary>
        void contextMenuTree_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var pt = treeView.PointToClient(Mouse.Position);
            var node = treeView.GetNodeAt(pt);

            treeView.SelectedNode = node;
            currentContextNode = node;

            if (node != null)
            {
                if (((NodeInfo)node.Tag).Index != -1)
                {
                    var step = ((NodeInfo)node.Tag).Step;

                    updateAxis = true;
                    foreach (ToolStripMenuItem item in toolStripMenuItemAxis.DropDownItems)
                    {
                        if (nameToAxis.ContainsKey(item.Text) && nameToAxis[item.Text] == step.Axis)
                        {
                            item.Checked = true;
                        }
                        else
                        {
                            item.Checked = false;
                        }
                    }
                    updateAxis = false;

                    updateNodeTest = true;
                    if (step.NodeTest == NodeTest.NameAll)
                    {
                        toolStripMenuItemNodeAll.Checked = true;
                    }

                    // Each top-level entry is a category whose sub-items are capability names; an
                    // item is checked when its text equals the step's name test.
                    foreach (var root in toolStripMenuItemNodeName.DropDownItems)
                    {
                        foreach (ToolStripMenuItem item in ((ToolStripMenuItem)root).DropDownItems)
                        {
                            if (step.NodeTest == NodeTest.Name && step.NodeTestName == item.Text)
                            {
                                item.Checked = true;
                            }
                            else
                            {
                                item.Checked = false;
                            }
                        }
                    }
                    updateNodeTest = false;

                    // The optional handler is detached while syncing so setting the check mark
                    // does not write back to the step or rebuild the tree.
                    optionalToolStripMenuItem.CheckedChanged -= new EventHandler(optionalToolStripMenuItem_CheckedChanged);
                    optionalToolStripMenuItem.Checked = step.Optional;
                    optionalToolStripMenuItem.CheckedChanged += new EventHandler(optionalToolStripMenuItem_CheckedChanged);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Applies the optional flag directly to the context node's step, then rebuilds and pushes
        /// the path like the other menu edits.
        /// </summary>
        void optionalToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            if (currentContextNode != null)
            {
                ((NodeInfo)currentContextNode.Tag).Step.Optional = optionalToolStripMenuItem.Checked;
                pathDirty = true;
                UpdateTreeNodes();
                OnPathChanged(false);
            }
        }

        void InitAxisList()
        {
            // The two arrays are parallel: the caption at each position maps to the Axis at the
            // same position, so their order and length must stay matched.
            var axisNames = new string[] { "child", "descendant-or-self", "ancestor", "self", "parent", "descendant", "ancestor-or-self", "preceding-sibling", "following-sibling" };
            var axisNamesVal = new Axis[] { Axis.Child, Axis.DescendantOrSelf, Axis.Ancestor, Axis.Self, Axis.Parent, Axis.Descendant, Axis.AncestorOrSelf, Axis.PrecedingSibling, Axis.FollowingSibling };

            var idx = 0;
            foreach (var name in axisNames)
            {
                nameToAxis[name] = axisNamesVal[idx];

                ToolStripMenuItem item = new ToolStripMenuItem(name) { CheckOnClick = true };
                item.CheckedChanged += tmiAxis_CheckedChanged;

                toolStripMenuItemAxis.DropDownItems.Add(item);
                idx++;
            }
        }

        /// <summary>
        /// Makes the axis items act as a radio group: the others are unchecked under the updateAxis
        /// guard, and the clicked caption's Axis is written into the context step.
        /// </summary>
        void tmiAxis_CheckedChanged(object sender, EventArgs e)
        {
            if (updateAxis)
            {
                return;
            }
            updateAxis = true;
            foreach (ToolStripMenuItem item in toolStripMenuItemAxis.DropDownItems)
            {
                if (item != sender)
                {
                    item.Checked = false;
                }
            }
            if (currentContextNode != null)
            {
                ((NodeInfo)currentContextNode.Tag).Step.Axis = nameToAxis[(sender as ToolStripMenuItem).Text];
                pathDirty = true;
                UpdateTreeNodes();
                OnPathChanged(false);
            }
            updateAxis = false;
        }

        void InitNodeTestList()
        {
            // Clearing first lets the menu be rebuilt. The All handler is removed before being
            // added so a rebuild does not subscribe it twice.
            toolStripMenuItemNodeName.DropDownItems.Clear();
            toolStripMenuItemNodeName.DropDownItems.Add(toolStripMenuItemNodeAll);
            toolStripMenuItemNodeAll.CheckedChanged -= tmiNode_CheckedChanged;
            toolStripMenuItemNodeAll.CheckedChanged += tmiNode_CheckedChanged;

            var rolesMenuItem = new ToolStripMenuItem("Roles");
            toolStripMenuItemNodeName.DropDownItems.Add(rolesMenuItem);

            var roleItems = new List<ToolStripItem>();
            // Roles form their own submenu; the loop below adds one submenu per flavor plugin that
            // brings capabilities.
            foreach (var c in ElementEngine.Instance.Capabilities.Values)
            {
                if (c is Role)
                {
                    roleItems.Add(CreateMenuItem(c.ShortName, c.Icon));
                }
            }
            rolesMenuItem.DropDownItems.AddRange(roleItems.ToArray());

            foreach (var plugin in PluginManager.Instance.LoadedPlugins.Values)
            {
                var flavorPlugin = plugin as FlavorPlugin;

                if (flavorPlugin != null && flavorPlugin.Capabilites.Count > 0)
                {
                    var flavorMenuItem = new ToolStripMenuItem(flavorPlugin.DisplayName);
                    toolStripMenuItemNodeName.DropDownItems.Add(flavorMenuItem);

                    var items = new List<ToolStripItem>();
                    foreach (var c in flavorPlugin.Capabilites)
                    {
                        items.Add(CreateMenuItem(c.ShortName, c.Icon));
                    }
                    flavorMenuItem.DropDownItems.AddRange(items.ToArray());
                }
            }
        }

        /// <summary>
        /// Every capability item toggles on click, and tmiNode_CheckedChanged turns its caption
        /// into the step's node-test name.
        /// </summary>
        ToolStripItem CreateMenuItem(String capname, Image icon)
        {
            var item = new ToolStripMenuItem(capname, icon) { CheckOnClick = true };
            item.CheckedChanged += tmiNode_CheckedChanged;
            return item;
        }

        // handle "ALL"
        void tmiNode_CheckedChanged(object sender, EventArgs e)
        {
            if (updateNodeTest)
            {
                return;
            }
            // The guard is raised before any check marks change so the resulting nested
            // CheckedChanged calls return immediately.
            updateNodeTest = true;
            if (toolStripMenuItemNodeAll != sender)
            {
                toolStripMenuItemNodeAll.Checked = false;
            }
            foreach (ToolStripMenuItem cat in toolStripMenuItemNodeName.DropDownItems)
            {
                foreach (ToolStripMenuItem item in cat.DropDownItems)
                {
                    if (cat != sender)
                    {
                        cat.Checked = false;
                    }
                }
            }
            // All sets a NameAll test; any other item sets a Name test whose name is the item's
            // caption.
            if (currentContextNode != null)
            {
                var step = ((NodeInfo)currentContextNode.Tag).Step;
                if (sender == toolStripMenuItemNodeAll)
                {
                    step.NodeTest = NodeTest.NameAll;
                }
                else
                {
                    step.NodeTest = NodeTest.Name;
                    step.NodeTestName = (sender as ToolStripMenuItem).Text;
                }
                pathDirty = true;
                UpdateTreeNodes();
                OnPathChanged(false);
            }
            updateNodeTest = false;
        }

        /// <summary>
        /// Owner-draws a node from its NodeInfo. It fills the background by focus or selection,
        /// draws the optional status icon and the capability icon at 16x16, then draws the text
        /// vertically centered without wrapping.
        /// </summary>
        void treeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            var g = e.Graphics;
            var bounds = e.Bounds;

            var info = (NodeInfo)e.Node.Tag;

            // Widens the row by 20 px per icon plus 4, e.g. 20 * 2 + 4 = 44 px with a status icon
            // and 24 px without.
            bounds.Width += 20 * (1 + (info.StatusIcon != null ? 1 : 0)) + 4;

            var bgColor = (e.State & TreeNodeStates.Focused) > 0 ? SystemColors.Highlight : ((e.State & TreeNodeStates.Selected) > 0 ? SystemColors.Control : treeView.BackColor);
            var infoColor = info.ReadOnly? WinFormsTheme.WinFormsThemeManager.Text.Color: WinFormsTheme.WinFormsThemeManager.InactiveText.Color;
            var infoColor2 = info.ReadOnly? SystemColors.ControlText: SystemColors.GrayText;
            var fontColor = ((e.State & TreeNodeStates.Focused) > 0) ? SystemColors.HighlightText : ((e.State & TreeNodeStates.Selected) > 0 ? infoColor2 : infoColor);

            bounds.X += 1;
            g.FillRectangle(new SolidBrush(bgColor), bounds);

            int x = bounds.X + 2;
            if (info.StatusIcon != null)
            {
                g.DrawImageUnscaled(info.StatusIcon, x, bounds.Y + (bounds.Height - info.StatusIcon.Height) / 2);
                x += info.StatusIcon.Width + 4;
            }

            var sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit);
            g.DrawImage(info.CapIcon, x, bounds.Y + (bounds.Height - info.CapIcon.Height) / 2, 16, 16);
            x += info.CapIcon.Width + 4;

            // Texts of 2000 characters or more are cut to their first 2000 before measuring and
            // drawing.
            var displText = info.Text.Length < 2000? info.Text: info.Text.Substring(0, 2000);
            var extent = g.MeasureString(displText, treeView.Font, new SizeF(bounds.Width, bounds.Height), sf);
            var y = bounds.Y + (bounds.Height - extent.Height) / 2;

            var rectF = new RectangleF(x, y, bounds.Right - x, bounds.Bottom - y);
            g.DrawString(displText, treeView.Font, new SolidBrush(fontColor), rectF, sf);
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            RefreshFromCurrentPath();
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected node carries no NodeInfo.
        /// </summary>
        NodeInfo GetSelectedNodeInfo()
        {
            if (treeView.SelectedNode == null)
            {
                return null;
            }
            return treeView.SelectedNode.Tag as NodeInfo;
        }

        /// <summary>
        /// Set when a highlight had to wait for verification; consumed by advEditor_StatusChanged
        /// or cleared by SetPaths.
        /// </summary>
        bool highlightPending = false;

        private void toolStripButtonHighlight_Click(object sender, EventArgs e)
        {
            var info = GetSelectedNodeInfo();

            // Three cases: cached elements for the selected path step are shown at once, and the
            // last base step highlights the root. Anything else requests verification and
            // highlights when the result arrives.
            if (currentResultElements != null && resultElementStepIdx == lastSelectedIndex && info != null && info.Index != -1)
            {
                ShowCurrentElementsHighlight();
            }
            else if (info != null && info.Index == -1 && info.IsRootStep)
            {
                ShowRootElementHighlight();
            }
            else
            {
                highlightPending = true;
                RefreshFromCurrentPath();
            }
        }

        /// <summary>
        /// Highlights at most 11 elements for 3000 ms each: the first keeps the default border, the
        /// rest are orange, and the loop breaks once the counter passes 10.
        /// </summary>
        void ShowCurrentElementsHighlight()
        {
            if (currentResultElements != null && currentResultElements.Count > 0)
            {
                var highlighters = new List<Highlighter>();
                int maxRect = 0;
                foreach (Ranorex.Core.Element ele in currentResultElements)
                {
                    var highlighter = new Highlighter();
                    if (maxRect > 0)
                    {
                        highlighter.SetBorderColor(Color.Orange);
                    }
                    ele.EnsureVisible();
                    highlighters.Add(highlighter);
                    highlighter.UpdateFromElement(ele);
                    if (++maxRect > 10)
                        break;
                }

                foreach(var highlighter in highlighters)
                  highlighter.Show(3000);
            }
        }
        
        void ShowRootElementHighlight()
        {
            // The root is highlighted in yellow for 3000 ms, only when the editor has a root
            // element and it is Valid.
            if (advEditor.RootElementAvailable && rootElement.Valid)
            {
                var highlighter = new Highlighter();
                highlighter.SetBorderColor(Color.Yellow);

                rootElement.EnsureVisible();

                highlighter.UpdateFromElement(rootElement);
                highlighter.Show(3000);
            }
        }

        /// <summary>
        /// Disposes the designer components container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedRxPathEditorTree));
            this.contextMenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.optionalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAxis = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemNodeName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemNodeAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.highlightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonHighlight = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelBusy = new System.Windows.Forms.ToolStripLabel();
            this.labelRefreshHint = new System.Windows.Forms.Label();
            this.treeView = new Ranorex.Controls.TreeViewNF();
            this.contextMenuTree.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionalToolStripMenuItem,
            this.toolStripMenuItemAxis,
            this.toolStripMenuItemNodeName,
            this.contextMenuSeparator,
            this.highlightToolStripMenuItem});
            this.contextMenuTree.Name = "contextMenuTree";
            resources.ApplyResources(this.contextMenuTree, "contextMenuTree");
            this.contextMenuTree.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuTree_Opening);
            // 
            // optionalToolStripMenuItem
            // 
            this.optionalToolStripMenuItem.CheckOnClick = true;
            this.optionalToolStripMenuItem.Name = "optionalToolStripMenuItem";
            resources.ApplyResources(this.optionalToolStripMenuItem, "optionalToolStripMenuItem");
            this.optionalToolStripMenuItem.CheckedChanged += new System.EventHandler(this.optionalToolStripMenuItem_CheckedChanged);
            // 
            // toolStripMenuItemAxis
            // 
            this.toolStripMenuItemAxis.Name = "toolStripMenuItemAxis";
            resources.ApplyResources(this.toolStripMenuItemAxis, "toolStripMenuItemAxis");
            // 
            // toolStripMenuItemNodeName
            // 
            this.toolStripMenuItemNodeName.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemNodeAll,
            this.toolStripSeparator1});
            this.toolStripMenuItemNodeName.Name = "toolStripMenuItemNodeName";
            resources.ApplyResources(this.toolStripMenuItemNodeName, "toolStripMenuItemNodeName");
            // 
            // toolStripMenuItemNodeAll
            // 
            this.toolStripMenuItemNodeAll.CheckOnClick = true;
            this.toolStripMenuItemNodeAll.Name = "toolStripMenuItemNodeAll";
            resources.ApplyResources(this.toolStripMenuItemNodeAll, "toolStripMenuItemNodeAll");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // contextMenuSeparator
            // 
            this.contextMenuSeparator.Name = "contextMenuSeparator";
            resources.ApplyResources(this.contextMenuSeparator, "contextMenuSeparator");
            // 
            // highlightToolStripMenuItem
            // 
            this.highlightToolStripMenuItem.Image = global::Ranorex.Controls.Images.Spy_Highlight16;
            this.highlightToolStripMenuItem.Name = "highlightToolStripMenuItem";
            resources.ApplyResources(this.highlightToolStripMenuItem, "highlightToolStripMenuItem");
            this.highlightToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonHighlight_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonRefresh,
            this.toolStripButtonHighlight,
            this.toolStripLabelBusy});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripButtonRefresh
            // 
            this.toolStripButtonRefresh.Image = global::Ranorex.Controls.Images.Spy_Refresh16;
            resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // toolStripButtonHighlight
            // 
            this.toolStripButtonHighlight.Image = global::Ranorex.Controls.Images.Spy_Highlight16;
            resources.ApplyResources(this.toolStripButtonHighlight, "toolStripButtonHighlight");
            this.toolStripButtonHighlight.Name = "toolStripButtonHighlight";
            this.toolStripButtonHighlight.Click += new System.EventHandler(this.toolStripButtonHighlight_Click);
            // 
            // toolStripLabelBusy
            // 
            this.toolStripLabelBusy.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabelBusy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLabelBusy.Image = global::Ranorex.Controls.Images.LoadAnimatedIcon16;
            this.toolStripLabelBusy.Name = "toolStripLabelBusy";
            this.toolStripLabelBusy.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            resources.ApplyResources(this.toolStripLabelBusy, "toolStripLabelBusy");
            // 
            // labelRefreshHint
            // 
            resources.ApplyResources(this.labelRefreshHint, "labelRefreshHint");
            this.labelRefreshHint.AutoEllipsis = true;
            this.labelRefreshHint.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelRefreshHint.Name = "labelRefreshHint";
            // 
            // treeView
            // 
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.CheckBoxes = true;
            this.treeView.ContextMenuStrip = this.contextMenuTree;
            this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView.FullRowSelect = true;
            this.treeView.HideSelection = false;
            this.treeView.ItemHeight = 18;
            this.treeView.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.treeView.Name = "treeView";
            this.treeView.ShowLines = false;
            this.treeView.ShowPlusMinus = false;
            this.treeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCheck);
            this.treeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCollapse);
            this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
            this.treeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeView_DrawNode);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);
            // 
            // AdvancedRxPathEditorTree
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.labelRefreshHint);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.treeView);
            this.DoubleBuffered = true;
            this.Name = "AdvancedRxPathEditorTree";
            resources.ApplyResources(this, "$this");
            this.contextMenuTree.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Relative to basePath once SetPaths has run.
        /// </summary>
        private Ranorex.Core.RxPath path;
        private Ranorex.Core.RxPath basePath;
        /// <summary>
        /// True from a path change until the editor reports a non-busy status; while true, nodes
        /// carry no status icon and the refresh hint may show.
        /// </summary>
        private bool pathDirty;
        private AdvancedRxPathEditor advEditor;
        private Ranorex.Core.Element rootElement;
        /// <summary>
        /// Elements the editor found for step resultElementStepIdx; null when no results are
        /// cached.
        /// </summary>
        private IList<Ranorex.Core.Element> currentResultElements;
        /// <summary>
        /// True only inside UpdateTreeNodes, so selection and check events raised by the rebuild
        /// are ignored.
        /// </summary>
        private bool updatingTree;
        /// <summary>
        /// Set when a non-selected node's check box changed; treeView_AfterSelect then runs
        /// OnNodeChecked.
        /// </summary>
        private bool requireOnNodeChecked;

        /// <summary>
        /// Per-node data kept in TreeNode.Tag. Index is the step's position in path, or -1 for
        /// base-path steps. The tree's edit handlers write their changes into Step before calling
        /// OnPathChanged.
        /// </summary>
        class NodeInfo
        {
            public Int32 Index { get; set; }
            public LocationStep Step { get; set; }
            public Image CapIcon { get; set; }
            public Image StatusIcon { get; set; }
            public String Text { get; set; }
            public Boolean ReadOnly { get; set; }
            public Boolean IsRootStep { get; set; }
            public Boolean OrigChecked { get; set; }
        }

        /// <summary>
        /// Cleared by the first UpdateNodeTestList call, which builds the node-test menu.
        /// </summary>
        bool initPending = true;

        /// <summary>
        /// Step index that currentResultElements belong to; -1 when nothing is cached.
        /// </summary>
        int resultElementStepIdx = -1;
        private IContainer components;
        private TreeViewNF treeView;
        private ContextMenuStrip contextMenuTree;
        private ToolStripMenuItem optionalToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemAxis;
        private ToolStripMenuItem toolStripMenuItemNodeName;
        private ToolStripMenuItem toolStripMenuItemNodeAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStrip toolStrip;
        private ToolStripButton toolStripButtonRefresh;
        private ToolStripButton toolStripButtonHighlight;
        private ToolStripLabel toolStripLabelBusy;
        private ToolStripSeparator contextMenuSeparator;
        private ToolStripMenuItem highlightToolStripMenuItem;
        private Label labelRefreshHint;
    }
}
