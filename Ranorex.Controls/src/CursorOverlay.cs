using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Touch;
using Button=System.Windows.Forms.Button;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	/// <summary>
	/// This class follows the mouse while showing special information
	/// </summary>
	public class CursorOverlay : Form
	{
		private Color borderColor = Color.Orange;
		private bool hidden = true;
		
		private Image image;
		private string text;
		private Point offset;
		
		/// <summary>
		/// Created lazily on first access. ShowOverlay and HideOverlay marshal to the form's thread
		/// via Invoke.
		/// </summary>
		private static CursorOverlay _instance;
		
		/// <summary>
		/// Gets the singleton instance of the CursorOverlay class.
		/// </summary>
		public static CursorOverlay Instance {
			get {
				if(_instance == null)
					_instance = new CursorOverlay();
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Gets/Sets the BorderColor for the Overlay.
		/// </summary>
		/// <value>The border color.</value>
		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; }
		}
		
		/// <summary>
		/// The offset from the cursor
		/// </summary>
		public Point Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		/// <summary>
		/// The image to display
		/// </summary>
		public Image Image {
			get { return image; }
			set {
				image = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// The text to display
		/// </summary>
		public string OverlayText {
			get { return text; }
			set {
				text = value;
				ResizeToString();
				Refresh();
			}
		}

		/// <summary>
		/// Override CreateParams to provide a topmost tool popup window
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				// These style bits give the topmost tool popup window named in the summary.
				cp.ExStyle |= 0x00000008 | 0x00000080;
				cp.Style = (int)((uint)cp.Style | 0x80000000);
				return cp;
			}
		}

		/// <summary>
		/// Show the overlay
		/// </summary>
		public void ShowOverlay()
		{
		  	// The hidden flag ensures the mouse and touch handlers are subscribed only once, and
		  	// that HideOverlay removes them.
		  	if (!hidden) return;
		  	
			try {
				if(InvokeRequired) {
					Invoke(new MethodInvoker(ShowOverlay));
					return;
				}
		  	
				Ranorex.Mouse.Move += Mouse_Move;
				TouchRecorder.Instance.Touch += TouchRecorder_Touch;
				
				Point mPoint = Ranorex.Mouse.Position;
				mPoint.Offset(offset);
				
				if(text != null)
					ResizeToString();
				Location = mPoint;
				Show();
				BringToFront();
				// An image size overrides the text-based size set above.
				if(image != null) {
					Width = image.Width;
					Height = image.Height;
				}
		  		hidden = false;
		  	} catch (ObjectDisposedException) {
		  		// in case form was already disposed but hidden flag was not
		  		// set up properly
		  		hidden = true;
		  	}
		}

		/// <summary>
		/// Hide the overlay
		/// </summary>
		public void HideOverlay()
		{
			if (hidden) return;
			try {
				if(InvokeRequired) {
					Invoke(new MethodInvoker(HideOverlay));
					return;
				}
				Ranorex.Mouse.Move -= Mouse_Move;
				TouchRecorder.Instance.Touch -= TouchRecorder_Touch;
				Hide();
				hidden = true;
			} catch (ObjectDisposedException) {
		  		// in case form was already disposed but hidden flag was not
		  		// set up properly
		  		hidden = true;
		  	}
		}

		private void ResizeToString()
		{
			using(Graphics g = CreateGraphics()) {
				var stringsize = g.MeasureString(text, Font);
				// With Padding (3,2,3,2), a measured 50.7x15.3 string gives a 56x19 form.
				Width = (int)stringsize.Width + Padding.Horizontal;
				Height = (int)stringsize.Height + Padding.Vertical;
			}
		}

		private void TouchRecorder_Touch(object sender, TouchEventArgs e)
		{
			if(InvokeRequired) {
				// Events from other threads are posted with BeginInvoke, so the event source is
				// not blocked.
				BeginInvoke(new TouchRecorder.TouchEventHandler(TouchRecorder_Touch), new object[] { sender, e });
				return;
			}
			
			// A touch-down moves the overlay to the touch point. A touch-up moves it to
			// Point.Empty plus the offset, (16,24) by default.
			if((e.Flags & TouchEventFlags.Down) > 0) {
				UpdateFromPoint(e.Location);
			} else if((e.Flags & TouchEventFlags.Up) > 0) {
				UpdateFromPoint(Point.Empty);
			}
		}
		
		void Mouse_Move(object sender, Ranorex.MouseEventArgs e)
		{
			if(InvokeRequired) {
				BeginInvoke(new Ranorex.MouseEventHandler(Mouse_Move), new object[] { sender, e });
				return;
			}
			
			UpdateFromPoint(e.Location);
		}
		
		private void UpdateFromPoint(Point p)
		{
			if(text != null)
				ResizeToString();
			
			p.Offset(offset);
			if(Location != p)
				Location = p;
		}
		
		/// <summary>
		/// Unpainted areas keep the Fuchsia back color, which TransparencyKey makes see-through.
		/// The image is drawn unscaled at the top-left.
		/// </summary>
		void HighlightForm_Paint(object sender, PaintEventArgs e)
		{
			if(image != null) {
				e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				e.Graphics.DrawImage(image, 0, 0);
			} else if(text != null) {
				e.Graphics.FillRectangle(Brushes.LightGray, 0, 0, Width, Height);
				e.Graphics.DrawString(text, Font, Brushes.Black, Padding.Left, Padding.Top);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		IContainer components;
		
        /// <summary>
        /// Initialization method for the internally used controls for this class.
        /// </summary>
		void InitializeComponent()
		{
			this.SuspendLayout();
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Fuchsia;
			this.ClientSize = new System.Drawing.Size(16, 16);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CursorOverlay";
			this.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Fuchsia;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.HighlightForm_Paint);
			this.ResumeLayout(false);
		}

		private CursorOverlay()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.Manual;
			Visible = false;
			Height = 16;
			Width = 16;
			// The default offset places the overlay 16 px right of and 24 px below the cursor.
			Offset = new Point(16, 24);
		}
	}
}
