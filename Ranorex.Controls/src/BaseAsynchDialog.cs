using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;
	using Form = System.Windows.Forms.Form;
	using ProgressBar = System.Windows.Forms.ProgressBar;
	using ToolTip = System.Windows.Forms.ToolTip;

	/// <summary>
	/// Modal dialog that runs <see cref="DoAsynchWork"/> on a worker thread once it is shown.
	/// It closes with OK when the work is done, with Abort when the work threw (see
	/// <see cref="AsynchException"/>) and with Cancel when the user cancels.
	/// </summary>
	public abstract class BaseAsynchDialog : Form
	{
		protected readonly Label label;
		protected readonly ToolTip toolTip;
		private readonly ProgressBar progressBar;
		private readonly Button buttonCancel;
		private Thread worker;

		protected BaseAsynchDialog()
		{
			label = new Label { AutoEllipsis = true, Location = new Point(12, 12), Size = new Size(360, 40) };
			progressBar = new ProgressBar { Location = new Point(12, 58), Size = new Size(360, 18), Style = ProgressBarStyle.Marquee };
			buttonCancel = new Button { Text = "Cancel", Location = new Point(297, 86), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
			toolTip = new ToolTip();
			Controls.AddRange(new Control[] { label, progressBar, buttonCancel });
			CancelButton = buttonCancel;
			ClientSize = new Size(384, 121);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// The exception the work threw, else null.
		/// </summary>
		public Exception AsynchException { get; private set; }

		/// <summary>
		/// Called on the worker thread.
		/// </summary>
		protected abstract void DoAsynchWork();

		/// <summary>
		/// Shows a text on the dialog; may be called from the worker thread.
		/// </summary>
		protected internal void UpdateText(string text)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<string>(UpdateText), text);
				return;
			}
			label.Text = text;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			worker = new Thread(Work) { IsBackground = true, Name = Name };
			worker.SetApartmentState(ApartmentState.STA);
			worker.Start();
		}

		private void Work()
		{
			var result = DialogResult.OK;
			try
			{
				DoAsynchWork();
			}
			catch (Exception ex)
			{
				AsynchException = ex;
				result = DialogResult.Abort;
			}

			if (IsHandleCreated && !IsDisposed)
			{
				BeginInvoke(new Action(() =>
				{
					if (Visible && DialogResult == DialogResult.None)
						DialogResult = result;
				}));
			}
		}
	}
}
