using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ranorex.Controls.UserCodeMethodInfoUI;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    /// <summary>
    /// Editor of a user code item's method in the property grid: the method browser of the recording's code
    /// (as the recorder's "add user code" uses it); the chosen method becomes the item's method.
    /// </summary>
    internal class UserCodeMethodNameEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return context != null && context.Instance is UserCodeRecordItem ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var item = context == null ? null : context.Instance as UserCodeRecordItem;
            if (item == null || item.Owner == null)
                return value;

            var method = MethodViewDialog.GetMethodSelectionFromUser(item.Owner.FileName);
            if (method == null)
                return value;

            item.MethodInfo = method;
            return item.Method;
        }
    }
}
