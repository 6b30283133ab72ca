/*
 * Merges consecutive wheel records into one record whose delta and duration are the sums over the
 * run, using the first record's orientation and owner.
 */
using System;
using System.Linq;

namespace Ranorex.Core.Recorder.PostProcessor
{
	internal static class MouseWheelHandler
	{
		public static void Apply(PostProcessState state)
		{
			var offset = 1;
			RecordItem[] input = null;
			MouseWheelRecordItem wheeling = null;
			while(true) {
				input = state.LA(offset);
				if (input == null || !(input[offset-1] is MouseWheelRecordItem))
					break;
				
				var movement = (MouseWheelRecordItem) input[offset-1];
				if (wheeling == null) {
					wheeling = movement;
				} else { // second or later
					// A run breaks only on a non-zero delta whose orientation or sign differs from
					// the first record's; zero deltas always join, so +120, +120, 0, -120 merges
					// the first three into 240.
					if (movement.Delta != 0 &&
						(movement.Orientation != wheeling.Orientation ||
						Math.Sign(movement.Delta) != Math.Sign(wheeling.Delta))) {
						break;
					}
				}
				offset++;
			}
			
			if (offset <= 1)
				return;
			
			input = state.LA(offset-1);

			
			var totalDelta = 0;
			var totalTime = TimeSpan.Zero;
			foreach(var wheel in input.OfType<MouseWheelRecordItem>()) {
				totalDelta += wheel.Delta;
				totalTime += Duration.ToTimeSpan(wheel.Duration);
			}
			
			state.Consume(offset-1);

			state.Emit(new MouseWheelRecordItem(Duration.FromTimeSpan(totalTime), totalDelta, wheeling.Orientation, String.Empty, wheeling.Owner), input);
		}
	}
}
