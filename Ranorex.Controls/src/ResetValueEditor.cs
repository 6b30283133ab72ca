using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace Ranorex.Controls
{
    /// <summary>
    /// This editor resets the property to its default value.
    /// </summary>
    public class ResetValueEditor : UITypeEditor
    {

        private readonly bool onlyWarn;
        /// <summary>
        /// onlyWarn selects the warning icon instead of the error icon in PaintValue.
        /// </summary>
        public ResetValueEditor(bool onlyWarn)
        {
            this.onlyWarn = onlyWarn;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The button appears only when the property can be reset; clicking it resets at once,
            // with no dialog.
            return context.PropertyDescriptor.CanResetValue(context.Instance) ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // The value is reset on the instance and then read back, so the grid receives the
            // default rather than the old value.
            context.PropertyDescriptor.ResetValue(context.Instance);
            return context.PropertyDescriptor.GetValue(context.Instance);
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            Image secureImage = onlyWarn ? Images.Recorder_StatusWarning16 : Images.Recorder_StatusError16;
        
            // The icon is a square with sides equal to the row height, at 4 px from the left and 1
            // px down within the value box. For example, a 16 px row gives a 16x16 icon at (4,1) in the box.
            var rect = new Rectangle(e.Bounds.X + 4, e.Bounds.Y + 1, e.Bounds.Height, e.Bounds.Height);
            e.Graphics.DrawImage(secureImage, rect);
        }
    }
}
