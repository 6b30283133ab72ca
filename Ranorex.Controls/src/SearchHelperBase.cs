/*
 * Runs a find feature for a TreeViewAdv from toolbar controls. The constructor wires the text box
 * and buttons. Enter in the box runs ProcessSearchRequest, which has the subclass collect matching
 * nodes, can swap the tree's model for a FilterTreeModel holding only the hits, expands their
 * ancestors and selects the first hit. F3 and the Next/Prev buttons cycle through the shared
 * result list and position. Escape or the close button runs CloseCurrentSearch, which restores the
 * saved model, expand states and drop setting. While idle the box shows a greyed hint text, and
 * SearchUpdated and SearchModeChanged report result and mode changes to listeners.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls;
using Aga.Controls.Tree;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Properties;
using Ranorex.Controls.WinFormsTheme;
using Debug = System.Diagnostics.Debug;

namespace Ranorex.Controls
{
    /// <summary>
    /// Subclasses decide what counts as a match through CollectSearchResultNodes and how matched
    /// text is painted through OnDrawNodeText.
    /// </summary>
    internal abstract class SearchHelperBase
    {
        protected readonly ToolStripButton toolStripButtonCloseSearch;
        protected readonly ToolStripButton toolStripButtonSearchNext;
        protected readonly ToolStripButton toolStripButtonSearchPrev;
        protected readonly ToolStripButton toolStripButtonFilter;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        protected readonly AutoCompleteStringCollection currentSearchHistory = new AutoCompleteStringCollection();

        /// <summary>
        /// Index into currentSearchResults; SearchNext and SearchPrev wrap it within 0..Count-1,
        /// and it is reset to 0 whenever the list is cleared.
        /// </summary>
        protected int currentSearchResultPos;
        protected List<TreeNodeAdv> currentSearchResults = new List<TreeNodeAdv>();
        /// <summary>
        /// String forms of the memento tree's expand list, captured on each search and handed back
        /// to the tree when the search is closed.
        /// </summary>
        private readonly List<string> origExpandStates = new List<string>();

        protected TreeViewAdv treeView;
        protected ToolStripTextBox toolStripTextBoxSearch;
        /// <summary>
        /// Drop setting saved when a filter model is installed, because filtering turns dropping
        /// off.
        /// </summary>
        private bool oldAllowDrop;
        private bool enableFilter, isInSearchMode;
        /// <summary>
        /// Non-null only while a filter model is installed, which is what CloseCurrentSearch checks
        /// before restoring anything.
        /// </summary>
        private ITreeModel origModel;
        private string lastSearchText;

        internal abstract void OnDrawNodeText(Aga.Controls.Tree.NodeControls.DrawEventArgs e);
        protected abstract void CollectSearchResultNodes(List<TreeNodeAdv> results, TreeNodeAdv currentNode);

        public event EventHandler SearchUpdated;
        public event EventHandler SearchModeChanged;

        public bool IsInSearchMode
        {
            get { return isInSearchMode; }
            private set { isInSearchMode = value; }
        }

        /// <summary>
        /// The getter reads the field but the setter writes the text box; the field follows through
        /// the TextChanged handler, so an assignment here reaches LastSearchText only by way of the
        /// box.
        /// </summary>
        public string LastSearchText
        {
            get { return lastSearchText; }
            private set { toolStripTextBoxSearch.Text = value; }
        }

        /// <summary>
        /// Only stores the flag, so a change takes effect at the next ProcessSearchRequest, not on
        /// a search already shown.
        /// </summary>
        internal bool EnableFilter
        {
            get { return enableFilter; }
            set
            {
                if (value == enableFilter) return;
                enableFilter = value;
            }
        }

        protected virtual ITreeModel Model
        {
            get { return treeView.Model; }
        }

        public SearchHelperBase(ToolStripTextBox toolStripTextBoxSearch,
            ToolStripButton toolStripButtonCloseSearch,
            ToolStripButton toolStripButtonSearchNext,
            ToolStripButton toolStripButtonSearchPrev,
            ToolStripButton toolStripButtonFilter,
            TreeViewAdv treeView)
        {
            this.toolStripTextBoxSearch = toolStripTextBoxSearch;
            this.toolStripButtonCloseSearch = toolStripButtonCloseSearch;
            this.toolStripButtonSearchNext = toolStripButtonSearchNext;
            this.toolStripButtonSearchPrev = toolStripButtonSearchPrev;
            this.toolStripButtonFilter = toolStripButtonFilter;

            toolStripButtonFilter.Visible = false;

            toolStripButtonCloseSearch.Click += toolStripButtonCloseSearch_Click;
            toolStripButtonSearchNext.Click += toolStripButtonSearchNext_Click;
            toolStripButtonSearchPrev.Click += toolStripButtonSearchPrev_Click;
            toolStripButtonFilter.CheckedChanged += toolStripButtonFilter_CheckedChanged;

            this.treeView = treeView;
            lastSearchText = toolStripTextBoxSearch.Text;
            toolStripTextBoxSearch.TextChanged += toolStripTextBoxSearch_TextChanged;
            toolStripTextBoxSearch.Enter += toolStripTextBoxSearch_Enter;
            toolStripTextBoxSearch.Leave += toolStripTextBoxSearch_Leave;

            toolStripTextBoxSearch.AutoCompleteCustomSource = currentSearchHistory;
            // Mirrors the flag's initial value of false, so the button starts unchecked.
            toolStripButtonFilter.Checked = this.EnableFilter;

            WinFormsThemeManager.Apply(toolStripTextBoxSearch.TextBox);

            // Runs after TextChanged is hooked, so the hint text written here also becomes
            // lastSearchText.
            SetSearchInfoTextAndStyle();
        }

        /// <summary>
        /// Drops the references to the text box and tree; the event handlers stay attached, so
        /// members that use either one must not run afterwards.
        /// </summary>
        public void Cleanup()
        {
            if (toolStripTextBoxSearch != null)
            {
                toolStripTextBoxSearch = null;
            }

            treeView = null;
        }

        // Process searchbox accelerator keys F3, ENTER & ESC
        // since textbox is owned by by editor UI.
        internal virtual bool ProcessCmdKey(Keys keyData)
        {
            if (keyData == Keys.F3 && currentSearchResults.Count == 0) // add support for F3 to jump to first match in new search
            {
                toolStripTextBoxSearch.Focus();

                return true;
            }
            if (keyData == Keys.F3 && currentSearchResults.Count >= 1) // continue search with next match on F3
            {
                SearchNext();
                return true;
            }
            // Enter is taken only while the search box itself has focus; otherwise the key is left
            // to the caller.
            if (keyData == Keys.Enter && toolStripTextBoxSearch.Focused && LastSearchText != null) // proceed search on enter in search edit field
            {
                ProcessSearchRequest();
                return true;
            }
            if (keyData == Keys.Escape && isInSearchMode) // escape search mode
            {
                CloseCurrentSearch();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps forward: with 3 results at position 2 the next position is 0. With no results the
        /// position becomes 0, nothing is selected, and the tree still gets focus.
        /// </summary>
        internal void SearchNext()
        {
            if (currentSearchResultPos < currentSearchResults.Count - 1)
            {
                currentSearchResultPos++;
            }
            else
            {
                currentSearchResultPos = 0;
            }

            SelectCurrentSearchNode();

            //explicitly focus to TreeView after select search result
            treeView.Focus();
        }

        /// <summary>
        /// Wraps backward: with 3 results at position 0 the next position is 2. With no results the
        /// position becomes -1, but SelectCurrentSearchNode checks Count before indexing.
        /// </summary>
        internal void SearchPrev()
        {
            if (currentSearchResultPos > 0)
            {
                currentSearchResultPos--;
            }
            else
            {
                currentSearchResultPos = currentSearchResults.Count - 1;
            }

            SelectCurrentSearchNode();

            //explicitly focus to TreeView after select search result
            treeView.Focus();
        }

        internal void SelectCurrentSearchNode()
        {
            if (currentSearchResults.Count == 0) return;

            var currNode = currentSearchResults[currentSearchResultPos];

            // Any exception from selecting or scrolling is ignored, so a failed jump leaves the
            // current selection and does not reach the caller.
            try
            {
                treeView.SelectedNode = currNode;
                treeView.ScrollTo(currNode); //workaround: ensurevisible only scrolls horizontal
            }
            catch (Exception)
            {/*eat*/}
        }

        /// <summary>
        /// The update flag decides whether SearchUpdated is raised. The whole body runs inside a
        /// try that only logs a warning, so a failure partway through skips the remaining steps.
        /// </summary>
        internal void CloseCurrentSearch(bool update = true, bool setFocusToTreeView = true)
        {
            try
            {
                currentSearchResultPos = 0;
                currentSearchResults.Clear();

                if (toolStripTextBoxSearch.Control == null)
                {
                    return; // handle appcrash whenever search textbox input was blocked and we exit context menu with Alt+F4.
                }

                // Clearing through the setter empties the box; SetSearchInfoTextAndStyle below
                // then puts the hint back.
                LastSearchText = "";

                toolStripButtonCloseSearch.Visible = false;

                if (origModel != null)
                {
                    try
                    {
                        treeView.BeginUpdate();

                        // The filter model is captured before switching back, so it is disposed
                        // only once the tree no longer uses it.
                        var filterModel = treeView.Model as FilterTreeModel;
                        treeView.Model = origModel;

                        if (filterModel != null)
                        {
                            filterModel.Dispose();
                        }

                        var memento = treeView as ExpandMementoTreeView;
                        if (memento != null)
                        {
                            memento.SetNodeExpandList(origExpandStates);
                        }

                        treeView.AllowDrop = oldAllowDrop;

                        // Cleared so that a second close does not restore the model again.
                        origModel = null;
                    }
                    finally
                    {
                        treeView.EndUpdate();
                    }
                }

                if (setFocusToTreeView)
                {
                    treeView.Focus();
                }

                toolStripButtonSearchNext.Visible = false;
                toolStripButtonSearchPrev.Visible = false;

                SetSearchInfoTextAndStyle();

                // The flag is cleared before the event fires, so handlers already see the tree out
                // of search mode.
                this.isInSearchMode = false;

                OnSearchModeChanged();

                if (update)
                {
                    OnSearchUpdated();
                }
            }
            catch (Exception e)
            {
                logger.Warn(() => "Exception in CloseCurrentSearch(): " + e);
            }
        }

        /// <summary>
        /// A previous result list is discarded first, so every request starts from position 0.
        /// </summary>
        protected virtual void ProcessSearchRequest()
        {
            currentSearchResults.Clear();
            currentSearchResultPos = 0;

            // in expand-memento-mode: search over tree while collecting current expand states.
            // in filter mode: search over tree, build FilterModel and search again.
            CollectSearchResultNodes(currentSearchResults, treeView.Root);

            var memento = treeView as ExpandMementoTreeView;
            if (memento != null)
            {
                // Captured before this method expands the ancestors of hits, so closing the search
                // returns the tree to its pre-search expansion.
                origExpandStates.Clear();
                foreach (var state in memento.NodeExpandList)
                {
                    origExpandStates.Add(state.ToString());
                }
            }

            // Next/Prev are shown only for two or more hits; with a single hit there is nothing to
            // cycle.
            toolStripButtonSearchNext.Visible = currentSearchResults.Count > 1;
            toolStripButtonSearchPrev.Visible = currentSearchResults.Count > 1;

            currentSearchHistory.Add(LastSearchText);

            if (currentSearchResults.Count > 0)
            {
                if (this.EnableFilter)
                {
                    this.origModel = treeView.Model;

                    try
                    {
                        treeView.BeginUpdate();

                        var filterModel = treeView.Model as FilterTreeModel;

                        // If an earlier search left a filter model in place, its OriginalTreeModel
                        // becomes the model to restore and to filter from, so filter models do not
                        // stack on each other.
                        if (filterModel != null)
                        {
                            this.origModel = filterModel.OriginalTreeModel;
                            treeView.Model = origModel;
                        }

                        treeView.Model = CreateFilterModel(currentSearchResults, treeView);
                        // Expands the first top-level node of the newly installed filtered tree.
                        treeView.Root.Children[0].Expand();

                        this.oldAllowDrop = treeView.AllowDrop;

                        treeView.AllowDrop = false;
                    }
                    finally
                    {
                        treeView.EndUpdate();
                    }

                    // update search results (replace orig. treeview nodes with corresponding treenodeadv from new filter model tree)
                    currentSearchResults = GetNodes(currentSearchResults, treeView);
                }

                // Expands every ancestor of each hit. A hit three levels deep expands its parent,
                // grandparent and top-level node in turn, until Parent returns null.
                foreach (var searchResult in currentSearchResults)
                {
                    var node = searchResult;

                    while ((node = node.Parent) != null)
                    {
                        node.Expand();
                    }
                }

                // The first hit is shown and selected, which matches currentSearchResultPos being
                // 0.
                treeView.EnsureVisible(currentSearchResults[0]);
                treeView.ScrollTo(currentSearchResults[0]);
                treeView.SelectedNode = currentSearchResults[0];

                treeView.Invalidate();
                treeView.Focus();
            }
            else
            {
                // With zero hits the user is told, and the text is refocused and selected for
                // retyping.
                MessageBox.Show(Resources.SearchNothingFoundText, Resources.SearchNothingFoundTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                toolStripTextBoxSearch.Focus();
                toolStripTextBoxSearch.SelectAll();
                OnSearchUpdated();
            }

            // Search mode is entered even when nothing matched, so Escape and the close button
            // still apply.
            toolStripButtonCloseSearch.Visible = true;
            this.isInSearchMode = true;
            OnSearchModeChanged();
        }

        /// <summary>
        /// Overridable hook that decides which filter model type is built from the hits.
        /// </summary>
        protected virtual FilterTreeModel CreateFilterModel(IList<TreeNodeAdv> filteredNodes, TreeViewAdv treeViewAdv)
        {
            return new FilterTreeModel(filteredNodes, treeViewAdv);
        }

        protected void OnSearchUpdated()
        {
            if (SearchUpdated != null) SearchUpdated(this, EventArgs.Empty);
        }

        protected void OnSearchModeChanged()
        {
            if (SearchModeChanged != null) SearchModeChanged(this, EventArgs.Empty);
        }

        // Get search result nodes from current treeview instead of using old (possibly invalid) nodes from prev. model
        private static List<TreeNodeAdv> GetNodes(List<TreeNodeAdv> currentSearchResults, TreeViewAdv treeView)
        {
            // Both arguments are required; null throws ArgumentNullException.
            if (currentSearchResults == null) throw new ArgumentNullException("currentSearchResults");
            if (treeView == null) throw new ArgumentNullException("treeView");

            // Nodes of the old tree and the filtered tree are different objects, so each old
            // result is paired with a node of the current tree whose Tag is equal.
            return new List<TreeNodeAdv>(
                currentSearchResults.Intersect(treeView.AllNodes, (first, second) => first.Tag.Equals(second.Tag))
                );
        }

        #region Search eventhandler

        /// <summary>
        /// The hint comes back on leaving only when there are no results and the box is blank or
        /// whitespace.
        /// </summary>
        private void toolStripTextBoxSearch_Leave(object sender, EventArgs e)
        {
            if (currentSearchResults.Count == 0 && String.IsNullOrWhiteSpace(LastSearchText))
            {
                SetSearchInfoTextAndStyle();
            }
        }

        /// <summary>
        /// Entering switches to the normal color and removes only the exact hint text, so text the
        /// user typed is kept.
        /// </summary>
        private void toolStripTextBoxSearch_Enter(object sender, EventArgs e)
        {
            SetSearchTextNormalStyle();
            ClearSearchInfoText();
        }

        private void toolStripTextBoxSearch_TextChanged(object sender, EventArgs e)
        {
            // Keeps lastSearchText in step with the box, including changes made through the
            // LastSearchText setter.
            lastSearchText = toolStripTextBoxSearch.Text;
        }

        private void toolStripButtonCloseSearch_Click(object sender, EventArgs e)
        {
            CloseCurrentSearch();
        }

        private void toolStripButtonSearchNext_Click(object sender, EventArgs e)
        {
            SearchNext();
        }

        private void toolStripButtonSearchPrev_Click(object sender, EventArgs e)
        {
            SearchPrev();
        }

        private void toolStripButtonFilter_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the button's checked state into EnableFilter, so the new state applies from
            // the next search.
            this.EnableFilter = toolStripButtonFilter.Checked;
        }

        #endregion Search eventhandler

        #region Searchbox behavior

        /// <summary>
        /// The hint is written through the box in the inactive color, so LastSearchText equals the
        /// hint until ClearSearchInfoText or a close replaces it.
        /// </summary>
        private void SetSearchInfoTextAndStyle()
        {
            toolStripTextBoxSearch.ForeColor = WinFormsThemeManager.InactiveText.Color;
            LastSearchText = Resources.SearchBackgroundText;
        }

        private void SetSearchTextNormalStyle()
        {
            toolStripTextBoxSearch.ForeColor = WinFormsThemeManager.Text.Color;
        }

        private void ClearSearchInfoText()
        {
            if (LastSearchText == Resources.SearchBackgroundText)
            {
                LastSearchText = "";
            }
        }

        #endregion
    }
}
