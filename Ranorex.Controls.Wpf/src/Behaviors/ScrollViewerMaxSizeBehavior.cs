using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Ranorex.Controls.Wpf.Behaviors
{
    /// <summary>
    /// Limits the width of the scroll viewer's content to its viewport, but not below MinContentWidth,
    /// so the content wraps instead of scrolling horizontally until it gets that narrow.
    /// </summary>
    public class ScrollViewerMaxSizeBehavior : Behavior<ScrollViewer>
    {
        public double MinContentWidth { get; set; }

        protected override void OnAttached()
        {
            AssociatedObject.SizeChanged += HandleSizeChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= HandleSizeChanged;
        }

        private void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (AssociatedObject.Content is FrameworkElement content)
            {
                content.MaxWidth = Math.Max(MinContentWidth, AssociatedObject.ViewportWidth);
            }
        }
    }
}
