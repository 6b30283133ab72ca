/*
 * A user control whose main button runs Command with CommandParameter, and whose arrow toggles a
 * context menu listing DropDownItemsSource. The main button is found in the template only when the
 * control is loaded. Until then, Command and CommandParameter live only on this control; the
 * Loaded handler copies their current values, and the change callbacks forward later ones. When no
 * Command is set, the main button opens the menu as well.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;

namespace Ranorex.Controls.Wpf
{
    public partial class SplitButton : UserControl
    {
        /// <summary>
        /// Null until SplitButton_OnLoaded runs; the change callbacks check for this.
        /// </summary>
        private Button button;

        private bool HasDefaultCommand => Command != null;

        public SplitButton()
        {
            this.InitializeComponent();
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// OnCommandChanged passes new values on to the inner button once it exists.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(SplitButton),
                new UIPropertyMetadata(null, OnCommandChanged));

        public IEnumerable DropDownItemsSource
        {
            get => (IEnumerable)GetValue(DropDownItemsSourceProperty);
            set => SetValue(DropDownItemsSourceProperty, value);
        }

        /// <summary>
        /// The default collection is a single instance held in the metadata, so every SplitButton
        /// that sets no source of its own shares it.
        /// </summary>
        public static readonly DependencyProperty DropDownItemsSourceProperty = DependencyProperty.Register(
            nameof(DropDownItemsSource),
            typeof(IEnumerable),
            typeof(SplitButton),
            new PropertyMetadata(new ObservableCollection<object>())
        );

        public DataTemplate DropDownItemsTemplate
        {
            get => (DataTemplate)GetValue(DropDownItemsTemplateProperty);
            set => SetValue(DropDownItemsTemplateProperty, value);
        }

        public static readonly DependencyProperty DropDownItemsTemplateProperty = DependencyProperty.Register(
            nameof(DropDownItemsTemplate),
            typeof(DataTemplate),
            typeof(SplitButton),
            new PropertyMetadata(null)
        );

        public ICommand DropdownItemCommand
        {
            get => (ICommand)GetValue(DropdownItemCommandProperty);
            set => SetValue(DropdownItemCommandProperty, value);

        }

        public static readonly DependencyProperty DropdownItemCommandProperty =
            DependencyProperty.Register(nameof(DropdownItemCommand), typeof(ICommand), typeof(SplitButton),
                new PropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(
                nameof(CommandParameter),
                typeof(object),
                typeof(SplitButton),
                new PropertyMetadata(null, OnCommandParameterChanged)
        );

        /// <summary>
        /// Compares references only; a value that is not an ICommand reaches the button as null
        /// through the as cast.
        /// </summary>
        static void OnCommandChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.NewValue != eventArgs.OldValue)
            {
                var splitButton = dependencyObject as SplitButton;
                if (splitButton.button != null)
                {
                    splitButton.button.Command = eventArgs.NewValue as ICommand;
                }
            }
        }

        static void OnCommandParameterChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.NewValue != eventArgs.OldValue)
            {
                var splitButton = dependencyObject as SplitButton;
                if (splitButton.button != null)
                {
                    splitButton.button.CommandParameter = eventArgs.NewValue;
                }
            }
        }

        /// <summary>
        /// Marking the event handled keeps ancestors from receiving this Click.
        /// </summary>
        private void OnArrowClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            OpenContextMenu();
        }

        /// <summary>
        /// Copies the values set before loading, since the callbacks skipped them while button was
        /// null.
        /// </summary>
        private void SplitButton_OnLoaded(object sender, RoutedEventArgs e)
        {
            button = Template.FindName("mainButton", this) as Button;
            button.Command = Command;
            button.CommandParameter = CommandParameter;
        }

        /// <summary>
        /// With a Command set, the button runs it through its own Command binding, so nothing is
        /// done here.
        /// </summary>
        private void OnMainButtonClick(object sender, RoutedEventArgs e)
        {
            if (!HasDefaultCommand)
            {
                OpenContextMenu();
            }
        }

        /// <summary>
        /// Toggles the menu attached to the main button, and only when the source has at least one
        /// item and a menu exists. For example, with three items and a closed menu it opens below
        /// the button; a second call closes it. Counting enumerates the whole source each time.
        /// </summary>
        private void OpenContextMenu()
        {
            var contextMenu = ContextMenuService.GetContextMenu(button);
            if (DropDownItemsSource.Cast<object>().Count() > 0 && contextMenu != null)
            {
                contextMenu.IsOpen = !contextMenu.IsOpen;
                contextMenu.PlacementTarget = button;
                contextMenu.Placement = PlacementMode.Bottom;
            }
        }
    }
}
