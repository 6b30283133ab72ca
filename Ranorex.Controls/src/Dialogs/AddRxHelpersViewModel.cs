/*
 * View model for the dialog that adds the helpers project: it exposes an add command, a help
 * command, three visibility properties and the cancel-button text that the dialog binds to. Each
 * state method sets all four bound properties together, so exactly one of the add button, the
 * progress area and the success area is visible at a time. Adding calls
 * Ide.TryCreateRanorexHelpersProject while a progress dialog is shown, then moves to the success
 * state or back to the initial state. On an exception it shows the error, closes its own window
 * once the message task completes, and deletes the helpers project.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Ranorex.Core;
using static Ranorex.Core.BaseServices;
using Ranorex.Core.Utils.Help;
using Ranorex.Controls.Utils;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Binding;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Dialogs
{
	internal sealed class AddRxHelpersViewModel : ViewModel, IAddDialogViewModel
	{
		public AddRxHelpersViewModel()
		{
			// Runs before the commands are created, so the bound properties already hold the
			// initial values when the view first reads them.
			SetInitState();

			CommandAdd = new DelegateCommand(() => AddRxHelpersToTheProject());
			CommandHelp = new DelegateCommand(() => HelpService.ShowOnlineHelp(HelpKeywords.AutomationHelpers));
		}

		public ICommand CommandAdd { get; set; }
		public ICommand CommandHelp { get; }

		Visibility addHelpersButtonVisibility;
		Visibility addHelpersProgressVisibility;
		Visibility addHelpersSuccessVisibility;
		string cancelButtonText;

		public string CancelButtonText
		{
			get { return this.cancelButtonText; }
			set
			{
				this.cancelButtonText = value;
				OnPropertyChanged(nameof(this.CancelButtonText));
			}
		}

		public Visibility AddHelpersSuccessVisibility
		{
			get { return this.addHelpersSuccessVisibility; }
			set
			{
				this.addHelpersSuccessVisibility = value;
				OnPropertyChanged(nameof(this.AddHelpersSuccessVisibility));
			}
		}

		public Visibility AddHelpersButtonVisibility
		{
			get { return this.addHelpersButtonVisibility; }
			set
			{
				this.addHelpersButtonVisibility = value;
				OnPropertyChanged(nameof(this.AddHelpersButtonVisibility));
			}
		}

		public Visibility AddHelpersProgressVisibility
		{
			get { return this.addHelpersProgressVisibility; }
			set
			{
				this.addHelpersProgressVisibility = value;
				OnPropertyChanged(nameof(this.AddHelpersProgressVisibility));
			}
		}

		/// <summary>
		/// The progress state is set first, so the add button is hidden for as long as the creation
		/// call runs.
		/// </summary>
		private void AddRxHelpersToTheProject()
		{
			SetProgressState();

			bool success = false;
			try
			{
				// The using block disposes the progress dialog as soon as the creation call
				// returns or throws.
				using (ProgressDialogFactory.GetBackgroundThreadProgressDialog(AddRxHelpersDialog_Resource.ProgressDialogTitle, false, true, 1000))
				{
					success = Ide.TryCreateRanorexHelpersProject();
				}
			}
			catch (Exception ex)
			{
				// The close is chained onto the message task, so the window closes only after that
				// task completes.
				this.ShowMessageBlockingAsync(Message.Error(ex)).ContinueWith(_ => CloseView());
				// Removes whatever the failed creation left behind; success stays false, so the
				// dialog also falls back to the initial state below.
				Ide.TryDeleteRanorexHelpersProject();
				success = false;
			}

			if (success) SetSuccessState();
			else SetInitState();
		}

		private void SetProgressState()
		{
			this.CancelButtonText = AddRxHelpersDialog_Resource.CancelText;
			this.AddHelpersButtonVisibility = Visibility.Collapsed;
			this.AddHelpersProgressVisibility = Visibility.Visible;
			this.AddHelpersSuccessVisibility = Visibility.Collapsed;
		}

		private void SetInitState()
		{
			this.CancelButtonText = AddRxHelpersDialog_Resource.CancelText;
			this.AddHelpersButtonVisibility = Visibility.Visible;
			this.AddHelpersProgressVisibility = Visibility.Collapsed;
			this.AddHelpersSuccessVisibility = Visibility.Collapsed;
		}

		private void SetSuccessState()
		{
			this.CancelButtonText = AddRxHelpersDialog_Resource.CloseText;
			this.AddHelpersButtonVisibility = Visibility.Collapsed;
			this.AddHelpersProgressVisibility = Visibility.Collapsed;
			this.AddHelpersSuccessVisibility = Visibility.Visible;
		}

		/// <summary>
		/// Closes every application window whose DataContext is this instance, which lets the view
		/// model close its dialog without holding a reference to it.
		/// </summary>
		private void CloseView()
		{
			foreach (Window window in Application.Current.Windows)
			{
				if (window.DataContext == this)
				{
					window.Close();
				}
			}
		}
	}
}
