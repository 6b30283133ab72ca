using Ranorex.Rox.Client;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Hands out the code-intelligence server of the open solution.
	/// </summary>
	public interface IRoxServerFactory
	{
		IOmniServer GetServer();
	}
}
