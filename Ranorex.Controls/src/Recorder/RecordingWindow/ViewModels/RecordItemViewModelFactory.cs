/*
 * Builds the view model shown for each recorded item in the recording window. FromRecordItem scans
 * an ordered list of creators and uses the first one whose IsMatch accepts the item by its runtime
 * type. That creator fills Detail1, Detail2 and Image from its per-type delegates. When a delegate
 * is absent, it falls back to the item's comment, an empty string, or the element's helper
 * screenshot. The RecordItem creator at the end matches any non-null item, so more specific types
 * must stay ahead of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Controls.Infrastructure.Extensions;

namespace Ranorex.Controls.Recorder.RecordingWindow.ViewModels
{
	internal sealed class RecordItemViewModelFactory : IRecordItemViewModelFactory
	{
		interface IRecordItemCreator
		{
			bool IsMatch (Core.Recorder.RecordItem i);
			RecordItemViewModel Apply (Core.Recorder.RecordItem i, int itemNumber);
		}

		private class RecordItemCreator<T> : IRecordItemCreator
			where T : Core.Recorder.RecordItem
		{
			/// <summary>
			/// These are optional text getters. When one is null, Apply falls back to Comment for
			/// Detail1 or to an empty string for Detail2.
			/// </summary>
			private readonly Func<T, string> detail1;
			private readonly Func<T, string> detail2;
			/// <summary>
			/// This is an optional image getter. When it is null, Apply uses GetImage instead.
			/// </summary>
			private readonly Func<T, Bitmap> image;

			public RecordItemCreator (Func<T, string> detail1, Func<T, string> detail2, Func<T, Bitmap> image)
			{
				this.detail1 = detail1;
				this.detail2 = detail2;
				this.image = image;
			}

			public RecordItemCreator (Func<T, string> detail1, Func<T, string> detail2)
				: this (detail1, detail2, null)
			{ }

			/// <summary>
			/// Passes null for detail2, so Detail2 ends up as an empty string.
			/// </summary>
			public RecordItemCreator (Func<T, string> detail1, Func<T, Bitmap> image)
				: this (detail1, null, image)
			{ }

			public RecordItemCreator (Func<T, string> detail1) : this (detail1, null, null) { }

			public RecordItemCreator () : this (null, null, null) { }

			public bool IsMatch (Core.Recorder.RecordItem i)
			{
				// A subclass of T also matches, which is why the order of the creator list
				// matters.
				return i is T;
			}

			public RecordItemViewModel Apply (Core.Recorder.RecordItem i, int itemNumber)
			{
				// The cast relies on IsMatch having returned true first, as FromRecordItem
				// ensures. Otherwise it throws InvalidCastException.
				return Apply ((T)i, itemNumber);
			}

			public RecordItemViewModel Apply (T i, int itemNumber)
			{
				return new RecordItemViewModel (i, itemNumber) {
					DisplayName = i.DisplayName,
					Detail1 = detail1 != null ? detail1 (i) : i.Comment,
					Detail2 = detail2 != null ? detail2 (i) : string.Empty,
					Image = (image != null ? image (i) : GetImage (i)).ToBitmapImage ().UnwrapOr (null),
				};
			}

			Bitmap GetImage (T i)
			{
				// Only element items carry a helper screenshot, so every other item gets a null
				// image. A missing screenshot also yields null through the null-conditional
				// access.
				var candidate = i as Core.Recorder.ElementRecordItem;

				if (candidate == null)
					return null;

				return candidate.HelperScreenshot?.Image;
			}
		}

		/// <summary>
		/// FromRecordItem takes the first match, so order matters here. The delegate-less
		/// RecordItem creator is last and catches any item the others miss, showing its Comment as
		/// Detail1.
		/// </summary>
		private readonly IEnumerable<IRecordItemCreator> creators = new List<IRecordItemCreator> {
			new RecordItemCreator<Core.Recorder.MouseRecordItem> (i => i.Button.ToString (), i => i.Action.ToString ()),

			new RecordItemCreator<Core.Recorder.MouseWheelRecordItem> (i => i.Duration.ToString ()),

			new RecordItemCreator<Core.Recorder.TouchRecordItem> (i => i.TouchType.ToString ()),

			new RecordItemCreator<Core.Recorder.Touch.SwipeRecordItem> (i => i.SwipeDirection.ToString ()),

			new RecordItemCreator<Core.Recorder.KeyboardSequenceRecordItem> (i => i.KeySequence),

			new RecordItemCreator<Core.Recorder.ExplicitDelayRecordItem> (i => i.Duration.ToString ()),

			new RecordItemCreator<Core.Recorder.LoggingRecordItem> (i => i.Message),

			new RecordItemCreator<Core.Recorder.ValidationRecordItem> (
				i => i.Action.ToString (),
				i => !string.IsNullOrEmpty (i.MatchName) ? string.Concat (i.MatchName, " = ", i.MatchValue) : string.Empty),

			new RecordItemCreator<Core.Recorder.KeyboardRecordItem> (i => i.KeyCode.ToString (), i => i.KeyData.ToString ()),

			new RecordItemCreator<Core.Recorder.SetValueRecordItem> (i => i.AttributeName, i => i.AttributeValue),

			new RecordItemCreator<Core.Recorder.WaitForRecordItem> (i => i.MatchName, i => i.MatchValue),

			new RecordItemCreator<Core.Recorder.UserCodeRecordItem> (i => i.Method, i => i.MethodInfo.Arguments.ToSetString ()),

			new RecordItemCreator<Core.Recorder.InvokeActionRecordItem> (i => i.ActionName),

			new RecordItemCreator<Core.Recorder.GetValueRecordItem> (i => i.AttributeName),

			new RecordItemCreator<Core.Recorder.OpenWebsiteRecordItem> (i => i.BrowserName, i => i.Url),

			new RecordItemCreator<Core.Recorder.RunApplicationRecordItem> (i => i.FileName),

			new RecordItemCreator<Core.Recorder.RecordItem> ()
		};

		public RecordItemViewModel FromRecordItem (Core.Recorder.RecordItem recordItem, int itemNumber)
		{
			// A null recordItem fails every IsMatch check, since null is never of type T, so First
			// throws InvalidOperationException.
			return creators.First (c => c.IsMatch (recordItem))
				.Apply (recordItem, itemNumber);
		}
	}
}
