namespace Ranorex.Plugin
{
	/// <summary>
	/// Names of the capabilities the FX item and web document elements report.
	/// </summary>
	internal static class FlavorCapabilities
	{
		internal const string Javaelement = "javaelement";
		internal const string Webdocument = "webdocument";
	}
}
