/*
 * Collapses a key pressed while a left modifier is held into one Press record. Two shapes are
 * matched at the head of the stream: modifier down, key down, key up, modifier up; and the same
 * with two modifiers held. The four-record check runs first, and the six-record check then looks
 * at whatever records are at the head. The new record takes the key data, scan code and modifier
 * state of the key-down record, and the owner and element info of the first modifier record, and
 * it is marked as assisted.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core.Injection;

namespace Ranorex.Core.Recorder.PostProcessor
{
	internal static class KeyPressesHandler
	{
		#region Apply

		public static void Apply(PostProcessState state)
		{
			var input = state.LA(4);
			
			// combine shift down, key down, key up, shift up into a key press
			if (input != null) {
				var kb1 = input[0] as KeyboardRecordItem;
				var kb2 = input[1] as KeyboardRecordItem;
				var kb3 = input[2] as KeyboardRecordItem;
				var kb4 = input[3] as KeyboardRecordItem;
				// Left Shift is rejected as the first key, so a Shift-led group is never collapsed
				// by this four-record check.
				if (kb1 != null && kb2 != null && kb3 != null && kb4 != null &&
				    Util.IsLeftModifierKey(kb1.KeyCode) &&
				    kb1.Action == KeyAction.Down && kb1.KeyCode != Keys.LShiftKey &&
				    !Util.IsModifierKey(kb2.KeyCode) &&
				    kb2.Action == KeyAction.Down &&
				    !Util.IsModifierKey(kb3.KeyCode) &&
				    kb3.Action == KeyAction.Up &&
				    Util.IsLeftModifierKey(kb4.KeyCode) &&
				    kb4.Action == KeyAction.Up) {
					
					state.Consume(4);

					// Duration is key down plus key up, e.g. 40 ms and 60 ms give 100 ms; the
					// durations of the modifier records are dropped.
					var rv = new KeyboardRecordItem(
						duration: kb2.Duration + kb3.Duration, 
						data: kb2.KeyData, 
						action: KeyAction.Press, 
						actionTime: Configuration.Current.Recorder.KeyActionTime, 
						scanCode: kb2.ScanCode, 
						comment: string.Empty,
						owner: kb1.Owner,
						assist: true,
						modifierState: kb2.ModifierState,
						info: kb1.Info,
						shotTimestamp: kb2.Timestamp);

					// Scans from the last record back, so the newest helper screenshot among the
					// four wins.
					for(var i=3; i>=0; i--) {
						var screenshot = ((KeyboardRecordItem)input[i]).HelperScreenshot;
						if(screenshot!=null) {
							rv.HelperScreenshot = screenshot;
							break;
						}
					}

					state.Emit(rv , input);
				}
			}
			
			// combine shift down, shift down, key down, key up, shift up, shift up into a key press
			input = state.LA(6);
			if (input != null) {
				var kb1 = input[0] as KeyboardRecordItem;
				var kb2 = input[1] as KeyboardRecordItem;
				var kb3 = input[2] as KeyboardRecordItem;
				var kb4 = input[3] as KeyboardRecordItem;
				var kb5 = input[4] as KeyboardRecordItem;
				var kb6 = input[5] as KeyboardRecordItem;
				// Unlike the four-record check, Left Shift is allowed here, e.g. Ctrl down, Shift
				// down, S down, S up, Shift up, Ctrl up.
				if (kb1 != null && kb2 != null && kb3 != null && kb4 != null && kb5 != null && kb6 != null &&
				    Util.IsLeftModifierKey(kb1.KeyCode) &&
				    kb1.Action == KeyAction.Down &&
				    Util.IsLeftModifierKey(kb2.KeyCode) &&
				    kb2.Action == KeyAction.Down &&
				    !Util.IsModifierKey(kb3.KeyCode) &&
				    kb3.Action == KeyAction.Down &&
				    !Util.IsModifierKey(kb4.KeyCode) &&
				    kb4.Action == KeyAction.Up &&
				    Util.IsLeftModifierKey(kb5.KeyCode) &&
				    kb5.Action == KeyAction.Up &&
				    Util.IsLeftModifierKey(kb6.KeyCode) &&
				    kb6.Action == KeyAction.Up) {

					state.Consume(6);
					
					var rv = new KeyboardRecordItem(
						duration: kb3.Duration + kb4.Duration, 
						data: kb3.KeyData, 
						action: KeyAction.Press, 
						actionTime: Configuration.Current.Recorder.KeyActionTime, 
						scanCode: kb3.ScanCode, 
						comment: string.Empty,
						owner: kb1.Owner,
						assist: true,
						modifierState: kb3.ModifierState,
						info: kb1.Info,
						shotTimestamp: kb3.Timestamp);

					for(var i=5; i>=0; i--) {
						var screenshot = ((KeyboardRecordItem)input[i]).HelperScreenshot;
						if(screenshot!=null) {
							rv.HelperScreenshot = screenshot;
							break;
						}
					}

					state.Emit(rv , input);
				}
			}
		}
		#endregion Apply
	}
}
