/*
 * Outside live post-processing, once any IME record appears anywhere ahead in the stream, drains
 * every remaining record and re-emits all of them except keyboard and keyboard-sequence records.
 */
using Ranorex;

namespace Ranorex.Core.Recorder.PostProcessor
{
	/// <summary>
	/// Remove delete key presses within IME sequence.
	/// </summary>
	internal static class ImeDeleteKeyPressesHandler
	{
		public static void Apply(PostProcessState state)
		{
			if (state.IsLivePostProcess)
				return;
			
			var hasIme = false;
			// Widens the lookahead one record at a time until LA returns null; index offset-1 is
			// the newest record in each window.
			var offset = 1;
			var records = state.LA(offset);
			while (records != null) {
				if (records[offset-1] is ImeRecordItem) {
					hasIme = true;
					break;
				}
				offset++;
				records = state.LA(offset);
			}
			
			if (!hasIme)
				return;
			
			records = state.LA(1);
			while(records!=null) {
				state.Consume(1);
				if(!(records[0] is KeyboardSequenceRecordItem) &&
				   !(records[0] is KeyboardRecordItem))
				{
					state.Emit(records[0]);
				}
				records = state.LA(1);
			}
		}
	}
}
