/*
 * Turns an IME composition, from a start-composition message through the next end-composition
 * message, into one keyboard sequence record carrying the composed text. Outside live
 * post-processing, the window up to the end message is replaced by that record. Its duration is
 * the sum of the window's delays, and its element info comes from the last element record in the
 * window.
 */
using System;
using Ranorex.Core.Injection;
using Ranorex.Libs.Util;
using static Ranorex.Core.WinApi.Hooks;

namespace Ranorex.Core.Recorder.PostProcessor
{
	internal static class ImeMessageHandler
	{
		public static void Apply(PostProcessState state)
		{
			if (state.IsLivePostProcess)
				return;

			var input = state.LA(1);
			while (input != null) {
				var imeRecordItem = input[0] as ImeRecordItem;
				if (imeRecordItem == null || imeRecordItem.Message != (uint)ManagedImeMethod.WM_IME_ENDCOMPOSITION) {
					break;
				}
				// Leading end-composition messages are consumed without being emitted, so they are
				// dropped even when no composition follows.
				state.Consume(1);
				input = state.LA(1);
			}

			input = state.LA(1);
			if (input == null || !(input[0] is ImeRecordItem) || ((ImeRecordItem)input[0]).Message != (uint)ManagedImeMethod.WM_IME_STARTCOMPOSITION)
				return;
				
			// Starts at 2 because the start message sits at index 0; if no end message follows,
			// nothing beyond the dropped leading messages is consumed.
			var offset = 2;
			ImeRecordItem compositionFinished = null;
			while((input = state.LA(offset)) != null) {
				var imeItem = input[offset-1] as ImeRecordItem;
				if (imeItem != null && imeItem.Message == (uint)ManagedImeMethod.WM_IME_ENDCOMPOSITION) {
					compositionFinished = imeItem;
					break;
				}
				offset++;
			}
			if (input == null)
				return;
			
			ElementInfo info = null;
			var totalTime = TimeSpan.Zero;
			foreach(var rec in input) {
				var delay = rec as DelayRecordItem;
				if (delay != null)
					totalTime += Duration.ToTimeSpan(delay.Duration);
				
				var eleRec = rec as ElementRecordItem;
				if (eleRec != null)
					info = eleRec.Info;
			}
			
			state.Consume(offset);
			var retVal = new KeyboardSequenceRecordItem(
				Duration.FromTimeSpan(totalTime),
				compositionFinished.Composition,
				String.Empty,
				input[0].Owner,
				info);
			
			// Walks backwards so the newest keyboard screenshot in the window wins.
			for(var i=input.Length-1; i>=0; i--) {
				var keyboard = input[i] as KeyboardRecordItem;
				if(keyboard!=null && keyboard.HelperScreenshot!=null) {
					retVal.HelperScreenshot = keyboard.HelperScreenshot;
					break;
				}
			}
			
			state.Emit(retVal, input);
		}
	}
}
