/*
 * Declares a WinForms dialog panel contract: it receives button and activation messages and
 * signals when its Finish availability changes.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace ICSharpCode.SharpDevelop
{
	public interface IDialogPanel
	{
		object CustomizationObject { get; set; }
		
		Control Control {
			get;
		}
		
		bool EnableFinish {
			get;
		}
		
		event EventHandler EnableFinishChanged;
		
		bool ReceiveDialogMessage(DialogMessage message);
		
	}
	
	public enum DialogMessage
	{
		OK,
		Cancel,
		Help,
		Next,
		Prev,
		Finish,
		Activated
	}
}
