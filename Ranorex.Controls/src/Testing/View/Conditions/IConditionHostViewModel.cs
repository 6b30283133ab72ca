using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Core.Testing.Conditions;

namespace Ranorex.Controls.Testing.View.Conditions
{
    /// <summary>
    /// Edits the run condition of a test container: its conditions, how they combine and whether it is on.
    /// </summary>
    internal interface IConditionHostViewModel
    {
        ICondition[] Conditions { get; }

        IEnumerable<IConditionBuilderViewModel> ConditionBuilderViewModels { get; }

        bool IsConditionalExecutionEnabled { get; set; }

        IEnumerable<LogicalComparisonOperator> LogicalComparisonOperators { get; }

        LogicalComparisonOperator SelectedLogicalComparisonOperator { get; set; }

        ICommand CommandClearConditions { get; }

        ICommand CommandAddCondition { get; }

        void RefreshSources();
    }
}
