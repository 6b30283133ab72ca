/*
 * Merges a run of key-down and key-up records at the head of the stream into one keyboard sequence
 * record. Its text comes from the keystroke handler chosen by the keystroke-optimization setting,
 * and its duration is the sum of the run's durations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core.Repository;
using Ranorex.Core.Utils;

namespace Ranorex.Core.Recorder.PostProcessor
{
	internal static class KeySequenceHandler
	{
		public static void Apply(PostProcessState state)
		{
			var offset = 1;
			RecordItem[] input = null;
			KeyboardRecordItem kb;
			
			// The loop condition tests the record just accepted, so a record with a long duration
			// still joins but ends the run unless a modifier is held; with split time 1000 and
			// durations 50, 60, 2000, 30, three records merge.
			do {
				input = state.LA(offset);
				if (input == null|| !(input[offset-1] is KeyboardRecordItem))
					break;
				
				kb = (KeyboardRecordItem)input[offset-1];
				if (kb.Action != KeyAction.Down && kb.Action != KeyAction.Up)
					break;

				offset++;
			} while (kb.Duration <= Configuration.Current.Recorder.KeySequenceSplitTime || kb.ModifierState.Modifiers!=Keys.None);
			
			// Offset 1 means the head record is not a keyboard down or up, so nothing is merged.
			if (offset <= 1)
				return;

			input = state.LA(offset-1);

			var seqEvts = new List<System.Collections.Generic.KeyValuePair<KeyEventArgs,bool>>();
			var totalTime = TimeSpan.Zero;
			foreach(var record in input.OfType<KeyboardRecordItem>()) {
				seqEvts.AddRange(record.ToKeyEvents());
				totalTime += Duration.ToTimeSpan(record.Duration);
			}
			
			var keySequence = KeystrokeHandlerFactory
				.Create(Configuration.Current.Recorder.UseKeystrokeOptimization)
				.GetSequenceFromKeyEvents(seqEvts);
				
			state.Consume(offset-1);
			
			var seqRec = (KeyboardRecordItem)input[0];
			var retVal = new KeyboardSequenceRecordItem(
				Duration.FromTimeSpan(totalTime),
				keySequence,
				string.Empty,
				seqRec.Owner,
				seqRec.Info);
			// Owner, element info and repository activation all come from the first record of the
			// run.
			retVal.RepoItemActivation = seqRec.RepoItemActivation;

			for(var i=input.Length-1; i>=0; i--) {
				var screenshot = ((KeyboardRecordItem)input[i]).HelperScreenshot;
				if(screenshot!=null) {
					retVal.HelperScreenshot = screenshot;
					break;
				}
			}

			state.Emit(retVal, input);
		}
	}
}
