/*
 * Maps a recorded item to the name of its action icon resource. The item is checked against an
 * ordered table of entries, and each entry pairs an item type parameter and an optional condition
 * with an image key. ToImageName returns the key of the first entry whose IsMatch accepts the
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Controls.Recorder.RecordingWindow.Resources
{
	internal static partial class RecordItemIcons
	{
		interface IImageEntry
		{
			/// <summary>
			/// ToImageName relies on this to decide whether an entry's key applies to the given
			/// item.
			/// </summary>
			bool IsMatch(Core.Recorder.RecordItem i);
			string Key { get; }
		}

		private partial class Entry<T> : IImageEntry
			where T : Core.Recorder.RecordItem
		{
			public string Key { get; }

			/// <summary>
			/// The condition narrows an entry beyond its type parameter, as the Screenshot entry
			/// does for a LoggingRecordItem whose Action is ReportAction.Screenshot.
			/// </summary>
			public Entry (Func<T, bool> cond, string key)
			{
				this.cond = cond;
				Key = key;
			}

			/// <summary>
			/// Key-only entries get a condition that returns true for every item.
			/// </summary>
			public Entry (string key) : this (i => true, key) { }
			private readonly Func<T, bool> cond;
		}

		/// <summary>
		/// Order decides the result because ToImageName takes the first match. The conditional
		/// LoggingRecordItem entry therefore sits before the unconditional one, and the base
		/// RecordItem entry is last.
		/// </summary>
		private static IEnumerable<IImageEntry> images = new List<IImageEntry> {
			new Entry<Core.Recorder.MouseRecordItem> ("ImgAction_MouseActionMenu16"),
			new Entry<Core.Recorder.MouseWheelRecordItem> ("ImgAction_MouseWheelActionMenu16"),
			new Entry<Core.Recorder.TouchRecordItem> ("ImgAction_TouchActionMenu16"),
			new Entry<Core.Recorder.Touch.SwipeRecordItem> ("ImgAction_SwipeActionMenu16"),
			new Entry<Core.Recorder.KeyboardSequenceRecordItem> ("ImgAction_KeysequenceMenu16"),
			new Entry<Core.Recorder.ExplicitDelayRecordItem> ("ImgAction_DelayMenu16"),
			new Entry<Core.Recorder.LoggingRecordItem> (i => i.Action == Core.Recorder.ReportAction.Screenshot, "ImgAction_ScreenshotMenu16"),
			new Entry<Core.Recorder.LoggingRecordItem> ("ImgAction_ReportMenu16"),
			new Entry<Core.Recorder.ValidationRecordItem> ("ImgAction_ValidationMenu16"),
			new Entry<Core.Recorder.KeyboardRecordItem> ("ImgAction_KeyboardMenu16"),
			new Entry<Core.Recorder.WaitForRecordItem> ("ImgAction_WaitForMenu16"),
			new Entry<Core.Recorder.UserCodeRecordItem> ("ImgAction_UserCodeMenu16"),
			new Entry<Core.Recorder.SetValueRecordItem> ("ImgAction_SetValueMenu16"),
			new Entry<Core.Recorder.GetValueRecordItem> ("ImgAction_GetValueMenu16"),
			new Entry<Core.Recorder.InvokeActionRecordItem> ("ImgAction_InvokeActionMenu16"),
			new Entry<Core.Recorder.OpenWebsiteRecordItem> ("ImgAction_OpenBrowserMenu16"),
			new Entry<Core.Recorder.RunApplicationRecordItem> ("ImgAction_OpenApplicationMenu16"),
			new Entry<Core.Recorder.RecordItem> ("ImgAction_InvokeActionMenu16")
		};

		public static string ToImageName (Core.Recorder.RecordItem i)
		{
			// A null item yields a null name and never reaches the table lookup.
			if (i == null)
				return null;

			// First throws InvalidOperationException if no entry matches.
			return images.First (e => e.IsMatch (i)).Key;
		}
	}
}
