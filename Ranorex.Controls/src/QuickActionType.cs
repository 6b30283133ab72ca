namespace Ranorex.Controls
{
	/// <summary>
	/// The items the recording tool window adds while recording.
	/// </summary>
	internal enum QuickActionType
	{
		Message,
		Screenshot,
		Delay
	}
}
