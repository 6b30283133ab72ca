// The image selection control of the image editor form and the validation form: shows the item's screenshot
// in a SelectorPictureBox and keeps the selection.
using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

    public class ImageSelectionEditor : UserControl
    {
        readonly ElementRecordItem recordItem;
        readonly SelectorPictureBox pictureBox = new SelectorPictureBox { Dock = DockStyle.Fill };

        public ImageSelectionEditor(ElementRecordItem recordItem, ImageSelectionEditorMode mode)
            : this(recordItem, mode, null)
        {
        }

        public ImageSelectionEditor(ElementInfo info, ImageSelectionEditorMode mode)
        {
            Init(info?.ScreenShot?.Image, Rectangle.Empty);
        }

        internal ImageSelectionEditor(ElementRecordItem recordItem, ImageSelectionEditorMode mode, string imageToLoad)
        {
            this.recordItem = recordItem;
            var image = imageToLoad != null ? new Bitmap(imageToLoad) : recordItem?.HelperScreenshot?.Image;
            Init(image, recordItem?.ImageBasedLocation?.ImageSelectionRectangle ?? Rectangle.Empty);
        }

        void Init(Image image, Rectangle selection)
        {
            pictureBox.Image = image;
            if (!selection.IsEmpty)
                pictureBox.SelectedRectangle = selection;
            pictureBox.SelectionRectangleChanged += (s, e) =>
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                StatusTextChanged?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(pictureBox);
        }

        public event EventHandler SelectionChanged;

        public event EventHandler StatusTextChanged;

        public string CurrentStatusText
        {
            get { return SelectedRectangle.IsEmpty ? string.Empty : SelectedRectangle.ToString(); }
        }

        public Rectangle SelectedRectangle
        {
            get { return pictureBox.SelectedRectangle; }
        }

        public void SelectAll()
        {
            pictureBox.SelectAll();
        }

        public void OnMouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        public void UpdateZoom()
        {
            pictureBox.Invalidate();
        }

        public void AcceptChanges()
        {
            if (recordItem != null && recordItem.ImageBasedLocation != null && !SelectedRectangle.IsEmpty)
                recordItem.ImageBasedLocation.ImageSelectionRectangle = SelectedRectangle;
        }
    }
}
