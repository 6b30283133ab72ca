namespace Ranorex.Core.Injection
{
	/// <summary>
	/// How a hook was established.
	/// </summary>
	public enum HookResultType
	{
		Failed = 0,
		Success
	}
}
