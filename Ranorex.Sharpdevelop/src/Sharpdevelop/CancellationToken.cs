/*
 * Pairs a cancellation flag with a ManualResetEvent that is set while the flag is true, so callers
 * can either poll Cancelled or wait on the event.
 */
using System.Threading;

namespace Ranorex.Sharpdevelop
{
	public class CancellationToken
	{
		private static readonly object synchRoot = new object();

		public ManualResetEvent CancellationEvent { get; private set; }
		private volatile bool cancelled = false;

		public CancellationToken ()
		{
			this.CancellationEvent = new ManualResetEvent( false );
		}

		public bool Cancelled
		{
			get
			{
				return this.cancelled;
			}
			set
			{
				// The lock object is static, so setters on all tokens share one lock, which keeps
				// each flag change and its event change together.
				lock ( synchRoot )
				{
					this.cancelled = value;
					if ( this.cancelled )
					{
						this.CancellationEvent.Set();
					}
					else
					{
						this.CancellationEvent.Reset();
					}
				}
			}
		}
	}
}
