namespace Ranorex.Controls.Recorder.RecordingWindow.Resources
{
	internal static partial class RecordItemIcons
	{
		private partial class Entry<T>
		{
			/// <summary>
			/// An item matches when it is a <typeparamref name="T"/> that meets the entry's condition.
			/// </summary>
			public bool IsMatch(Core.Recorder.RecordItem i)
			{
				var item = i as T;
				return item != null && cond(item);
			}
		}
	}
}
