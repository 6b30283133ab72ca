/*
 * A base user control for test suite editors that ties a TestingTreeView selection to a
 * PropertyGrid and to automatic data binding of module variables. When the tree selection changes
 * or the tree gains focus, the grid is refilled with the selected entries; a selection change also
 * raises SelectedEntriesChanged. Grid edits are passed on as a flag dictionary to
 * UpdateTestingEditor, which derived editors override. Selection can also be driven from outside,
 * by integer indices or ids that the owner's entry manager resolves. Auto-binding finds the
 * nearest IBindingProvider ancestor, computes the bindable source-to-variable pairs, narrows them
 * to one module, may ask the user, then binds and refreshes the tree.
 */
using System;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Dialogs;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Models;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Controls
{
    internal class TestingEditorBase : UserControl, ITestingEditor, IEntriesSelectable, IHasPropertyContent
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created with the control. Cleanup sets it to null, after which UpdatePropertyGrid does
        /// nothing and PropertyGrid and SelectedObjects return null.
        /// </summary>
        private PropertyGrid propertyGrid = new PropertyGrid();

        /// <summary>
        /// Both grid events are subscribed here, and Cleanup unsubscribes the same two handlers, so
        /// the two lists must be kept in step.
        /// </summary>
        public TestingEditorBase()
        {
            this.propertyGrid.PropertyValueChanged += this.testSuitePropertyGrid_PropertyValueChanged;
            this.propertyGrid.SelectedObjectsChanged += this.PropertyGrid_SelectedObjectsChanged;
        }

        public event Action SelectedObjectsChanged;
        public event EventHandler<EventArgs> SelectedEntriesChanged;

        public PropertyGrid PropertyGrid => this.propertyGrid;
        public object[] SelectedObjects => this.PropertyGrid?.SelectedObjects;

        /// <summary>
        /// The private setter is never called here, so derived editors override this to supply the
        /// tree. OnLoad and every selection method dereference it.
        /// </summary>
        public virtual TestingTreeView TreeView { get; private set; }

        public virtual ITestSuiteEntryRoot Owner { get; private set; }

        public virtual bool IsDirty { get; private set; } = false;

        /// <summary>
        /// Pairs each selected entry with its integer index from the owner's entry manager. The
        /// HashSet drops pairs that SelectedData equality treats as duplicates, and the array order
        /// is not guaranteed to follow the tree order.
        /// </summary>
        SelectedData[] IEntriesSelectable.SelectedDataEntries
        {
            get
            {
                var data = new HashSet<SelectedData>();
                foreach (var entry in this.TreeView.SelectedEntries)
                {
                    var index = ((ITestSuiteEntryRootInternal)this.Owner).EntryManager.HackGetIntForEntry(entry);
                    data.Add(new SelectedData { Index = index, Data = entry });
                }

                return data.ToArray();
            }
        }

        /// <summary>
        /// The event arguments are ignored; this takes the same path as a change made in the grid
        /// itself.
        /// </summary>
        public void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            this.UpdateOnPropertyValueChanged();
        }

        /// <summary>
        /// Only detaches the tree nodes from the update node observer; overrides can build on this.
        /// </summary>
        public virtual void RefreshModel()
        {
            var treeView = this.TreeView;
            if (treeView != null)
            {
                TestSuiteUtil.DetachNodesFromUpdateNodeObserver(treeView);
            }
        }

        public virtual void EditSelectedNode()
        {
        }

        public virtual void UpdateTestingEditor(IDictionary<string, object> properties)
        {
        }

        /// <summary>
        /// Does anything only when the tree model is a TestSuiteTreeModel. An empty array clears
        /// the selection, and indices that cannot be resolved are logged and skipped. With [3, 7]
        /// both entries are appended to the selection; with [3] alone the entry replaces the
        /// current selection.
        /// </summary>
        public void SelectItems(int[] indices)
        {
            var moreThanOne = indices.Length > 1;

            // if model is of type TestsuiteTM
            if (this.TreeView.Model is TestSuiteTreeModel)
            {
                this.TreeView.BeginUpdate();
                this.TreeView.ClearSelection();

                if (indices.Length != 0)
                {
                    foreach (var index in indices)
                    {
                        TestSuiteEntry entry = null;
                        try
                        {
                            entry = ((ITestSuiteEntryRootInternal)this.Owner).EntryManager.HackGetEntryForInt(index);
                        }
                        catch(Exception ex)
                        {
                            // The lambda is evaluated only if error logging is enabled, so the
                            // message is built lazily from this captured copy.
                            var indexString = index.ToString(); // for capture in lambda
                            logger.Error(() => "Could not find entry for index " + indexString + " in FlatEntryList: " + ex);
                        }

                        if (entry != null)
                        {
                            SelectTestingItem(this.TreeView, entry, moreThanOne);
                        }
                    }
                }
                else
                {
                    SelectTestingItem(this.TreeView, null, false);
                }
            }

            this.TreeView.EndUpdate();
        }

        /// <summary>
        /// Selects the node.
        /// </summary>
        /// <param name="id">The id.</param>
        public void SelectNode(CaseInsensitiveString id)
        {
            this.SelectNodesInternal(new object[] { id });
        }

        public virtual void UpdatePropertyGrid()
        {
            if (this.propertyGrid != null)
            {
                this.propertyGrid.SelectedObjects = this.TreeView.SelectedEntries.ToArray();
            }
        }

        /// <summary>
        /// Runs auto-binding for the entry and every module leaf below it. Each module is limited
        /// to its own variables, and the results are discarded.
        /// </summary>
        public void TryAutoBind(TestSuiteEntry entry, bool askUser = true)
        {
            entry.GetCurrentAndDescendants().OfType<TestModuleLeaf>().ToList().ForEach(module =>
            {
                TryAutoBind(module, askUser, out _, out _, bindableSinks => GetFilteredSinks(bindableSinks, module));
            });
        }

        /// <summary>
        /// Looks first at the entry and then at its ancestors to find the nearest IBindingProvider,
        /// and checks every provider in that holder's subtree. A module leaf only counts sinks of
        /// its own variables. The comparison with true turns a null result (no holder found) into
        /// false.
        /// </summary>
        public bool CanAutoBind(TestSuiteEntry entry)
        {
            var bindingHolder = entry.ToEnumerable()
                .Concat(entry.GetAncestors())
                .FirstOrDefault(n => n is IBindingProvider);

            return bindingHolder?.GetCurrentAndDescendants()?.OfType<IBindingProvider>()?.Any(p =>
            {
                var model = new DataBindingModel(p);
                switch (entry)
                {
                    case TestModuleLeaf module:
                        return GetFilteredSinks(model.GetAllBindableSourceSinks(p.DataSources), module).Any();

                    default:
                        return model.GetAllBindableSourceSinks(p.DataSources).Any();
                }
            }) == true;
        }

        /// <summary>
        /// A null item clears the selection. Otherwise the model node is found by a depth-first
        /// search, mapped to its TreeNodeAdv, scrolled into view and selected. When appendSelection
        /// is true the existing selection is kept; when it is false the selection is replaced.
        /// </summary>
        internal static void SelectTestingItem(TreeViewAdv tv, TestSuiteEntry item, bool appendSelection)
        {
            if (item == null)
            {
                tv.ClearSelection();
                return;
            }

            var model = (RanorexTreeModel)tv.Model;
            if (model == null)
            {
                return;
            }

            var rootNode = model.Root;
            if (rootNode == null)
            {
                return;
            }

            var node = FindNodeByTag(rootNode, item);
            if (node != null)
            {
                var treeNodeAdv = tv.FindNodeByTag(node);
                if (treeNodeAdv != null)
                {
                    tv.ScrollTo(treeNodeAdv);
                    tv.EnsureVisible(treeNodeAdv);
                    if (appendSelection)
                    {
                        treeNodeAdv.IsSelected = true;
                    }
                    else
                    {
                        tv.SelectedNode = treeNodeAdv;
                    }

                    tv.SelectionStart = treeNodeAdv;
                    tv.Focus();
                }
            }
        }

        /// <summary>
        /// Returns false for an empty selection, and true only when every selected entry can be
        /// auto-bound.
        /// </summary>
        internal bool CanAutoBindSelectedItems()
        {
            return !this.TreeView.SelectedEntries.IsNullOrEmpty() && this.TreeView.SelectedEntries.All(e => this.CanAutoBind(e));
        }
        /// <summary>
        /// Returns a deferred action that binds all entries selected at the time it runs, without
        /// asking the user.
        /// </summary>
        internal Action GetAutobindProperties()
        {
            var method = new Action(() =>
            {
                this.TreeView.SelectedEntries.ForAll(e => this.TryAutoBind(e, false));
            });
            return method;
        }

        /// <summary>
        /// Binds through the module's nearest IBindingProvider ancestor. With no such ancestor it
        /// returns false, a null model and an empty dictionary. The optional filter narrows the
        /// candidate pairs before the check. On success the tree is fully updated, and the editor
        /// gets the editor-changed and update-bindings flags.
        /// </summary>
        internal bool TryAutoBind(TestModuleLeaf module, bool askUser, 
            out DataBindingModel dataBindingModel, out IDictionary<IDataSourceDescriptor, IList<IModuleVariableId>> bindableSourceSinks,
            Func<IDictionary<IDataSourceDescriptor, IList<IModuleVariableId>>, IDictionary<IDataSourceDescriptor, IList<IModuleVariableId>>> filter = null)
        {
            var parent = module?.GetAncestors().OfType<IBindingProvider>().FirstOrDefault();
            if (parent == null)
            {
                dataBindingModel = null;
                bindableSourceSinks = new Dictionary<IDataSourceDescriptor, IList<IModuleVariableId>>();
                return false;
            }
            dataBindingModel = new DataBindingModel(parent);

            bindableSourceSinks = dataBindingModel.GetAllBindableSourceSinks(parent.DataSources);
            
            if (filter != null)
            {
                bindableSourceSinks = filter(bindableSourceSinks);
            }

            // Because of short-circuit evaluation, the confirmation dialog, owned by the WPF main
            // window, is shown only when there is something to bind and askUser is true.
            if (!bindableSourceSinks.Any() || (askUser && !AutobindVarsConfirmationDialog.ShowDialogConditional(new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle)))
            {
                return false;
            }

            dataBindingModel.AutoBindSourceSinks(bindableSourceSinks);
            this.TreeView.FullUpdate();
            this.UpdateTestingEditor(new Dictionary<string, object> { { PropertyEditorChangedName, true }, { PropertyUpdateBindingsName, true } });
            return true;
        }

        /// <summary>
        /// An empty hook that derived editors can override.
        /// </summary>
        protected virtual void PreCleanup()
        {
        }

        /// <summary>
        /// Detaches both grid handlers and empties the grid's selection before dropping the
        /// reference.
        /// </summary>
        protected virtual void Cleanup()
        {
            if (this.propertyGrid != null)
            {
                this.propertyGrid.SelectedObjectsChanged -= this.PropertyGrid_SelectedObjectsChanged;
                this.propertyGrid.PropertyValueChanged -= this.testSuitePropertyGrid_PropertyValueChanged;
                this.propertyGrid.SelectedObject = null;
                this.propertyGrid.SelectedObjects = null;
                this.propertyGrid = null;
            }
        }

        /// <summary>
        /// The tree handlers are attached only outside design mode, and TreeView must be non-null
        /// by the time the control loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.DesignMode)
            {
                this.TreeView.SelectionChanged += this.TreeView_SelectionChanged;
                this.TreeView.GotFocus += this.TreeView_GotFocus;
            }
        }

        protected void OnSelectedObjectsChanged()
        {
            this.SelectedObjectsChanged?.Invoke();
        }

        /// <summary>
        /// Each inserted module leaf is auto-bound with a user prompt. BeginInvoke posts the call
        /// to the message queue, so it runs after the current insertion handling has finished.
        /// </summary>
        protected void TestTreeView_NodesInserted(object sender, NodesInsertedEventArgs e)
        {
            e.Nodes.OfType<TestSuiteNode>().Select(a => a.Entry).OfType<TestModuleLeaf>().ToList().ForEach(ml => { this.BeginInvoke((Action) (() => this.TryAutoBind(ml))); });
        }

        /// <summary>
        /// Keeps only the variable ids whose ModuleId equals the module's Id, and drops any source
        /// left with none. For example, with A→[m1.x, m2.y] and B→[m2.z] and module m1, the result
        /// is A→[m1.x].
        /// </summary>
        private static IDictionary<IDataSourceDescriptor, IList<IModuleVariableId>> GetFilteredSinks(IDictionary<IDataSourceDescriptor, IList<IModuleVariableId>> bindableSinks, TestModuleLeaf module)
        {
            var sinks = new Dictionary<IDataSourceDescriptor, IList<IModuleVariableId>>();
            foreach (var sink in bindableSinks)
            {
                var moduleSinks = sink.Value.Where(s => s.ModuleId == module.Id).ToList();
                if (moduleSinks.Any())
                {
                    sinks[sink.Key] = moduleSinks;
                }
            }
            return sinks;
        }

        /// <summary>
        /// A pre-order, depth-first search that compares entries with == and returns the first
        /// match, or null if none is found.
        /// </summary>
        private static RanorexTreeNode FindNodeByTag(RanorexTreeNode parent, TestSuiteEntry item)
        {
            // Enumerate all children of the parent..
            foreach (var child in parent.Nodes)
            {
                // check if we found a match
                if (child.ToTestSuiteEntry() == item)
                {
                    return child;
                }

                // Enter recursion and try to find a child
                var foundChild = FindNodeByTag(child, item);

                // check if there was a matching child
                if (foundChild != null)
                {
                    return foundChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Items are either ids or TreeNodeAdv instances. The first id that cannot be resolved ends
        /// the loop early, leaving the items selected before it in place, and layout is resumed on
        /// both exits.
        /// </summary>
        private void SelectNodesInternal(object[] items)
        {
            var moreThanOne = items.Length > 1;
            this.TreeView.SuspendLayout();
            this.TreeView.ClearSelection();

            foreach (var i in items)
            {
                TestSuiteEntry entry = null;

                var cid = i as CaseInsensitiveString;
                if (cid == null)
                {
                    entry = (i as TreeNodeAdv).ToTestSuiteEntry();
                }

                // if the tag is the id, get the node
                if (entry == null && !((ITestSuiteEntryRootInternal)this.Owner).EntryManager.TryGetValue(cid, out entry))
                {
                    this.TreeView.ResumeLayout();
                    return;
                }

                SelectTestingItem(this.TreeView, entry, moreThanOne);
            }

            this.TreeView.ResumeLayout();
        }

        /// <summary>
        /// The grid is refreshed before listeners are told, so handlers of SelectedEntriesChanged
        /// see the new grid contents. The tree is passed on as the sender.
        /// </summary>
        private void TreeView_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdatePropertyGrid();

            this.SelectedEntriesChanged?.Invoke(sender, EventArgs.Empty);
        }

        private void TreeView_GotFocus(object sender, EventArgs e)
        {
            this.UpdatePropertyGrid();
        }

        private void PropertyGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            this.OnSelectedObjectsChanged();
        }

        private void testSuitePropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            this.UpdateOnPropertyValueChanged();
		}

		/// <summary>
		/// Grid edits reach derived editors only as the property-value-changed flag in this
		/// dictionary.
		/// </summary>
		private void UpdateOnPropertyValueChanged()
		{
			var dict = new Dictionary<string, object>()
			{
				{ PropertyValueChangedName, true }
			};

	        this.UpdateTestingEditor(dict);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = nameof(TestingEditorBase);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// TestData updats bindings - check from editor
		/// </summary>
		public static readonly string PropertyUpdateBindingsName = "updatebindings";
		/// <summary>
		/// check if something changed in editor
		/// </summary>
		public static readonly string PropertyEditorChangedName = "editorchanged";
		/// <summary>
		/// check if propertyvalue has changed in editor
		/// </summary>
		public static readonly string PropertyValueChangedName = "propertyvaluechanged";
	}
}
