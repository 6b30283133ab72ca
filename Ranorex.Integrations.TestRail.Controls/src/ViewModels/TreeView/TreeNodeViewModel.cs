namespace Ranorex.Integrations.TestRail.Controls.ViewModels.TreeView
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ranorex.Common;
    using Ranorex.Common.Extensions;
    using Ranorex.Common.Validation;
    using Ranorex.Mvvm;

    /// <summary>
    /// Checkbox node mirroring a data item and its children; in-sync items are locked checked.
    /// </summary>
    internal class TreeNodeViewModel : Bindable
    {
        /// <summary>
        /// New nodes start checked, so everything not yet in sync is selected by default.
        /// </summary>
        private bool? isChecked = true;

        public List<TreeNodeViewModel> Children { get; } = new List<TreeNodeViewModel>();

        private TreeNodeViewModel(IHaveChildren data)
        {
            this.Data = data;
            // The whole child tree is built eagerly from the data at construction.
            this.Children.AddRange(data.Children.Select(c => new TreeNodeViewModel(c)));
        }

        public IHaveChildren Data { get; }

        public Type DataType
        {
            get { return this.Data.GetType(); }
        }

        public string Name
        {
            get { return this.Data.Caption; }
        }

        // Enabled if NOT in sync (greyed out and not interactable, otherwise)
        public virtual bool IsEnabled
        {
            get { return !this.Data.IsInSync; }
        }

        // Always checked if in sync (shouldn't be selected to synchronize...)
        // Otherwise, the value
        public virtual bool? IsChecked
        {
            get
            {
                if (this.Data.IsInSync)
                {
                    return true;
                }

                return this.isChecked;
            }
            set
            {
                // Disabled (in-sync) nodes ignore writes, so a cascade from a parent leaves them
                // and their subtrees untouched.
                if (!this.IsEnabled)
                {
                    return;
                }

                // Children should be the same state
                this.Children.ForAll(c => { c.IsChecked = value; });
                
                // Set this state (which will be checked by children... be careful!)
                this.SetProperty(ref this.isChecked, value);
            }
        }

        /// <summary>
        /// Used to display a "Select All" item at the top-level of test suites,
        /// and manages child selection states.
        /// </summary>
        internal class Root : TreeNodeViewModel
        {
            private readonly ITreeViewHost host;

            public Root(ITreeViewHost host, IHaveChildren data)
                : base(data)
            {
                this.host = host.CheckNotNull(nameof(host));

                foreach (var node in this.Children)
                {
                    node.PropertyChanged += this.HandleChildPropertyChanged;
                }
            }

            // Enabled if any children are enabled
            public override bool IsEnabled
            {
                get { return this.Children.Any(c => c.IsEnabled); }
            }

            // Has a tri-state, calculated based off of child's states
            // On an explicit setting "push" into children
            public override bool? IsChecked
            {
                get
                {
                    // A null child counts as unchecked here, so any mixed child makes the root not
                    // fully checked.
                    if (this.Children.All(c => c.IsChecked ?? false))
                    {
                        return true;
                    }

                    // With no children, the first test already returns true, so an empty root
                    // reads as checked.
                    if (this.Children.All(c => c.IsChecked == false)) // short-circuit(?), don't do a ternary here!
                    {
                        return false;
                    }

                    return null; // tri-state
                }
                set
                {
                    // If currently "neither all true or all false", passing in "false" as an explicit
                    // setting means "all true"
                    if (this.IsChecked == null && value == false)
                    {
                        // Clicking a mixed root cycles it to all checked instead of clearing
                        // everything.
                        value = true;
                    }

                    this.Children.ForAll(c => { c.IsChecked = value; });
                }
            }

            private void HandleChildPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(this.IsChecked))
                {
                    // Only direct children are subscribed; deeper changes reach here only through
                    // a child's own IsChecked change.
                    this.OnPropertyChanged(nameof(this.IsChecked));

                    // Inform the tree that a checkbox has changed
                    // This is only triggered outside of simple tri-state changes which are done through an explicit setting
                    this.host.TreeViewHasChanged();
                }
            }
        }
    }
}
