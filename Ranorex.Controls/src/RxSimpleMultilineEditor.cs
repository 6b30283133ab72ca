using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ranorex.Controls
{
  /// <summary>
  /// Property grid editor of a text that may span lines (a record item's comment, a log message):
  /// drops down a multi-line text box; Ctrl+Enter or closing the drop-down takes the text.
  /// </summary>
  public class RxSimpleMultilineEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (editorService == null)
        return value;

      using (var textBox = new TextBox())
      {
        textBox.Multiline = true;
        textBox.AcceptsReturn = true;
        textBox.AcceptsTab = true;
        textBox.ScrollBars = ScrollBars.Vertical;
        textBox.Height = 120;
        textBox.Text = value as string ?? string.Empty;
        textBox.KeyDown += (s, e) =>
        {
          if (e.KeyCode == Keys.Enter && e.Control)
            editorService.CloseDropDown();
        };
        editorService.DropDownControl(textBox);
        return textBox.Text;
      }
    }
  }
}
