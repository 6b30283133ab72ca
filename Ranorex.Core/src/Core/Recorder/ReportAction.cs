namespace Ranorex.Core.Recorder
{
	/// <summary>Report Actions</summary>
	public enum ReportAction
	{
		/// <summary>Log report action</summary>
		Log,
		/// <summary>Screenshot report action</summary>
		Screenshot,
		/// <summary>Snapshot report action</summary>
		Snapshot,
		Default,
		ActionScreenshot,
		CustomLogEntry,
		CreateElementSnapshot
	};
}
