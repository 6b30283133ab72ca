/*
 * Fades registered child elements in to full opacity, one position group after another. An element
 * joins by getting a non-negative position through SetFadeInPosition, which adds it to the list of
 * its FadeInGrid ancestor. A sequence starts on Loaded when AutoStart is true, or through Start.
 * It may first reset every registered element to AutoClearOpacity, then sorts the elements by
 * position and fades each group together. The next group starts when the first element of the
 * current group finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ranorex.Common.Types;
using Ranorex.Controls.Wpf.Util;

namespace Ranorex.Controls.Wpf
{
    public class FadeInGrid : Grid
    {
        public static readonly DependencyProperty FadeInPositionProperty =
            DependencyProperty.RegisterAttached("FadeInPosition_INTERNAL", typeof(int), typeof(FadeInGrid),
                new PropertyMetadata(-1));

        public static readonly DependencyProperty AutoStartProperty =
            DependencyProperty.Register("AutoStart", typeof(bool), typeof(FadeInGrid), new PropertyMetadata(true));

        /// <summary>
        /// The default -1 turns off the automatic reset. Any value of 0 or more is applied to every
        /// registered element before a sequence starts.
        /// </summary>
        public static readonly DependencyProperty AutoClearOpacityProperty =
            DependencyProperty.Register("AutoClearOpacity", typeof(double), typeof(FadeInGrid), new PropertyMetadata(-1D));

        private readonly List<UIElement> fadeInElements = new List<UIElement>();

        /// <summary>
        /// Holds the elements not yet faded, in position order; FadeInNext consumes it group by
        /// group.
        /// </summary>
        private List<UIElement> pendingFadeIns = new List<UIElement>();

        public FadeInGrid()
        {
            this.Loaded += this.HandleLoaded;
        }

        public static int GetFadeInPosition(DependencyObject obj)
        {
            return (int)obj.GetValue(FadeInPositionProperty);
        }

        public static void SetFadeInPosition(DependencyObject obj, int value)
        {
            obj.SetValue(FadeInPositionProperty, value);

            if (value >= 0)
            {
                if (obj is UIElement element)
                {
                    AddToFadeInBox(element, value);
                }
            }
        }

        public bool AutoStart
        {
            get => (bool)this.GetValue(AutoStartProperty);
            set => this.SetValue(AutoStartProperty, value);
        }

        public double AutoClearOpacity
        {
            get => (double)this.GetValue(AutoClearOpacityProperty);
            set => this.SetValue(AutoClearOpacityProperty, value);
        }

        public void Start()
        {
            this.StartFadeOperation();
        }

        /// <summary>
        /// Sets the local Opacity; for example, the default 0 hides every registered element until
        /// the next sequence.
        /// </summary>
        public void Reset(double fadeOutOpacity = 0.0)
        {
            foreach (var element in this.fadeInElements)
            {
                element.Opacity = fadeOutOpacity;
            }
        }

        private static void AddToFadeInBox(UIElement element, int position)
        {
            var fadeInGrid = TreeHelper.FindFirstLogicalParent<FadeInGrid>(element);
            if (fadeInGrid.HasValue && position >= 0)
                fadeInGrid.Value.AddFadeInElement(element);
        }

        private void AddFadeInElement(UIElement element)
        {
            this.fadeInElements.Add(element);
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (this.AutoStart == true)
                this.StartFadeOperation();
        }

        private void StartFadeOperation()
        {
            if (this.AutoClearOpacity >= 0)
                this.Reset(this.AutoClearOpacity);
            // OrderBy is stable, so elements that share a position keep their registration order
            // and the first one registered leads its group.
            this.pendingFadeIns = this.fadeInElements.OrderBy(e => GetFadeInPosition(e)).ToList();
            this.FadeInNext();
        }

        private void FadeInNext()
        {
            if (this.pendingFadeIns.Count > 0)
            {
                var next = this.pendingFadeIns.First();
                var pos = GetFadeInPosition(next);
                // Example: with positions A=0, B=0 and C=1, A and B fade together, and only A's
                // completion calls this again to fade C. All elements at this position leave the
                // pending list before the fades start, so the next call moves on to the next
                // position.
                var concurrentlyExecuted = this.pendingFadeIns.Where(e => e != next && GetFadeInPosition(e) == pos).ToList();
                this.pendingFadeIns.RemoveAll(e => GetFadeInPosition(e) == pos);

                this.FadeIn(next, this.FadeInNext);

                foreach (var element in concurrentlyExecuted)
                {
                    this.FadeIn(element);
                }
            }
        }

        private void FadeIn(UIElement element)
        {
            this.FadeIn(element, () => { });
        }

        private void FadeIn(UIElement element, Action completedAction)
        {
            // The fade runs for 0.5 s from the current opacity. FillBehavior.Stop releases the
            // animated value on completion, so the handler sets the local Opacity to 1 to keep the
            // element visible before running the continuation.
            var fadeInAnimation = new DoubleAnimation(1, TimeSpan.FromSeconds(0.5), FillBehavior.Stop);
            fadeInAnimation.Completed += (s, e) =>
            {
                element.Opacity = 1;
                completedAction();
            };
            element.BeginAnimation(OpacityProperty, fadeInAnimation);
        }
    }
}
