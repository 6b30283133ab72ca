
namespace Ranorex.Core
{
	/// <summary>The evaluation state that <see cref="ElementEngine.GetProxyTrialState"/> reports to the assistant.</summary>
	public sealed class ProxyTrialState
	{
		public ProxyTrialState(System.DateTime firstUseUtc, System.DateTime expiresUtc, int daysLeft, bool invalid, bool expired)
		{
			FirstUseUtc = firstUseUtc;
			ExpiresUtc = expiresUtc;
			DaysLeft = daysLeft;
			Invalid = invalid;
			Expired = expired;
		}

		public System.DateTime FirstUseUtc { get; }

		public System.DateTime ExpiresUtc { get; }

		public int DaysLeft { get; }

		/// <summary>The first use lies in the future (the clock was set back).</summary>
		public bool Invalid { get; }

		public bool Expired { get; }
	}
}
