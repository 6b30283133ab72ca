/*
 * Editor that returns the value unchanged and paints no preview; BindablePropertyWrapper uses it
 * for its main row.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Ranorex.Controls
{
    internal class EmptyEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
