using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ranorex.Controls
{
	/// <summary>
	/// Property grid editor of a flags enum: drops down a <see cref="FlagsEnumEditor"/>.
	/// </summary>
	public class FlagsEnumUIEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle (ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue (ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var editorService = provider?.GetService (typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null || !(value is Enum))
				return value;

			using (var editor = new FlagsEnumEditor ()) {
				editor.CheckOnClick = true;
				editor.BorderStyle = BorderStyle.None;
				editor.Value = (Enum)value;
				editor.Height = Math.Min (editor.ItemHeight * (editor.Items.Count + 1), 300);
				editorService.DropDownControl (editor);
				return editor.Value;
			}
		}
	}
}
