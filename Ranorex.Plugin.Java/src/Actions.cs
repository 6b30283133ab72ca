namespace Ranorex.Plugin
{
	/// <summary>
	/// Names of the actions the FX item elements perform.
	/// </summary>
	internal static class Actions
	{
		internal const string Select = "select";
	}
}
