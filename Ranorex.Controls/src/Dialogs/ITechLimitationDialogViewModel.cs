namespace Ranorex.Controls.Dialogs
{
	/// <summary>
	/// Texts of the technology limitation dialog.
	/// </summary>
	internal interface ITechLimitationDialogViewModel
	{
		string LimitationName { get; }

		string TechnologyName { get; }

		string ProcessName { get; }

		string ProcessNameID { get; }

		string Message { get; }
	}
}
