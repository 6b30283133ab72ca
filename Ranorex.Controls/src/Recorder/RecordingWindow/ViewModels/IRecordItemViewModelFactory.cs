namespace Ranorex.Controls.Recorder.RecordingWindow.ViewModels
{
	/// <summary>
	/// Builds the rows of the recording tool window from record items.
	/// </summary>
	internal interface IRecordItemViewModelFactory
	{
		RecordItemViewModel FromRecordItem(Core.Recorder.RecordItem recordItem, int itemNumber);
	}
}
