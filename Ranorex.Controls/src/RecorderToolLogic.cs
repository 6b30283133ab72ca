/*
 * Adapts the core recorder to the recording tool window. It exposes the recorded items, adds
 * delay, log and screenshot items, pauses and resumes recording, and forwards three recorder
 * events to callbacks set by the caller. The callbacks start as no-ops, so events that fire before
 * registration do nothing. Validation and image tracking go through OptionSwitch instances, and
 * stopping goes through an injected action. Dispose detaches all three event handlers, and the
 * recorder itself is not disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
	internal sealed class RecorderToolLogic : IRecorderToolLogic, IDisposable
	{
		/// <summary>
		/// Counts every item in the recorder's table, not only the ones on display.
		/// </summary>
		public int AvailableItems { get { return Items.Count; } }

		private readonly Ranorex.Core.Recorder.Recorder recorder;
		private readonly OptionSwitch validation;
		private readonly OptionSwitch imageTracking;
		private readonly Action stop;
		private Action onNewRecordItemsAvailable = () => { };
		private Action<Ranorex.Core.Recorder.Recorder.RecordingMode> onRecordingModeChanged = _ => { };
		private Action<bool> onCaptureImagesChanged = _ => { };

		private RecordTable Table { get { return recorder.RecordTable; } }

		private List<RecordItem> Items { get { return recorder.RecordTable.RecordedItems; } }

		public bool ImageBased
		{
			get { return imageTracking.IsEnabled; }
			set { imageTracking.IsEnabled = value; }
		}

		public bool HotkeysEnabled
		{
			get { return recorder.MasterKeyHot; }
			set { recorder.MasterKeyHot = value; }
		}

		public RecorderToolLogic(Ranorex.Core.Recorder.Recorder recorder, OptionSwitch validation, OptionSwitch imageTracking, Action stop)
		{
			this.validation = validation;
			this.imageTracking = imageTracking;
			this.stop = stop;
			this.recorder = recorder;
			this.recorder.RecordingModeChanged += Recorder_RecordingModeChanged;
			this.recorder.ItemRecorded += Recorder_ItemRecorded;
			this.recorder.CaptureImagesChanged += Recorder_CaptureImagesChanged;
		}

		public IEnumerable<RecordItem> GetNewestItems(int count)
		{
			// AsEnumerable selects LINQ Reverse, which leaves the recorder's list unchanged,
			// whereas List.Reverse would reorder it in place. For example, with 10 items and a
			// count of 4 this yields items 10, 9, 8 and 7. Fewer items give a shorter sequence.
			return Items.AsEnumerable().Reverse().Take(count);
		}

		public void Delete(RecordItem item)
		{
			// A null item is ignored.
			if(item != null)
			{
				recorder.DeleteRecordItemInternal(item);
			}
		}

		public void AddDelay(Duration duration)
		{
			var delay = new ExplicitDelayRecordItem(duration, string.Empty, Table);
			Add(delay);
			delay.Duration = duration;
		}

		public void AddMessage(string message)
		{
			// A null message is stored as an empty string.
			Add(new LoggingRecordItem(ReportAction.Log, ReportLevel.Info, string.Empty,
				message ?? string.Empty, string.Empty, Table, null));
		}

		public void AddScreenshot(string message)
		{
			var screenshot = new LoggingRecordItem(ReportAction.Screenshot, ReportLevel.Info, string.Empty,
				message ?? string.Empty, string.Empty, Table, null);
			// The screenshot of the local host is captured before the item is added to the table.
			screenshot.HelperScreenshot = Host.Local.CaptureCompressedImage();
			Add(screenshot);
		}

		private void Add(RecordItem i)
		{
			recorder.AddRecordItemInternal(i, false);
		}

		public void Pause()
		{
			// Pause and UnPause check the mode first, so repeated calls do nothing.
			if(recorder.RecMode != Core.Recorder.Recorder.RecordingMode.Paused)
			{
				recorder.Pause();
			}
		}

		public void UnPause()
		{
			if(recorder.RecMode == Core.Recorder.Recorder.RecordingMode.Paused)
			{
				recorder.Continue();
			}
		}

		public void ToggleValidation()
		{
			validation.Toggle();
		}

		public void Stop()
		{
			stop();
		}

		public void SetOnNewRecordItemsAvailable(Action a)
		{
			// Replaces any earlier callback, so only one listener is kept.
			onNewRecordItemsAvailable = a;
		}

		private void Recorder_ItemRecorded(object sender, ItemRecordedEventArgs e)
		{
			// No arguments are passed, so the listener must query the items itself.
			onNewRecordItemsAvailable();
		}

		public void SetOnRecordingModeChanged(Action<Core.Recorder.Recorder.RecordingMode> a)
		{
			onRecordingModeChanged = a;
		}

		public void SetOnCaptureImagesChanged(Action<bool> a)
		{
			onCaptureImagesChanged = a;
		}

		private void Recorder_CaptureImagesChanged(object sender, EventArgs e)
		{
			// Passes the CaptureImages value as read when the event fires.
			onCaptureImagesChanged(recorder.CaptureImages);
		}

		private void Recorder_RecordingModeChanged(object sender, EventArgs e)
		{
			onRecordingModeChanged(recorder.RecMode);
		}

		public bool IsNew(RecordItem item)
		{
			return recorder.IsNew(item);
		}

		public void Dispose()
		{
			// Resetting the callbacks to no-ops drops the references to the listener.
			onNewRecordItemsAvailable = () => { };
			onRecordingModeChanged = _ => { };
			recorder.ItemRecorded -= Recorder_ItemRecorded;
			recorder.RecordingModeChanged -= Recorder_RecordingModeChanged;
			recorder.CaptureImagesChanged -= Recorder_CaptureImagesChanged;
		}
	}
}
