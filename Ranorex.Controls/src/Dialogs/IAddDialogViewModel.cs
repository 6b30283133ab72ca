using System.Windows;
using System.Windows.Input;

namespace Ranorex.Controls.Dialogs
{
	/// <summary>
	/// State and commands of the dialog that adds the automation helpers project.
	/// </summary>
	internal interface IAddDialogViewModel
	{
		ICommand CommandAdd { get; }

		ICommand CommandHelp { get; }

		string CancelButtonText { get; }

		Visibility AddHelpersButtonVisibility { get; }

		Visibility AddHelpersProgressVisibility { get; }

		Visibility AddHelpersSuccessVisibility { get; }
	}
}
