using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.Utils
{
	/// <summary>
	/// An error made of several inner errors, e.g. both sub-channels of a device channel failing to connect.
	/// </summary>
	[Serializable]
	internal sealed class RxAggregateException : AggregateException
	{
		public RxAggregateException(string message, IEnumerable<Exception> innerExceptions)
			: base(message, innerExceptions)
		{
		}
	}
}
