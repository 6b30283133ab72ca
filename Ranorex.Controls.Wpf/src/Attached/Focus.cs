/*
 * Two attached boolean properties make a TextBox select all of its text, one on keyboard focus and
 * one on mouse clicks. Changing either property runs a callback that acts only on TextBox targets:
 * it adds the shared select-all handler to the matching routed events when the new value is true
 * and removes it when the value is false. Other element types are ignored. Both properties default
 * to false, so the handlers exist only after a property is set to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Wpf.Attached
{
    public static class Focus
    {
        /// <summary>
        /// The change callback runs only when the value actually changes, so setting true twice
        /// does not add the GotFocus handler a second time.
        /// </summary>
        public static readonly DependencyProperty SelectAllWhenFocusedProperty =
            DependencyProperty.RegisterAttached("SelectAllWhenFocused",
                                                typeof(bool),
                                                typeof(Focus),
                                                new FrameworkPropertyMetadata(false,
                                                                              FrameworkPropertyMetadataOptions.None,
                                                                              HandleSelectAllWhenFocusedChanged));

        public static bool SelectAllWhenFocused(DependencyObject d)
        {
            return (bool)d.GetValue(SelectAllWhenFocusedProperty);
        }
        public static void SetSelectAllWhenFocused(DependencyObject d, bool value)
        {
            d.SetValue(SelectAllWhenFocusedProperty, value);
        }

        public static readonly DependencyProperty SelectAllWhenClickedProperty =
            DependencyProperty.RegisterAttached("SelectAllWhenClicked",
                                                typeof(bool),
                                                typeof(Focus),
                                                new FrameworkPropertyMetadata(false,
                                                                              FrameworkPropertyMetadataOptions.None,
                                                                              HandleSelectAllWhenClickedChanged));

        public static bool SelectAllWhenClicked(DependencyObject d)
        {
            return (bool)d.GetValue(SelectAllWhenClickedProperty);
        }
        public static void SetSelectAllWhenClicked(DependencyObject d, bool value)
        {
            d.SetValue(SelectAllWhenClickedProperty, value);
        }

        private static void HandleSelectAllWhenFocusedChanged(DependencyObject sender,
                                                              DependencyPropertyChangedEventArgs e)
        {
            // The handler is removed with a new delegate instance, which still matches the one
            // that was added because delegates for the same static method compare equal.
            if (ShouldRegister(sender, e))
                ((TextBox)sender).AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(HandleSelectAllText));
            else if (ShouldUnregister(sender, e))
                ((TextBox)sender).RemoveHandler(UIElement.GotFocusEvent, new RoutedEventHandler(HandleSelectAllText));
        }

        private static void HandleSelectAllWhenClickedChanged(DependencyObject sender,
                                                              DependencyPropertyChangedEventArgs e)
        {
            // Passing true for MouseUp lets the handler run even after the TextBox has marked the
            // event handled; MouseDown is registered without that flag.
            if (ShouldRegister(sender, e))
            {
                ((TextBox)sender).AddHandler(UIElement.MouseUpEvent, new RoutedEventHandler(HandleSelectAllText), true);
                ((TextBox)sender).AddHandler(UIElement.MouseDownEvent, new RoutedEventHandler(HandleSelectAllText));
            }
            else if (ShouldUnregister(sender, e))
            {
                ((TextBox)sender).RemoveHandler(UIElement.MouseDownEvent, new RoutedEventHandler(HandleSelectAllText));
                ((TextBox)sender).RemoveHandler(UIElement.MouseUpEvent, new RoutedEventHandler(HandleSelectAllText));
            }
        }

        private static bool ShouldRegister(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The cast relies on NewValue being a bool, which the property's registered type
            // ensures.
            return sender is TextBox && (bool)args.NewValue;
        }

        private static bool ShouldUnregister(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            return sender is TextBox && !(bool)args.NewValue;
        }

        /// <summary>
        /// All three routed events share this handler; the type check is repeated because sender is
        /// typed as object.
        /// </summary>
        private static void HandleSelectAllText(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
                ((TextBox)sender).SelectAll();
        }
    }
}
