/*
 * View model for the auto-bind confirmation: the Yes and No commands write the chosen answer to
 * the user configuration only while RememberSelection is true. RememberSelection starts true
 * whenever a stored answer other than NotAssigned already exists.
 */
using System.Windows;
using System.Windows.Input;

using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Dialogs
{
	internal sealed class AutobindVarsConfirmationViewModel : ViewModel
	{
		bool rememberSelection;
		bool updateLinkedVariable;

		/// <summary>
		/// Returns a new instance on every read.
		/// </summary>
		public static AutobindVarsConfirmationViewModel NewModel
		{
			get
			{
				return new AutobindVarsConfirmationViewModel();
			}
		}

		public AutobindVarsConfirmationViewModel()
		{
			CommandYes = new DelegateCommand(() => ApplyConfiguration(AutoBindStoredActionType.Yes));
			CommandNo =  new DelegateCommand(() => ApplyConfiguration(AutoBindStoredActionType.No));
			this.rememberSelection = Configuration.Current.TestCase.AutoBindStoredAction != AutoBindStoredActionType.NotAssigned;
		}

		public ICommand CommandYes { get; }

		public ICommand CommandNo { get; }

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

		/// <summary>
		/// When RememberSelection is false nothing is written, so any previously stored answer
		/// stays in place.
		/// </summary>
		private void ApplyConfiguration(AutoBindStoredActionType value)
		{
			if (!this.rememberSelection)
				return;

			Configuration.Current.TestCase.AutoBindStoredAction = value;
			Configuration.Current.TrySaveToUserSettings();
		}

	}
}
