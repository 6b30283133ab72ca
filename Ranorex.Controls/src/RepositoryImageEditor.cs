/*
 * A property-grid editor that opens a modal image-selection dialog for the element record item
 * behind the edited property. It then returns that item's image-based location. The record item
 * comes either straight from the grid's instance or from the owner of an ImageSearchProperties
 * instance. Without an item that binds to a repository, the value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    /// <summary>
    /// This editor displays a new image selection form. It is invoked when expanding
    /// Image Selection in the extended properties
    /// </summary>
    public class RepositoryImageEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value == null)
                return value;

            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
                return value;

            ElementRecordItem recordItem = context.Instance as ElementRecordItem;
            
            var imageSearchProperties = context.Instance as ImageSearchProperties;
            if (imageSearchProperties != null)
                recordItem = imageSearchProperties.Owner as ElementRecordItem;

            if (recordItem == null || recordItem.BindToRepository() == null)
                return value;

            // Mouse and touch items open the dialog in click mode, and every other element record
            // item opens in recorder validation mode; the same mode name is sent with the
            // telemetry event.
            var mode = recordItem is MouseRecordItem || recordItem is TouchRecordItem ? ImageSelectionEditorMode.ClickEditMode : ImageSelectionEditorMode.ValidationEditModeRecorder;
            
            ImageSelectionEditorForm editor = new ImageSelectionEditorForm(recordItem, mode);
            if (editorService.ShowDialog(editor) == DialogResult.OK)
            {
                Core.RxTelemetry.Client.Track(Core.RxTelemetry.Events.ImageValidationDialog.ImageReplaced(mode.ToString(), Core.RxTelemetry.Events.ImageValidationDialog.DialogOrigin.Properties));
            }

            // The result is read back from the record item, not from the dialog, whether or not OK
            // was pressed. A Rectangle property gets only the selection rectangle; any other gets
            // a clone of the whole location.
            if (value is Rectangle)
                return recordItem.ImageBasedLocation.ImageSelectionRectangle;
            return recordItem.ImageBasedLocation.Clone();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // When the grid hands over an array of instances, no editor button is offered.
            if (!(context.Instance is Array))
                return UITypeEditorEditStyle.Modal;
            return UITypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // don't paint anything
            return false;
        }
    }
}
