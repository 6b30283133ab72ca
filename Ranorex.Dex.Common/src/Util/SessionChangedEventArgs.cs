/*
 * Event data carrying the moment a session change was observed.
 */
using System;

namespace Ranorex.Dex.Common.Util
{
	public class SessionChangedEventArgs : EventArgs
	{
		public DateTime TimeStamp { get; private set; }

		public SessionChangedEventArgs(DateTime timeStamp)
		{
			this.TimeStamp = timeStamp;
		}
	}
}
