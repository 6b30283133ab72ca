using System;

namespace Ranorex.Core.Recorder
{
	internal interface ITimestamped
	{
		DateTime Timestamp { get; }
	}
}
