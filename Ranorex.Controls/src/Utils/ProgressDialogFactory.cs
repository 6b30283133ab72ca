/*
 * Runs a progress window on its own STA background thread, so it keeps painting while the calling
 * thread is busy. The caller writes state into a shared ProgressTask, and a 100 ms timer on the
 * dialog thread copies it into the label and bar. The cancel button sets ProgressTask.Canceled and
 * raises Canceled on the dialog thread. The finished event is set by Dispose or when the dialog
 * thread ends; this releases WaitModal and stops a show that is still waiting on its delay.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Ranorex.Controls.Utils
{
	using Button = System.Windows.Forms.Button;
	using Form = System.Windows.Forms.Form;
	using ProgressBar = System.Windows.Forms.ProgressBar;

	/// <summary>
	/// Creates progress dialogs that show on a thread of their own after a delay.
	/// </summary>
	public static class ProgressDialogFactory
	{
		public static IBackgroundProgressDialog GetBackgroundThreadProgressDialog(string title, bool useCancel, bool useProgressBar, int showingDelay)
		{
			return new BackgroundProgressDialog(title, useCancel, useProgressBar, showingDelay);
		}

		private sealed class BackgroundProgressDialog : IBackgroundProgressDialog
		{
			private readonly ManualResetEvent finished = new ManualResetEvent(false);
			private readonly Thread thread;
			/// <summary>
			/// Written by the caller's thread and read by the dialog thread's timer and Run.
			/// </summary>
			private volatile bool disposed;
			private Form form;

			public BackgroundProgressDialog(string title, bool useCancel, bool useProgressBar, int showingDelay)
			{
				thread = new Thread(() => Run(title, useCancel, useProgressBar, showingDelay)) { IsBackground = true, Name = "Progress dialog" };
				// WinForms needs an STA thread. The background flag keeps this thread from holding
				// the process open.
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
			}

			public ProgressTask ProgressTask { get; } = new ProgressTask();

			public event EventHandler Canceled;

			public void WaitModal(int milliseconds)
			{
				// Returns after the timeout, after Dispose, or after the dialog thread ends; -1
				// waits without limit.
				finished.WaitOne(milliseconds);
			}

			public void UpdateProgress(string text, int workDone, int totalWork)
			{
				// The three fields are written one by one, so a timer tick can see a mix of old
				// and new values.
				ProgressTask.Text = text;
				ProgressTask.WorkDone = workDone;
				ProgressTask.TotalWork = totalWork;
			}

			public void Dispose()
			{
				// The flag comes first, so the timer and the check before Application.Run see it.
				// Setting the event then wakes a Run still waiting on its delay, and it returns
				// without showing anything.
				disposed = true;
				finished.Set();
				var f = form;
				if (f != null && f.IsHandleCreated)
				{
					try
					{
						// Close is marshalled to the dialog thread. If the handle is gone before
						// the call, InvalidOperationException is ignored.
						f.BeginInvoke(new Action(f.Close));
					}
					catch (InvalidOperationException)
					{
						// closed meanwhile
					}
				}
			}

			private void Run(string title, bool useCancel, bool useProgressBar, int showingDelay)
			{
				// WaitOne returns true when Dispose came during the delay. A delay of zero or less
				// shows the dialog at once.
				if (showingDelay > 0 && finished.WaitOne(showingDelay))
					return;

				var label = new Label { Dock = DockStyle.Top, Height = 40, Text = ProgressTask.Text };
				// Marquee until a positive TotalWork is known, after which the timer switches to a
				// continuous bar.
				var bar = new ProgressBar { Dock = DockStyle.Top, Height = 20, Visible = useProgressBar, Style = ProgressBarStyle.Marquee };
				var cancel = new Button { Text = "Cancel", Visible = useCancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(300, 75) };
				cancel.Click += (s, e) =>
				{
					ProgressTask.Canceled = true;
					cancel.Enabled = false;
					Canceled?.Invoke(this, EventArgs.Empty);
				};
				form = new Form
				{
					Text = title,
					FormBorderStyle = FormBorderStyle.FixedDialog,
					ControlBox = false,
					ShowInTaskbar = false,
					StartPosition = FormStartPosition.CenterScreen,
					TopMost = true,
					ClientSize = new Size(390, 110),
					Padding = new Padding(10)
				};
				form.Controls.Add(cancel);
				form.Controls.Add(bar);
				form.Controls.Add(label);
				var timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += (s, e) =>
				{
					if (disposed)
					{
						form.Close();
						return;
					}
					label.Text = ProgressTask.Text;
					if (useProgressBar && ProgressTask.TotalWork > 0)
					{
						bar.Style = ProgressBarStyle.Continuous;
						bar.Maximum = ProgressTask.TotalWork;
						// Clamped to Maximum. For example, WorkDone 150 with TotalWork 100 shows
						// 100.
						bar.Value = Math.Min(ProgressTask.WorkDone, ProgressTask.TotalWork);
					}
				};
				form.Shown += (s, e) => timer.Start();
				// Dispose may have come between the delay and here; in that case the form is never
				// shown.
				if (!disposed)
					Application.Run(form);
				timer.Dispose();
				form.Dispose();
				// Releases WaitModal callers once the dialog thread has finished with the form.
				finished.Set();
			}
		}
	}
}
