using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	/// <summary>
	/// Serves as error placeholder for *any* control type.
	/// WinForms will throw a NullReferenceException when calling Control.Controls.Add(0)
	/// This control will help us to circumvent crashes during Resource designing.
	/// </summary>
	public class ErrorPlaceHolder : Control
	{
		private IContainer components = null;
		
		public ErrorPlaceHolder()
            :base()
        {
            InitializeComponent();
        }
		
		/// <summary>
		/// Base painting is skipped, so no content is drawn. The background is still handled by
		/// OnPaintBackground.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
		    // make sure nothing is painted here
		}

		protected override void Dispose(bool disposing)
        {
			if(disposing && (components != null))
			{
				components.Dispose();
			}
            base.Dispose(disposing);
        }
		
		#region Component Designer generated code
        private void InitializeComponent() 
        {
			SuspendLayout();
			ResumeLayout(false);
        }
        #endregion
    }
}
