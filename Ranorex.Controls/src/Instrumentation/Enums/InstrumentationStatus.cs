namespace Ranorex.Controls.Instrumentation.Enums
{
	/// <summary>
	/// The outcome of instrumenting one browser.
	/// </summary>
	public enum InstrumentationStatus
	{
		NotProcessedYet,
		Success,
		NoChanges,
		Removed,
		Fail,
	}
}
