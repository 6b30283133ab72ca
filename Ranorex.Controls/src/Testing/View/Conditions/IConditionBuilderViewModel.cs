using Ranorex.Core.Testing.Conditions;

namespace Ranorex.Controls.Testing.View.Conditions
{
    /// <summary>
    /// Edits one condition of a run condition; its Id is the condition's index.
    /// </summary>
    internal interface IConditionBuilderViewModel
    {
        int Id { get; }

        ICondition Condition { get; }

        void RefreshSources();
    }
}
