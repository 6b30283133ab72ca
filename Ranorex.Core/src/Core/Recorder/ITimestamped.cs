/*
 * Exposes a Timestamp; the alias makes DateTime mean System.DateTime here.
 */
using System;

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
	internal interface ITimestamped
	{
		DateTime Timestamp { get; }
	}
}
