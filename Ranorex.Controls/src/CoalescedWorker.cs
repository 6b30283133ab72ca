using System;
using System.Windows.Forms;
using NLog;

namespace Ranorex.Controls
{
	using DateTime = System.DateTime;
	/// <summary>
	/// Helper class for delayed execution of delegate (e.g. preventing to make
	/// a long search multiple times and delaying it until a given time has
	/// passed since the last execution)
	/// </summary>
	public class CoalescedWorker
	{
		private readonly Timer timer;
		private readonly long filterTime;
		/// <summary>
		/// MinValue makes the first elapsed time about 6e13 ms, so the first call always runs at
		/// once.
		/// </summary>
		private DateTime lastTask = DateTime.MinValue;
		private Delegate currentTask;
		private object[] currentArgs;
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Creates a new CoalescedWorker instance
		/// </summary>
		/// <param name="filterTime">The desired delay</param>
		public CoalescedWorker(int filterTime)
		{
			this.filterTime = filterTime;
			// The Windows Forms timer ticks through the creating thread's message loop, so create
			// the worker on a UI thread.
			this.timer = new Timer();
			timer.Tick += timer_Tick;
			timer.Enabled = false;
		}

		/// <summary>
		/// Perform the task
		/// </summary>
		/// <param name="mi">The method to execute</param>
		public void Do(MethodInvoker mi)
		{
			Do(mi, new object[0]);
		}

		/// <summary>
		/// Perform the task
		/// </summary>
		/// <param name="delg">The method to execute</param>
		/// <param name="args">The arguments</param>
		public void Do(Delegate delg, params object[] args)
		{
			long ticks = (long)(DateTime.Now - lastTask).TotalMilliseconds;
			// Within filterTime ms of the last run, only the latest delegate and arguments are
			// kept. With no task pending yet, the interval becomes the remaining time:
			// filterTime 500 with 200 ms elapsed gives 300.
			if(ticks < filterTime) { // we need to delay execution
				if(currentTask == null)
					timer.Interval = (int)(filterTime-ticks);
				timer.Enabled = true;
				currentTask = delg;
				currentArgs = args;
			}
			else { // we can execute the request immediately
				lastTask = DateTime.Now;
				// Runs on the caller's thread; its exceptions reach the caller, while delayed runs
				// are only logged.
				delg.DynamicInvoke(args);
			}
		}
		
		void timer_Tick(object sender, EventArgs e)
		{
			timer.Enabled = false;
			lastTask = DateTime.Now;
			try {
				currentTask.DynamicInvoke(currentArgs);
			} catch (Exception ex) {
				logger.Warn(() => "Unhandled exception in coalesced event handler (delayed)." + ex);
			}
			currentArgs = null;
			currentTask = null;
		}
	}
}
