namespace Ranorex.Controls.Instrumentation.Enums
{
	/// <summary>
	/// The state of a browser's extension in the instrumentation wizard.
	/// </summary>
	public enum BrowserStatus
	{
		NotDetected,
		NotInstalled,
		AlreadyInstrumented,
		ToBeInstalled,
		ToBeUninstalled,
	}
}
