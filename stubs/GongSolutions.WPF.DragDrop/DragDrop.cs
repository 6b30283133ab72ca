// Stand-in for the drag-and-drop library gong-wpf-dragdrop (no registry serves it): only the attached
// properties the TestRail views set (IsDragSource, IsDropTarget, DragDropTemplate, under the XAML
// namespace "urn:gong-wpf-dragdrop"). The drag and drop itself is done with WPF's own DragDrop: an item of
// a drag source's ItemsControl is moved into a drop target's list.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        private static Point dragStart;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDropTargetChanged));

        /// <summary>
        /// This template is only stored in this stub and no drag adorner is shown. The library
        /// draws the dragged item with this template while dragging.
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty = DependencyProperty.RegisterAttached(
            "DragDropTemplate", typeof(DataTemplate), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static DataTemplate GetDragDropTemplate(UIElement target) => (DataTemplate)target.GetValue(DragDropTemplateProperty);

        public static void SetDragDropTemplate(UIElement target, DataTemplate value) => target.SetValue(DragDropTemplateProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= OnMouseDown;
            element.PreviewMouseMove -= OnMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnMouseDown;
                element.PreviewMouseMove += OnMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.Drop -= OnDrop;
            if ((bool)e.NewValue)
            {
                element.Drop += OnDrop;
            }
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(null);
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var position = e.GetPosition(null);
            if (e.LeftButton != MouseButtonState.Pressed
                || (System.Math.Abs(position.X - dragStart.X) < SystemParameters.MinimumHorizontalDragDistance
                    && System.Math.Abs(position.Y - dragStart.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }

            var source = (ItemsControl)sender;
            var container = ItemsControl.ContainerFromElement(source, (DependencyObject)e.OriginalSource);
            var item = container == null ? null : source.ItemContainerGenerator.ItemFromContainer(container);
            if (item == null || item == DependencyProperty.UnsetValue)
            {
                return;
            }

            var data = new DataObject(DataFormat, new DragInfo(source, item));
            System.Windows.DragDrop.DoDragDrop(source, data, DragDropEffects.Move);
        }

        /// <summary>
        /// A drop onto the source list itself is ignored here, and the item is appended at the end
        /// of the target list. The library's default drop handler inserts at the drop position and
        /// can reorder items within one list.
        /// </summary>
        private static void OnDrop(object sender, DragEventArgs e)
        {
            var target = sender as ItemsControl;
            if (!(e.Data.GetData(DataFormat) is DragInfo info) || !(target?.ItemsSource is IList targetList) || info.Source == target)
            {
                return;
            }

            if (info.Source.ItemsSource is IList sourceList)
            {
                sourceList.Remove(info.Item);
            }

            targetList.Add(info.Item);
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private sealed class DragInfo
        {
            public DragInfo(ItemsControl source, object item)
            {
                Source = source;
                Item = item;
            }

            public ItemsControl Source { get; }

            public object Item { get; }
        }
    }
}
