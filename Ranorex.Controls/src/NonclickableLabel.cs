using System;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	/// <summary>
	/// A label shown over a cell of the recorder's action table that lets the clicks through to the table.
	/// </summary>
	internal class NonclickableLabel : Label
	{
		private const int WM_NCHITTEST = 0x84;
		private const int HTTRANSPARENT = -1;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NCHITTEST)
			{
				m.Result = (IntPtr)HTTRANSPARENT;
				return;
			}
			base.WndProc(ref m);
		}
	}
}
