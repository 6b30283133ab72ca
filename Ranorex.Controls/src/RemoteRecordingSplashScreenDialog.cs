using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	using CheckBox = System.Windows.Forms.CheckBox;
	///<summary>
	/// This form is shown at recording start when recording against a 
	/// mobile device.
	/// </summary>
	public sealed class RemoteRecordingSplashScreenDialog : Form
	{
		private Ranorex.Core.Recorder.Recorder recorder;
		private System.ComponentModel.IContainer components;
		
		///<summary>
		/// Initializes a new instance of the <see cref="Ranorex.Controls.RemoteRecordingSplashScreenDialog"/> class.
		/// </summary>
		public RemoteRecordingSplashScreenDialog(Ranorex.Core.Recorder.Recorder recorder)
		{
			InitializeComponent();

			this.recorder = recorder;
			if (recorder != null)
			{
				recorder.ItemRecorded += HandleRecorderItemRecorded;
				recorder.RecordingStopped += HandleRecorderRecordingStopped;
			}

			//Link label has Microsoft style which does not support
			//transparent colors, so we have to make the label transparent 
			//ourselves. We adopt to our background.

			this.close.Text = "Close";
			this.close.ForeColor = System.Drawing.Color.White;
			this.close.LinkColor = System.Drawing.Color.White;
			this.close.ActiveLinkColor = System.Drawing.Color.Red;
			this.close.BackColor = System.Drawing.Color.Transparent;
			// Placed once, 60 px in from the right edge and 25 px up from the bottom of the size
			// the resources gave the form. Later resizes do not move it.
			this.close.Location = new System.Drawing.Point(this.Size.Width - 60, this.Size.Height - 25);
			this.close.Click += new System.EventHandler(this.close_Click);
			this.Controls.Add(this.close);

			var platform = System.Environment.OSVersion.Version;
			// Major version 6 is Vista. On older systems the magenta areas of the background are
			// cut out of the bitmap, and the form falls back to the system control color.
			if (platform.Major < 6)
			{
				//For versions before Vista we need to turn off
				//aero theme colors.
                var bg = (System.Drawing.Bitmap)BackgroundImage;
				bg.MakeTransparent(System.Drawing.Color.Magenta);
				this.BackColor = System.Drawing.SystemColors.Control;
			}
		}
		
		private sealed class TransparentCheckbox : CheckBox {
			public TransparentCheckbox () : base () {
				// Without this style, setting BackColor to Color.Transparent throws an
				// ArgumentException.
				SetStyle (ControlStyles.SupportsTransparentBackColor, true);
			}
		}
		
		//<summary>
		//Provides a link label that can use transparent colors.
		//</summary>
		private sealed class TransparentLinkLabel : LinkLabel {
			public TransparentLinkLabel () : base () {
				SetStyle (ControlStyles.SupportsTransparentBackColor, true);
			}
		}
		
		void close_Click(object sender, EventArgs e)
		{
			CloseForm();
		}

		private void CloseForm()
		{
			// Recorder events may be raised off the UI thread. Closing is always re-run on the
			// thread that owns the form.
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)CloseForm);
				return;
			}
			// Clearing the field means later calls, such as a second event arriving, skip the
			// unsubscribe.
			if (recorder != null)
			{
				recorder.ItemRecorded -= HandleRecorderItemRecorded;
				recorder.RecordingStopped -= HandleRecorderRecordingStopped;
				recorder = null;
			}
			// Abort marks every close path through this method, whether from the link or a
			// recorder event.
			DialogResult = DialogResult.Abort;
			Close();
		}

		/// <summary>
		/// Field initializers run before the constructor body, so this label already exists when
		/// the constructor configures it.
		/// </summary>
		private readonly TransparentLinkLabel close = new TransparentLinkLabel();

		TransparentCheckbox checkBoxShowAgain = new TransparentCheckbox();
		private void HandleRecorderRecordingStopped(object sender, RecordingStoppedEventArgs e)
		{
			CloseForm();
		}

		private void HandleRecorderItemRecorded(object sender, ItemRecordedEventArgs e)
		{
			CloseForm();
		}

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteRecordingSplashScreenDialog));
			this.SuspendLayout();
			// 
			// RemoteRecordingSplashScreenDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = Images.Recording_MobileInfoScreen504x308;
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "RemoteRecordingSplashScreenDialog";
			this.ShowInTaskbar = false;
			this.TransparencyKey = System.Drawing.Color.Magenta;
			this.ResumeLayout(false);
		}
	}
}
