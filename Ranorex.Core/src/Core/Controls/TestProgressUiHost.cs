/*
 * Holds two UI helpers. UiTask runs a callback once, after a delay, through a Windows Forms timer.
 * ColumnHeaders keeps six header texts, turning null into empty strings, and can shift them right
 * when a column is inserted.
 */
namespace Ranorex.Core.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

	internal class UiTask<T>
	{
		public delegate void UiTaskWorker<in S>(S state);
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		private Timer timer;
		private UiTaskWorker<T> worker;
		private T state;

		private UiTask()
		{ }

		public static UiTask<T> Queue(UiTaskWorker<T> callback, T state, int timeout)
		{
			var task = new UiTask<T>();
			task.timer = new Timer { Interval = timeout };
			task.timer.Tick += task.Timer_Tick;
			task.timer.Enabled = true;
			task.worker = callback;
			task.state = state;
			return task;
		}

		/// <summary>
		/// The timer is stopped, unhooked and disposed before the worker runs, so the worker runs
		/// at most once. Exceptions from any of these steps are logged and not rethrown.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			try
			{
				// As this is no recurring timer, we dispose it here.
				this.timer.Enabled = false;
				this.timer.Tick -= this.Timer_Tick;
				this.timer.Dispose();

				this.worker(this.state);
			}
			catch (Exception ex)
			{
				logger.Warn(() => "UiTask failed: " + ex);
			}
		}
	}

	internal class ColumnHeaders
	{
		public ColumnHeaders(string c0, string c1, string c2)
			: this(c0, c1, c2, string.Empty, string.Empty, string.Empty)
		{ }

		public ColumnHeaders(string c0, string c1, string c2, string c3, string c4, string c5)
		{
			this.headerList = new List<string>() { c0 ?? string.Empty, c1 ?? string.Empty, c2 ?? string.Empty
				, c3 ?? string.Empty, c4 ?? string.Empty, c5 ?? string.Empty };
		}

		private readonly List<string> headerList;
		public string FreeColumn0
		{
			get { return this.headerList[0]; }
		}

		public string FreeColumn1
		{
			get { return this.headerList[1]; }
		}

		public string FreeColumn2
		{
			get { return this.headerList[2]; }
		}

		public string FreeColumn3
		{
			get { return this.headerList[3]; }
		}

		public string FreeColumn4
		{
			get { return this.headerList[4]; }
		}

		public string FreeColumn5
		{
			get { return this.headerList[5]; }
		}

		/// <summary>
		/// With moveOthers, the values from position onward shift one slot right and the last value
		/// drops off. For example, inserting X at 1 into [a,b,c,d,e,f] gives [a,X,b,c,d,e]. Without
		/// moveOthers, only the value at position is overwritten. The copy keeps the loop from
		/// reading values it has already overwritten.
		/// </summary>
		public void InsertColumnAtPosition(int position, string newValue, bool moveOthers = true)
		{
			var originalHeaderList = this.headerList.Select(item => (string)item.Clone()).ToList();
			if (moveOthers)
			{
				this.headerList[position] = newValue ?? string.Empty;
				for (var i = position + 1; i < this.headerList.Count; i++)
				{
					this.headerList[i] = originalHeaderList[i - 1];
				}
			}
			else
			{
				this.headerList[position] = newValue ?? string.Empty;
			}
		}
	}
}
