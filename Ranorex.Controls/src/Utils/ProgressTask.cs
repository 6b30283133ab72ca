namespace Ranorex.Controls.Utils
{
	/// <summary>
	/// State of a background operation that a progress dialog shows.
	/// </summary>
	public class ProgressTask
	{
		private volatile string text = string.Empty;
		private volatile int workDone;
		private volatile int totalWork;
		private volatile bool canceled;

		public string Text
		{
			get => text;
			set => text = value ?? string.Empty;
		}

		public int WorkDone
		{
			get => workDone;
			set => workDone = value;
		}

		public int TotalWork
		{
			get => totalWork;
			set => totalWork = value;
		}

		/// <summary>
		/// Set when the user pressed the dialog's cancel button.
		/// </summary>
		public bool Canceled
		{
			get => canceled;
			internal set => canceled = value;
		}
	}
}
