using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace Ranorex.Controls
{
	/// <summary>
	/// Represents an editor for key sequences.
	/// </summary>
	public class KeySequenceEditor : UITypeEditor
	{
		/// <summary>
		/// Represents the edit signature. Here are open a KeySequenceAssistant.
		/// </summary>
		/// <param name="context">The type descriptor context.</param>
		/// <param name="provider">The type provider.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The edited object.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Values that are not strings, null included, are returned unchanged.
			if (!(value is string))
				return value;

			// get the editor service.
			IWindowsFormsEditorService edSvc =
				(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (edSvc != null)
			{
				// Display the key sequence assistant and retrieve the value.
				KeySequenceAssistant assistant = new KeySequenceAssistant(edSvc, value as string);
				// DropDownControl returns only after the drop-down closes. The assistant's
				// sequence is read at that point.
				edSvc.DropDownControl(assistant);
				return assistant.CurrentSequence;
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
			// The assistant opens as a drop-down under the property row rather than as a modal
			// dialog.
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
