namespace Ranorex.Plugin
{
	/// <summary>
	/// The WinForms flavor's name, which the RawText rule orders itself against.
	/// </summary>
	static class WinFormsConstants
	{
		internal static readonly string FlavorName = "WinForms".ToLowerInvariant();
	}
}
