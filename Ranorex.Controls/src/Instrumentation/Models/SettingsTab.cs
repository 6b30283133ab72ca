namespace Ranorex.Controls.Instrumentation.Models
{
	/// <summary>
	/// The tabs of the instrumentation wizard's mobile settings pages.
	/// </summary>
	public enum SettingsTab
	{
		MobileAppTesting,
		MobileWebTesting,
		UpdateService,
	}
}
