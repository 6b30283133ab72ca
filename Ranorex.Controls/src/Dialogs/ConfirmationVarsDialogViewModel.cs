/*
 * View model for confirming how a repository variable change is applied. Yes stores
 * UpdateLinkedVariable and No stores OverrideLinkedVariable, but only while RememberSelection is
 * true. Both checkboxes start from the stored action, and a design-time variant supplies a
 * resource question.
 */
using System.Windows.Input;

using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Dialogs
{
	internal sealed class ConfirmationVarsDialogViewModel : ViewModel
	{
		bool rememberSelection;
		bool updateLinkedVariable;

		public ConfirmationVarsDialogViewModel(string questionText)
		{
			this.DialogQuestion = questionText;

			CommandYes = new DelegateCommand(() => ApplyConfiguration(true));
			CommandNo = new DelegateCommand(() => ApplyConfiguration(false));

			// Any stored action other than None means a choice was remembered earlier; for
			// example, stored OverrideLinkedVariable gives RememberSelection true and
			// UpdateLinkedVariable false.
			this.rememberSelection = Configuration.Current.Repository.RepositoryVariableStoredAction != RepositoryVariableDefaultAction.None;
			this.updateLinkedVariable = Configuration.Current.Repository.RepositoryVariableStoredAction == RepositoryVariableDefaultAction.UpdateLinkedVariable;
		}

		private void ApplyConfiguration(bool changeDefaultValue)
		{
			// Without RememberSelection the answer is used only by the caller and is never stored.
			if (!this.rememberSelection)
				return;

			// Maps the bool onto the two stored actions: true becomes UpdateLinkedVariable and
			// false becomes OverrideLinkedVariable.
			Configuration.Current.Repository.RepositoryVariableStoredAction = changeDefaultValue
				? RepositoryVariableDefaultAction.UpdateLinkedVariable
				: RepositoryVariableDefaultAction.OverrideLinkedVariable;

			Configuration.Current.TrySaveToUserSettings();
		}

		public ICommand CommandYes { get; private set; }
		public ICommand CommandNo { get; private set; }

		public string DialogQuestion { get; private set; }

		public bool RememberSelection
		{
			get { return rememberSelection; }
			set { SetProperty(ref rememberSelection, value, nameof(RememberSelection)); }
		}

		public bool UpdateLinkedVariable
		{
			get { return updateLinkedVariable; }
			set { SetProperty(ref updateLinkedVariable, value, nameof(UpdateLinkedVariable)); }
		}
	}

	/// <summary>
	/// Design-time variant: a fixed resource question and plain checkbox state, with no commands
	/// and no configuration access.
	/// </summary>
	sealed class ConfirmationVarsDialogViewModelDesignTime : ViewModel
	{
		bool rememberSelection;
		bool updateLinkedVariable;

		public string DialogQuestion
		{
			get { return ConfirmationVarsDialog_Resource.ChangeDefaultValueQuestion; }
		}

		public bool RememberSelection
		{
			get { return rememberSelection; }
			set { SetProperty(ref rememberSelection, value, nameof(RememberSelection)); }
		}

		public bool UpdateLinkedVariable
		{
			get { return updateLinkedVariable; }
			set { SetProperty(ref updateLinkedVariable, value, nameof(UpdateLinkedVariable)); }
		}
	}
}
