using System;
using System.Collections.Generic;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
	/// <summary>
	/// The recorder as the recording tool window's view model drives it.
	/// </summary>
	internal interface IRecorderToolLogic : IDisposable
	{
		int AvailableItems { get; }
		bool ImageBased { get; set; }
		bool HotkeysEnabled { get; set; }

		IEnumerable<RecordItem> GetNewestItems(int count);
		bool IsNew(RecordItem item);
		void Delete(RecordItem item);
		void AddDelay(Duration duration);
		void AddMessage(string message);
		void AddScreenshot(string message);
		void Pause();
		void UnPause();
		void ToggleValidation();
		void Stop();
		void SetOnNewRecordItemsAvailable(Action a);
		void SetOnRecordingModeChanged(Action<Core.Recorder.Recorder.RecordingMode> a);
		void SetOnCaptureImagesChanged(Action<bool> a);
	}
}
