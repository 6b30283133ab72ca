/*
 * Edits the run condition of a container. It holds an array of conditions, wraps each one in a
 * builder view model, and reads and writes the enabled flag directly on the container's
 * RunCondition. Every change to the list goes through the private Conditions setter. That setter
 * rebuilds the builder view models, refreshes whether adding is allowed, and switches conditional
 * execution off once the list is empty. The builder view models report edits back through
 * PropertyChanged, and each edit replaces the whole array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Ranorex.Common;
using Ranorex.Common.Process;
using Ranorex.Common.Validation;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Conditions;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.LightInject;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Testing.View.Conditions
{
    internal class ConditionHostViewModel : ViewModel, IConditionHostViewModel
    {
        public ConditionHostViewModel(IConditionContainer container)
        {
            // CheckNotNull rejects a null container, a null RunCondition, or a null conditions
            // array before anything else is read.
            container.CheckNotNull(nameof(container));
            container.RunCondition.CheckNotNull(nameof(container.RunCondition));
            container.RunCondition.Conditions.CheckNotNull(nameof(container.RunCondition.Conditions));

            CommandClearConditions = new DelegateCommand(() => ClearConditions());
            // Adding is blocked once the list holds maxConditionCount (10) entries. The Conditions
            // setter raises CanExecuteChanged so the command state follows the count.
            CommandAddCondition = new DelegateCommand(
	            () => AddCondition(),
	            () => Conditions.Length < maxConditionCount
            );
            CommandRemoveCondition = new DelegateCommand<IConditionBuilderViewModel>(RemoveCondition);
            CommandHelp = new DelegateCommand(() => Help());

            conditionContainer = container;

            selectedLogicalComparisonOperator = container.RunCondition.Comparison;
            Conditions = container.RunCondition.Conditions;
            // Conditions must be assigned first because the IsConditionalExecutionEnabled setter
            // throws while Conditions is null. A stored enabled flag with an empty list is written
            // back as false.
            IsConditionalExecutionEnabled = Conditions.Length != 0 && container.RunCondition.Enabled;
        }

        public ICondition[] Conditions
        {
            get
            {
                return conditions;
            }

            private set
            {
                // The rebuild and notifications run only when SetProperty reports a change.
                // Assigning the same array again does nothing.
                if (SetProperty(ref conditions, value))
                {
                    conditionBuilderViewModels = UpdateConditionBuilderViewModels(conditionBuilderViewModels);
                    ((DelegateCommand)CommandAddCondition).RaiseCanExecuteChanged();

                    if (Conditions.Length == 0)
                    {
                        IsConditionalExecutionEnabled = false;
                    }

                    OnPropertyChanged(nameof(ConditionBuilderViewModels));
                }
            }
        }

        public IEnumerable<IConditionBuilderViewModel> ConditionBuilderViewModels => conditionBuilderViewModels;

        public bool IsConditionalExecutionEnabled
        {
            // There is no backing field: the value lives on the container's RunCondition.
            get => conditionContainer.RunCondition.Enabled;
            set
            {
                // can not enable conditional execution runCondition without child runConditions
                if (Conditions == null)
                {
                    throw new InvalidOperationException("Unable to set IsConditionalExecutionEnabled, Conditions is null.");
                }

                conditionContainer.RunCondition.Enabled = value;

                OnPropertyChanged(nameof(IsConditionalExecutionEnabled));
            }
        }

        public IEnumerable<LogicalComparisonOperator> LogicalComparisonOperators => Enum
            .GetValues(typeof(LogicalComparisonOperator))
            .OfType<LogicalComparisonOperator>();

        public LogicalComparisonOperator SelectedLogicalComparisonOperator
        {
            get => selectedLogicalComparisonOperator;
            set => SetProperty(ref selectedLogicalComparisonOperator, value);
        }

        public ICommand CommandClearConditions { get; }

        public ICommand CommandAddCondition { get; }

        public DelegateCommand<IConditionBuilderViewModel> CommandRemoveCondition { get; }

        public ICommand CommandHelp { get; }

        public void RefreshSources()
        {
            foreach (var viewModel in conditionBuilderViewModels.ToList())
            {
                viewModel.RefreshSources();
            }
        }

        private static readonly int maxConditionCount = 10;
        private static readonly IProcessService processService = new ProcessService();
        private static readonly HelpKeyword helpLink = HelpKeyword.FromHelpPath("/en-us/articles/38039684095121-Conditions-and-rules");

        private readonly IConditionContainer conditionContainer;
        private IEnumerable<IConditionBuilderViewModel> conditionBuilderViewModels;
        private LogicalComparisonOperator selectedLogicalComparisonOperator;
        private ICondition[] conditions;

        private void ClearConditions()
        {
            // An empty array makes the setter turn conditional execution off. The operator is
            // reset to AND.
            Conditions = new BinaryCondition[] { };
            SelectedLogicalComparisonOperator = LogicalComparisonOperator.AND;
        }

        private void AddCondition()
        {
            if (Conditions.Length == 0)
            {
                IsConditionalExecutionEnabled = true;
            }

            // The new condition's left side is bound to the owner of the last DataConnector
            // binding. When there is none, TryParse receives null, fails, and leaves Guid.Empty.
            var lastObjectDataConnector = conditionContainer.DataBindingInfos.Where(dbi => dbi.Type == DataBindingType.DataConnector).LastOrDefault();
            var dataStoreBindingGuid = Guid.Empty;
            Guid.TryParse(lastObjectDataConnector?.OwnerGuidString.ToString(), out dataStoreBindingGuid);
            var newCondition = new BinaryCondition(
	            new DataValueSource(
		            container: conditionContainer,
		            bindingType: DataBindingType.DataConnector,
		            ownerId: dataStoreBindingGuid,
		            valueSourceName: null
	            ),
                SimpleValueSource.Empty,
                ValueComparisonOperator.IsEqual);
            // Concat builds a new array, so the setter sees a new reference and rebuilds. For
            // example, two conditions become three, with builder ids 0, 1 and 2.
            Conditions = Conditions.Concat(new[] { newCondition }).ToArray();
        }

        private void RemoveCondition(IConditionBuilderViewModel viewModel)
        {
            // Removal is by position, because Id is the index assigned during the rebuild.
            // Removing Id 1 from [a, b, c] leaves [a, c], and the rebuild renumbers c as 1.
            Conditions = Conditions.Where((v, i) => i != viewModel.Id).ToArray();
        }

        private void Help()
        {
            processService.LaunchInDefaultApplication(helpLink.AbsoluteUrl);
        }

        private IEnumerable<IConditionBuilderViewModel> UpdateConditionBuilderViewModels(IEnumerable<IConditionBuilderViewModel> models)
        {
            // The parameter is overwritten with the current field, so the argument passed in is
            // not used.
            models = conditionBuilderViewModels ?? Enumerable.Empty<IConditionBuilderViewModel>();

            // If the existing builders already wrap exactly these conditions in order, they are
            // kept, so their ids and subscriptions stay unchanged.
            if (models.Select(cm => cm.Condition).SequenceEqual(Conditions))
            {
                return models;
            }

            foreach (var viewModel in models.OfType<Bindable>())
            {
                viewModel.PropertyChanged -= OnConditionBuilderViewModelPropertyChanged;
            }

            var currentId = 0;
            // Ids count up from 0 in array order. Each condition must be an IBinaryCondition, or
            // the cast throws. ToList fixes the instances, so the handlers attach to the same
            // objects that are later enumerated and the ids do not keep increasing.
            models = Conditions
                .Select(c => new ConditionBuilderViewModel(currentId++, conditionContainer, (IBinaryCondition)c))
                .ToList();

            foreach (var viewModel in models.OfType<Bindable>())
            {
                viewModel.PropertyChanged += OnConditionBuilderViewModelPropertyChanged;
            }

            return models;
        }

        private void OnConditionBuilderViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IConditionBuilderViewModel.Condition))
            {
                // The rebuilt array matches the builders' conditions, so
                // UpdateConditionBuilderViewModels returns the same builder instances instead of
                // recreating them.
                Conditions = conditionBuilderViewModels.Select(c => c.Condition).ToArray();
                OnPropertyChanged(nameof(Conditions));
            }
        }
    }
}
