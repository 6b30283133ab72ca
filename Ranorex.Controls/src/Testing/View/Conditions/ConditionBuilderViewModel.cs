/*
 * Edits a single binary condition by keeping the chosen source, column, operator and compared
 * value as Option entries, and by building a new BinaryCondition whenever the column, operator or
 * value selection changes. The offered lists come from the container's data bindings. They are
 * filtered by whether the left side reads a parameter or a data connector, grouped by owner into
 * sources, and then narrowed to that owner's columns. Selections cascade: changing the kind
 * refreshes the sources and clears the source, and clearing the source empties the column list and
 * clears the column. The constructor restores all selections from the existing condition without
 * rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Conditions;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Testing.View.Conditions
{
    /// <summary>
    /// Edits one binary condition (ConditionBuilderView): the kind of value, its source and column, the operator
    /// and the value it is compared with. Each change makes a new condition.
    /// </summary>
    internal class ConditionBuilderViewModel : ViewModel, IConditionBuilderViewModel
    {
        private readonly IConditionContainer container;
        private IBinaryCondition condition;
        private LogicalOperatorType selectedLogicalOperatorType;
        private Option selectedConditionValue;
        private Option selectedConditionColumn;
        private Option selectedConditionComparisonOperator;
        private Option selectedConditionComparisonValue;

        public ConditionBuilderViewModel(int id, IConditionContainer container, IBinaryCondition condition)
        {
            Id = id;
            this.container = container;
            this.condition = condition;
            // The left value may not be a DataValueSource. In that case binding is null, the kind
            // defaults to DataSource and no source or column is preselected.
            var binding = (condition.LValue as DataValueSource)?.Binding;
            selectedLogicalOperatorType = binding != null && binding.Type == DataBindingType.Parameter
                ? LogicalOperatorType.Parameter : LogicalOperatorType.DataSource;
            // Every ValueComparisonOperator member becomes one option, shown by its enum name and
            // holding the boxed enum value.
            CurrentOperator = Enum.GetValues(typeof(ValueComparisonOperator)).Cast<object>()
                .Select(o => new Option(o.ToString(), o)).ToList();
            // Matched by boxed enum equality; stays null if the condition's operator is not among
            // the options.
            selectedConditionComparisonOperator = CurrentOperator.FirstOrDefault(o => o.Value.Equals(condition.Comparison));
            // The value list only ever holds the current right value as text; a null RValue shows
            // as an empty string.
            var value = condition.RValue?.ToString() ?? string.Empty;
            selectedConditionComparisonValue = new Option(value, value);
            CurrentValue = new List<Option> { selectedConditionComparisonValue };
            // Must run before the source lookup below, which searches CurrentSource, and after
            // selectedLogicalOperatorType is set, which Bindings reads. The constructor assigns
            // fields directly, bypassing the setters, so UpdateCondition does not run and the
            // passed condition is kept as is.
            RefreshSources();
            if (binding != null)
            {
                // Sources are keyed by the owner GUID as a string. If the owner is no longer among
                // the bindings this stays null, and ColumnsOf then yields an empty column list.
                selectedConditionValue = CurrentSource.FirstOrDefault(o => Equals(o.Value, binding.OwnerGuidString.ToString()));
                CurrentColumn = ColumnsOf(selectedConditionValue);
                selectedConditionColumn = CurrentColumn.FirstOrDefault(o => Equals(o.Value, binding.Name));
            }
        }

        public int Id { get; }

        public ICondition Condition => condition;

        public LogicalOperatorType SelectedLogicalOperatorType
        {
            get => selectedLogicalOperatorType;
            set
            {
                // Sources are refreshed before the source is cleared, so the view's lists already
                // match the new kind when the cascade of clears runs.
                if (SetProperty(ref selectedLogicalOperatorType, value))
                {
                    RefreshSources();
                    SelectedConditionValue = null;
                }
            }
        }

        public IList<Option> CurrentSource { get; private set; }

        public IList<Option> CurrentColumn { get; private set; } = new List<Option>();

        public IList<Option> CurrentOperator { get; }

        public IList<Option> CurrentValue { get; }

        public Option SelectedConditionValue
        {
            get => selectedConditionValue;
            set
            {
                if (SetProperty(ref selectedConditionValue, value))
                {
                    // CurrentColumn's setter raises no change notification, so it is raised
                    // explicitly before the column is cleared.
                    CurrentColumn = ColumnsOf(value);
                    OnPropertyChanged(nameof(CurrentColumn));
                    SelectedConditionColumn = null;
                }
            }
        }

        public Option SelectedConditionColumn
        {
            get => selectedConditionColumn;
            set
            {
                // Clearing the column only rebuilds the condition if a column was selected,
                // because SetProperty reports no change from null to null.
                if (SetProperty(ref selectedConditionColumn, value))
                    UpdateCondition();
            }
        }

        public Option SelectedConditionComparisonOperator
        {
            get => selectedConditionComparisonOperator;
            set
            {
                if (SetProperty(ref selectedConditionComparisonOperator, value))
                    UpdateCondition();
            }
        }

        public Option SelectedConditionComparisonValue
        {
            get => selectedConditionComparisonValue;
            set
            {
                if (SetProperty(ref selectedConditionComparisonValue, value))
                    UpdateCondition();
            }
        }

        /// <summary>
        /// One option per binding owner: the display text comes from the group's first binding and
        /// the value is the owner GUID string. For example, bindings Orders.Id and Orders.Name of
        /// one owner give a single option "Orders".
        /// </summary>
        public void RefreshSources()
        {
            CurrentSource = Bindings()
                .GroupBy(b => b.OwnerGuidString.ToString())
                .Select(g => new Option(OwnerName(g.First()), g.Key))
                .ToList();
            OnPropertyChanged(nameof(CurrentSource));
        }

        private IEnumerable<IDataBindingInfo> Bindings()
        {
            var type = selectedLogicalOperatorType == LogicalOperatorType.Parameter
                ? DataBindingType.Parameter : DataBindingType.DataConnector;
            return container.DataBindingInfos.Where(b => b.Type == type);
        }

        private IList<Option> ColumnsOf(Option source)
        {
            return source == null
                ? new List<Option>()
                : Bindings().Where(b => b.OwnerGuidString.ToString() == (string)source.Value)
                    .Select(b => new Option(b.Name, b.Name)).ToList();
        }

        /// <summary>
        /// Strips the binding's own name from its full name. For example, FullName
        /// "Orders.Customer" with Name "Customer" gives "Orders". If the suffix does not match,
        /// FullName is returned unchanged, and that includes null.
        /// </summary>
        private static string OwnerName(IDataBindingInfo binding)
        {
            var suffix = "." + binding.Name;
            return binding.FullName != null && binding.FullName.EndsWith(suffix)
                ? binding.FullName.Substring(0, binding.FullName.Length - suffix.Length)
                : binding.FullName;
        }

        /// <summary>
        /// Each part falls back to the current condition's part when its selection is missing. For
        /// example, a chosen source without a column keeps the old left value. The source's value
        /// is parsed back into a Guid, so it must be the GUID string that RefreshSources stored.
        /// </summary>
        private void UpdateCondition()
        {
            var lValue = condition.LValue;
            if (selectedConditionValue != null && selectedConditionColumn != null)
            {
                var type = selectedLogicalOperatorType == LogicalOperatorType.Parameter
                    ? DataBindingType.Parameter : DataBindingType.DataConnector;
                lValue = new DataValueSource(container, type, new Guid((string)selectedConditionValue.Value),
                    (string)selectedConditionColumn.Value);
            }
            var comparison = selectedConditionComparisonOperator != null
                ? (ValueComparisonOperator)selectedConditionComparisonOperator.Value : condition.Comparison;
            var rValue = selectedConditionComparisonValue != null
                ? new SimpleValueSource((string)selectedConditionComparisonValue.Value) : condition.RValue;
            // A new condition object replaces the old one rather than changing it. The
            // notification lets the host collect the new value.
            condition = new BinaryCondition(lValue, rValue, comparison);
            OnPropertyChanged(nameof(Condition));
        }

        /// <summary>
        /// An entry of the view's combo boxes.
        /// </summary>
        internal sealed class Option
        {
            public Option(string displayName, object value)
            {
                DisplayName = displayName;
                Value = value;
            }

            public string DisplayName { get; }

            public object Value { get; }
        }
    }
}
