using System;

namespace Ranorex.Core.Recorder.PostProcessor
{
	/// <summary>
	/// Rounds all delay durations down to a multiple of 10 ms
	/// </summary>
	internal static class DurationsHandler
	{
		public static void Apply(PostProcessState state)
		{
			var delayRecordItem = state.LA(1)[0] as DelayRecordItem;
			if (delayRecordItem != null) {
				var wholeMilliseconds = (int) Math.Truncate(delayRecordItem.Duration.Milliseconds/10d)*10;
				delayRecordItem.Duration = Duration.FromMilliseconds(wholeMilliseconds);
			}
		}
	}
}
