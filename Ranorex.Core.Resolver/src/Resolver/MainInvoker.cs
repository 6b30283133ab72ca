namespace Ranorex.Core.Resolver
{
	/// <summary>
	/// Marks the resolver assembly, which user code references next to the core.
	/// </summary>
	public static class MainInvoker
	{
	}
}
