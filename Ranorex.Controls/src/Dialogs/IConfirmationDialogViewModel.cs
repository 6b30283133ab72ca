/*
 * Declares what the confirmation dialog binds to: its texts and icon, the OK and cancel commands,
 * and flags for cancellation, showing info and not showing again.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace Ranorex.Controls.Dialogs
{
	/// <summary>
	/// Texts, icon and commands of the confirmation dialog.
	/// </summary>
	internal interface IConfirmationDialogViewModel
	{
		ICommand CommandOk { get; }

		ICommand CommandCanceled { get; }

		bool ShouldShowInfo { get; }

		bool HasBeenCanceled { get; }

		/// <summary>
		/// The only settable member here, so the view can write the user's choice back.
		/// </summary>
		bool DontShowAgain { get; set; }

		ImageSource IconSource { get; }

		string DialogTitle { get; }

		string DialogHeadline { get; }

		string DialogMessage { get; }

		string DialogHyperlinkText { get; }

		string DialogQuestion { get; }
	}
}
