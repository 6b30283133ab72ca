/*
 * An items control that shows a sequence of steps, with Progress as the number of completed steps.
 * Progress is coerced into the range 0 to Items.Count, and re-coerced and the titles rebuilt
 * whenever the items change. Titles come from each item's member named by DisplayMemberPath and
 * are stored in the read-only StepTitles. The IsProgressed multi-converter decides per item
 * container whether its progress mark is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using Ranorex.Common.Extensions;
using Ranorex.Common.Util;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Controls.Wpf
{
    public class StepIndicator : ItemsControl
    {
        /// <summary>
        /// values[0] must be the item's ContentPresenter and values[1] an int progress; otherwise
        /// the result is Hidden. A true parameter shifts the limit down by one. For example, with
        /// progress 3, indices 0 to 2 are Visible with parameter false, and only 0 and 1 with
        /// parameter true.
        /// </summary>
        public static readonly FuncMultiConvertDelegate IsProgressed = (values, parameter) =>
        {
            var container = values[0] as ContentPresenter;

            if (container == null || !(values[1] is int))
            {
                return Visibility.Hidden;
            }
            var progress = (int)values[1];

            var itemsControl = ItemsControl.ItemsControlFromItemContainer(container);
            var index = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
            int caculatedIndex = Convert.ToBoolean(parameter) ? 1 : 0;
            return index < progress - caculatedIndex ? Visibility.Visible : Visibility.Hidden;
        };

        public static readonly DependencyProperty ShowStepTitlesProperty = DependencyProperty.Register(
                "ShowStepTitles",
                typeof(bool),
                typeof(StepIndicator),
                new PropertyMetadata(true)
            );

        public static DependencyProperty ProgressProperty = DependencyProperty.Register(
                "Progress",
                typeof(int),
                typeof(StepIndicator),
                new FrameworkPropertyMetadata(0, null, CoerceProgress)
            );

        /// <summary>
        /// For example, 7 with five items becomes 5, and -2 becomes 0.
        /// </summary>
        static object CoerceProgress(DependencyObject target, object value)
        {
            var stepIndicator = (StepIndicator)target;
            int sub = (int)value;

            if (sub < 0)
            {
                sub = 0;
            }
            else if (sub > stepIndicator.Items.Count)
            {
                sub = stepIndicator.Items.Count;
            }

            return sub;
        }

        internal static DependencyProperty StepTitlesProperty;
        private static readonly DependencyPropertyKey StepTitlesPropertyKey;

        public int Progress
        {
            get { return (int)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public bool ShowStepTitles
        {
            get { return (bool)GetValue(ShowStepTitlesProperty); }
            set { SetValue(ShowStepTitlesProperty, value); }
        }

        internal IEnumerable<object> StepTitles
        {
            get { return (IEnumerable<object>)GetValue(StepTitlesProperty); }
            set { SetValue(StepTitlesPropertyKey, value); }
        }

        static StepIndicator()
        {
            // Setting the property goes through the key, so only this class can write it; the
            // default list instance is shared by every indicator until UpdateTitles assigns its
            // own.
            StepTitlesPropertyKey = DependencyProperty.RegisterReadOnly("StepTitles", typeof(IEnumerable<object>), typeof(StepIndicator), new PropertyMetadata(new List<string>() { }));
            StepTitlesProperty = StepTitlesPropertyKey.DependencyProperty;

            DefaultStyleKeyProperty.OverrideMetadata(typeof(StepIndicator), new FrameworkPropertyMetadata(typeof(StepIndicator)));
        }

        /// <summary>
        /// Coercion reruns on the stored base value, so Progress 5 shows as 3 when the items shrink
        /// to three and returns to 5 when they grow to six.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            CoerceValue(ProgressProperty);
            UpdateTitles();
        }

        /// <summary>
        /// A new list is built on each call, so StepTitles receives a new reference and listeners
        /// see the change.
        /// </summary>
        private void UpdateTitles()
        {
            List<object> titles = new List<object>();
            foreach (object item in Items)
            {
                titles.Add(Reflector.GetProperty(item, DisplayMemberPath, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
            }

            StepTitles = titles;
        }
    }
}
