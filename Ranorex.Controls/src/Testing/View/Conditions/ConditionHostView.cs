/*
 * Builds the conditions tab in code: a toolbar bound to the host view model's switch, combine
 * operator and commands, above a scrolling list that renders each builder view model as a
 * ConditionBuilderView. SetDataContext must be called first to create the view model for a
 * container; until then saving does nothing. Every property change of the view model marks the
 * dialog dirty through the supplied callback. SaveConditionToContainer serializes the edited root
 * to XML and reads it back against the target container.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Conditions;
using Ranorex.Libs.Xml;

namespace Ranorex.Controls.Testing.View.Conditions
{
    using Button = System.Windows.Controls.Button;
    using CheckBox = System.Windows.Controls.CheckBox;
    using ComboBox = System.Windows.Controls.ComboBox;

    /// <summary>
    /// The conditions tab of the test-case dialog (WPF, hosted in an element host): the switch for conditional
    /// execution, how the conditions combine, one <see cref="ConditionBuilderView"/> per condition, and add/clear.
    /// It edits the dialog's copy of the test case; <see cref="SaveConditionToContainer"/> writes the result back.
    /// </summary>
    internal class ConditionHostView : UserControl
    {
        private ConditionHostViewModel viewModel;
        private Action<bool> setDirty;

        public ConditionHostView()
        {
            var enabled = new CheckBox { Content = ConditionBuilderResources.ConditionalExecutionDescription, Margin = new Thickness(4) };
            // Binding paths are names on the host view model and resolve against DataContext,
            // which SetDataContext assigns later.
            enabled.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(IConditionHostViewModel.IsConditionalExecutionEnabled)));

            var comparison = new ComboBox { Width = 80, Margin = new Thickness(4) };
            comparison.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(IConditionHostViewModel.LogicalComparisonOperators)));
            comparison.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(IConditionHostViewModel.SelectedLogicalComparisonOperator)));

            var add = new Button { Content = ConditionBuilderResources.AddRule, Width = 30, Margin = new Thickness(4) };
            add.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(nameof(IConditionHostViewModel.CommandAddCondition)));
            var clear = new Button { Content = ConditionBuilderResources.ClearConditionsText, Margin = new Thickness(4) };
            clear.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(nameof(IConditionHostViewModel.CommandClearConditions)));

            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(enabled);
            bar.Children.Add(comparison);
            bar.Children.Add(add);
            bar.Children.Add(clear);

            // The template creates one ConditionBuilderView per builder view model, and that view
            // model becomes the view's DataContext.
            var conditions = new ItemsControl
            {
                ItemTemplate = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ConditionBuilderView)) }
            };
            conditions.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(IConditionHostViewModel.ConditionBuilderViewModels)));

            var panel = new DockPanel();
            // Only the bar is docked to the top. The scroll viewer, added last, fills the rest of
            // the panel because DockPanel fills with its last child by default.
            DockPanel.SetDock(bar, Dock.Top);
            panel.Children.Add(bar);
            panel.Children.Add(new ScrollViewer { Content = conditions, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;
        }

        /// <summary>
        /// Shows the run condition of the container; each change reports dirty.
        /// </summary>
        public void SetDataContext(IConditionContainer container, Action<bool> setDirty)
        {
            // Detaches the previous view model, so a replaced one can no longer mark the dialog
            // dirty.
            if (viewModel != null)
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            this.setDirty = setDirty;
            // Each call builds a fresh view model from the container, which discards any edits not
            // yet saved.
            viewModel = new ConditionHostViewModel(container);
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
            DataContext = viewModel;
        }

        /// <summary>
        /// Writes the edited run condition to the container (read back through its XML form, so that its
        /// value sources look up the container's own bindings).
        /// </summary>
        public void SaveConditionToContainer(IConditionContainer container)
        {
            if (viewModel == null)
                return;
            // The root is rebuilt from the view model's current operator, switch and conditions.
            var root = new ConditionRoot(viewModel.SelectedLogicalComparisonOperator, viewModel.IsConditionalExecutionEnabled, viewModel.Conditions);
            var node = new XmlNode("root");
            root.SerializeToXml(node);
            // If serialization produced no condition group, a disabled root with only the selected
            // operator is stored instead.
            container.RunCondition = node.HasChild(Ranorex.Libs.Domain.XmlNodeNames.Conditions.ConditionGroup)
                ? new ConditionRoot(node.Child(Ranorex.Libs.Domain.XmlNodeNames.Conditions.ConditionGroup), container)
                : new ConditionRoot(viewModel.SelectedLogicalComparisonOperator, false);
        }

        public void RefreshSources()
        {
            viewModel?.RefreshSources();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of the view model, whatever its name, reports dirty as true.
            setDirty?.Invoke(true);
        }
    }
}
