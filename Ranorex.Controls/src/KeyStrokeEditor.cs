using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace Ranorex.Controls
{
	/// <summary>
	/// Represents an editor for key strokes.
	/// </summary>
	public class KeyStrokeEditor : UITypeEditor
	{
		/// <summary>
		/// Represents the edit signature. Here are open a KeyStrokeAssistant.
		/// </summary>
		/// <param name="context">The type descriptor context.</param>
		/// <param name="provider">The type provider.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The edited object.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Only Keys values are edited. Any other type is returned unchanged.
			if (value.GetType() != typeof(Keys))
				return value;

			// get the editor service.
			IWindowsFormsEditorService edSvc =
				(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (edSvc != null)
			{
				// Display the key stroke assistant and retrieve the value.
				KeyStrokeAssistant assistant = new KeyStrokeAssistant(edSvc);
				// The key is set before the drop-down opens, so the text box starts with the
				// existing stroke.
				assistant.CurrentKey = (Keys)value;
				edSvc.DropDownControl(assistant);
				// DropDownControl returns only after the drop-down closes. Whatever key the
				// assistant holds at that point is returned.
				return assistant.CurrentKey;
			}

			// Without an editor service, no drop-down can be shown and the value stays as it was.
			return value;
		}


		/// <summary>
		/// Overrides the getEidtStyle method.
		/// </summary>
		/// <param name="context">The type descriptor context.</param>
		/// <returns>Returns <c>UITypeEditorEditStyle.DropDown</c></returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Overrides the GetPaintValueSupported method.
		/// </summary>
		/// <param name="context">The type descriptor context.</param>
		/// <returns>Returns <c>false</c></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
