using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Controls.Wpf.Util;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// Attached properties to achieve needed, but not yet directly adaptable behaviors (e.g. due to not yet overwritable event handling)
    /// </summary>
    public static class AttachableBehaviors
    {
        /// <summary>
        /// This is needed to propagate correct mouse wheel events where the scrollviewer has a scroll range of 0.
        /// </summary>
        public static readonly DependencyProperty ReBubbleScrollEventsProperty =
            DependencyProperty.RegisterAttached("ReBubbleScrollEvents",
                                                typeof(bool),
                                                typeof(AttachableBehaviors),
                                                new PropertyMetadata(OnReBubbleScrollEventsChanged));

        /// <summary>
        /// Get the re bubble scroll events.
        /// </summary>
        public static bool GetReBubbleScrollEvents(DependencyObject obj)
        {
            return (bool)obj.GetValue(ReBubbleScrollEventsProperty);
        }

        /// <summary>
        /// Set the re bubble scroll events.
        /// </summary>
        public static void SetReBubbleScrollEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(ReBubbleScrollEventsProperty, value);
        }

        /// <summary>
        /// Handles changes to ReBubbleScrollEvents.
        /// </summary>
        private static void OnReBubbleScrollEventsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Subscribed to PreviewMouseWheel below.
            void HandleUIElementPreviewMouseDown(object sender, MouseWheelEventArgs mwea)
            {
                // Events that have already been handled are left alone.
                if (mwea.Handled)
                    return;//do anything only if necessary

                var svOpt = TreeHelper.FindVisualChild<ScrollViewer>((UIElement)sender);
                // The wheel event is consumed here and raised again on the parent in three cases:
                // no ScrollViewer is found, it shows no vertical bar, or it has nothing to scroll.
                // An outer container can then scroll instead.
                if (!svOpt.HasValue || svOpt.Value.ComputedVerticalScrollBarVisibility != Visibility.Visible || svOpt.Value.ScrollableHeight <= 0)
                {
                    //we use a non-hidden listbox within a scrollviewer
                    mwea.Handled = true;
                    // New args are needed because the preview event is now marked handled. The
                    // sender is reported as the source.
                    var eventArg = new MouseWheelEventArgs(mwea.MouseDevice, mwea.Timestamp, mwea.Delta)
                    {
                        RoutedEvent = UIElement.MouseWheelEvent,
                        Source = sender,
                    };
                    ((sender as FrameworkElement)?.Parent as UIElement)?.RaiseEvent(eventArg);
                }
            }

            // Only UIElements get the handler.
            if (d is UIElement ue)
            {
                ue.PreviewMouseWheel -= HandleUIElementPreviewMouseDown;
                if ((bool)e.NewValue)
                    ue.PreviewMouseWheel += HandleUIElementPreviewMouseDown;
            }
        }
    }
}
