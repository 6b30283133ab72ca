/*
 * Dims an element's group mates while the pointer rests on that element. An element joins by
 * getting a non-negative group through SetDimGroup, which finds its DimGrid ancestor, adds the
 * element to that grid's set and hooks its MouseEnter. Entering a registered element dims the
 * other members of its group to DimOpacity and returns every other registered element to full
 * opacity. Leaving the grid restores all of them. Every change runs as an opacity animation
 * lasting DimDuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ranorex.Common.Types;
using Ranorex.Controls.Wpf.Util;

namespace Ranorex.Controls.Wpf
{
    public class DimGrid : Grid
    {
        /// <summary>
        /// The default -1 marks an element as ungrouped; SetDimGroup registers only values of 0 or
        /// more, and a negative value just stores the number.
        /// </summary>
        public static readonly DependencyProperty DimGroupProperty =
            DependencyProperty.RegisterAttached("DimGroup_INTERNAL", typeof(int), typeof(DimGrid),
                new PropertyMetadata(-1));

        public static readonly DependencyProperty DimOpacityProperty =
            DependencyProperty.Register("DimOpacity", typeof(double), typeof(DimGrid), new PropertyMetadata(0.3));

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("DimDuration", typeof(Duration), typeof(DimGrid),
                new PropertyMetadata(new Duration(TimeSpan.FromSeconds(0.5))));

        private readonly HashSet<UIElement> dimBoxItems = new HashSet<UIElement>();

        public DimGrid()
        {
            this.MouseLeave += this.HandleMouseLeave;
        }

        public static int GetDimGroup(DependencyObject obj)
        {
            return (int)obj.GetValue(DimGroupProperty);
        }

        public static void SetDimGroup(DependencyObject obj, int value)
        {
            obj.SetValue(DimGroupProperty, value);

            if (value >= 0)
            {
                if (obj is UIElement element)
                {
                    AddToDimBox(element);
                }
            }
        }

        public double DimOpacity
        {
            get => (double)this.GetValue(DimOpacityProperty);
            set => this.SetValue(DimOpacityProperty, value);
        }

        private static void AddToDimBox(UIElement element)
        {
            // If no DimGrid ancestor is found, the element is never registered and gets no hover
            // handling.
            var dimGrid = TreeHelper.FindFirstLogicalParent<DimGrid>(element);
            if (dimGrid.HasValue)
                dimGrid.Value.AddDimChild(element);
        }

        public Duration DimDuration
        {
            get => (Duration)this.GetValue(DurationProperty);
            set => this.SetValue(DurationProperty, value);
        }

        private void Dim(UIElement element)
        {
            Animate(element, this.DimOpacity);
        }

        private void Undim(UIElement element)
        {
            Animate(element, 1);
        }

        /// <summary>
        /// The animation sets only a target value, so it starts from the current, possibly
        /// mid-fade, opacity. BeginAnimation replaces any running opacity animation on the element,
        /// and the default hold-at-end fill keeps the target value afterwards.
        /// </summary>
        private void Animate(UIElement element, double targetValue)
        {
            var animation = new DoubleAnimation(targetValue, this.DimDuration);
            element.BeginAnimation(OpacityProperty, animation);
        }

        private void AddDimChild(UIElement element)
        {
            this.dimBoxItems.Add(element);
            element.MouseEnter += this.HandleElementMouseEnter;
        }

        private void HandleElementMouseEnter(object sender, MouseEventArgs e)
        {
            var toUndim = (UIElement) sender;

            // Example: with groups A=0, B=0 and C=1, entering A dims B to DimOpacity, returns C to
            // 1 and then A to 1.
            var toDim = this.dimBoxItems
                .Where(i => i != sender && GetDimGroup(i) == GetDimGroup(toUndim));

            var toUndim2 = this.dimBoxItems
                .Where(i => i != sender && GetDimGroup(i) != GetDimGroup(toUndim));

            foreach (var i in toDim)
            {
                this.Dim(i);
            }

            foreach (var i in toUndim2)
            {
                this.Undim(i);
            }

            this.Undim(toUndim);
        }

        private void HandleMouseLeave(object sender, MouseEventArgs e)
        {
            foreach (var i in this.dimBoxItems)
            {
                this.Undim(i);
            }
        }
    }
}
