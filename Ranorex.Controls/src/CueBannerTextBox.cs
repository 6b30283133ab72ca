/*
 * Text box that shows CueText as a placeholder while empty, by sending the native cue banner
 * message to its edit handle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Libs.WinApi;
using static Ranorex.Core.Configuration;

namespace Ranorex.Controls
{
	using Container = System.ComponentModel.Container;
	internal class CueBannerTextBox : TextBox
	{
		private string cueText;
		private IContainer components;

		public CueBannerTextBox()
		{
			cueText = "Default Text";
		}

		public string CueText
		{
			get {
				return cueText;
			}
			set {
				cueText = value;
				UpdateCue();
			}
		}
		
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateCue();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// Resends the cue whenever the text is cleared.
			if(String.IsNullOrEmpty(Text)) {
				UpdateCue();
			}
			base.OnTextChanged(e);
		}

		private void UpdateCue()
		{
			// The message needs a live handle, so a value set earlier is sent again from
			// OnHandleCreated; wParam 1 keeps the cue visible while focused.
			if(IsHandleCreated && CueText != null) {
				NativeMethods.SendMessage(Handle, 0x1501, (IntPtr)1, CueText);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
