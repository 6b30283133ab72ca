/*
 * Shows a list of items that can each be displayed or edited, followed by a placeholder for adding
 * a new one. Each element of ItemsSource is wrapped in an ItemWithMode in Display mode, and a
 * placeholder in Add mode holding a freshly activated item is appended. The result is published as
 * InternalItemsSource. The whole list is rebuilt when ItemsSource is replaced, when it raises
 * CollectionChanged, and after an add or delete. Each wrapper's commands switch its mode or pass
 * its item to the owner's CommandAddItem and CommandDeleteItem. ListVisibility and
 * OverlayVisibility swap the list for EmptyOverlayTemplate while there is nothing to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;


namespace Ranorex.Controls.Wpf
{
    public class EditableItemsControl : UserControl
    {
        public static readonly DependencyProperty ItemDisplayTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemDisplayTemplate),
                typeof(DataTemplate),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty AddPlaceholderTemplateProperty =
            DependencyProperty.Register(
                nameof(AddPlaceholderTemplate),
                typeof(DataTemplate),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ItemsPanelTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemsPanelTemplate),
                typeof(ItemsPanelTemplate),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ItemEditTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemEditTemplate),
                typeof(DataTemplate),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Registered as IList, so SetValue rejects any value that is not a list even though the
        /// wrapper is typed IEnumerable. The default empty list is non-null, so a placeholder is
        /// appended even when no source is assigned.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                nameof(ItemsSource),
                typeof(IList),
                typeof(EditableItemsControl),
                new PropertyMetadata(new List<object>(), ItemsSourcePropertyChangedCallback));

        /// <summary>
        /// When set, this factory supplies the placeholder's new item and takes precedence over
        /// deriving the item type from ItemsSource.
        /// </summary>
        public static readonly DependencyProperty NewItemActivatorProperty =
            DependencyProperty.Register(
                nameof(NewItemActivator),
                typeof(Func<object>),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Values of ItemWithMode.Mode: Display for a regular item, Add for the idle placeholder,
        /// and Edit for any entry being edited.
        /// </summary>
        private const string ModeDisplay = "Display";
        private const string ModeEdit = "Edit";
        private const string ModeAdd = "Add";

        /// <summary>
        /// Set by OnApplyTemplate. Until then the ItemsSource callback only moves the
        /// CollectionChanged subscription and does not rebuild.
        /// </summary>
        private bool templateApplied;

        public static readonly DependencyProperty CommandAddItemProperty =
            DependencyProperty.Register(
                nameof(CommandAddItem),
                typeof(ICommand),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CommandDeleteItemProperty =
            DependencyProperty.Register(
                nameof(CommandDeleteItem),
                typeof(ICommand),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DeleteButtonStyleProperty =
            DependencyProperty.Register(
                nameof(DeleteButtonStyle),
                typeof(Style),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty EmptyOverlayTemplateProperty =
            DependencyProperty.Register(
                nameof(EmptyOverlayTemplate),
                typeof(DataTemplate),
                typeof(EditableItemsControl),
                new PropertyMetadata(null));

        /// <summary>
        /// UpdateVisibility sets this and ListVisibility together, one Visible and the other
        /// Hidden.
        /// </summary>
        internal static readonly DependencyProperty OverlayVisibilityProperty =
            DependencyProperty.Register(
                nameof(OverlayVisibility),
                typeof(Visibility),
                typeof(EditableItemsControl),
                new PropertyMetadata(Visibility.Hidden));

        internal static readonly DependencyProperty ListVisibilityProperty =
            DependencyProperty.Register(
                nameof(ListVisibility),
                typeof(Visibility),
                typeof(EditableItemsControl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Holds the rebuilt ItemWithMode entries. Whenever the list is non-empty, its last entry
        /// is the add placeholder, because entries come only from ItemsSource and a non-null
        /// ItemsSource always gets a placeholder appended.
        /// </summary>
        internal static readonly DependencyProperty InternalItemsSourceProperty =
            DependencyProperty.Register(
                nameof(InternalItemsSource),
                typeof(IList<object>),
                typeof(EditableItemsControl),
                new PropertyMetadata(new List<object>()));

        public DataTemplate ItemDisplayTemplate
        {
            get => (DataTemplate)GetValue(ItemDisplayTemplateProperty);
            set => SetValue(ItemDisplayTemplateProperty, value);
        }

        public DataTemplate AddPlaceholderTemplate
        {
            get => (DataTemplate)GetValue(AddPlaceholderTemplateProperty);
            set => SetValue(AddPlaceholderTemplateProperty, value);
        }

        public ItemsPanelTemplate ItemsPanelTemplate
        {
            get => (ItemsPanelTemplate)GetValue(ItemsPanelTemplateProperty);
            set => SetValue(ItemsPanelTemplateProperty, value);
        }

        public DataTemplate ItemEditTemplate
        {
            get => (DataTemplate)GetValue(ItemEditTemplateProperty);
            set => SetValue(ItemEditTemplateProperty, value);
        }

        public ICommand? CommandAddItem
        {
            get => (ICommand)GetValue(CommandAddItemProperty);
            set => SetValue(CommandAddItemProperty, value);
        }

        public Style DeleteButtonStyle
        {
            get => (Style)GetValue(DeleteButtonStyleProperty);
            set => SetValue(DeleteButtonStyleProperty, value);
        }

        public DataTemplate EmptyOverlayTemplate
        {
            get => (DataTemplate)GetValue(EmptyOverlayTemplateProperty);
            set => SetValue(EmptyOverlayTemplateProperty, value);
        }

        public IEnumerable? ItemsSource
        {
            get => (IList?)GetValue(ItemsSourceProperty);
            // Bindings and XAML set the dependency property directly, so this extra rebuild runs
            // only for assignments made in code. It runs even before the template is applied.
            set
            {
                SetValue(ItemsSourceProperty, value);
                UpdateInternalItemsSource();
            }
        }

        public Func<object>? NewItemActivator
        {
            get => (Func<object>?)GetValue(NewItemActivatorProperty);
            set => SetValue(NewItemActivatorProperty, value);
        }

        public ICommand? CommandDeleteItem
        {
            get => (ICommand)GetValue(CommandDeleteItemProperty);
            set => SetValue(CommandDeleteItemProperty, value);
        }

        internal Visibility OverlayVisibility
        {
            get => (Visibility)GetValue(OverlayVisibilityProperty);
            set => SetValue(OverlayVisibilityProperty, value);
        }

        internal Visibility ListVisibility
        {
            get => (Visibility)GetValue(ListVisibilityProperty);
            set => SetValue(ListVisibilityProperty, value);
        }

        internal IList<object> InternalItemsSource
        {
            get => (IList<object>)GetValue(InternalItemsSourceProperty);
            set => SetValue(InternalItemsSourceProperty, value);
        }

        private bool IsInAddingMode
        {
            get
            {
                // True while the placeholder is in Edit mode, which keeps the list visible even
                // when ItemsSource is empty.
                return InternalItemsSource.LastOrDefault() is ItemWithMode mode && mode.Mode == ModeEdit;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            templateApplied = true;
            UpdateInternalItemsSource();
        }

        public void TryEnterAddMode()
        {
            // Does nothing when the list is empty, which happens when neither ItemsSource nor
            // NewItemActivator is set.
            if (InternalItemsSource.LastOrDefault() is ItemWithMode mode)
            {
                mode.Mode = ModeEdit;
            }
        }

        private static void ItemsSourcePropertyChangedCallback(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            var control = (EditableItemsControl)dp;
            // The handler moves from the old collection to the new one, so only the current source
            // triggers rebuilds.
            if (args.OldValue is INotifyCollectionChanged oldSource)
            {
                oldSource.CollectionChanged -= control.HandleCollectionChanged;
            }
            if (args.NewValue is INotifyCollectionChanged source)
            {
                source.CollectionChanged += control.HandleCollectionChanged;
            }
            if (control.templateApplied)
            {
                control.UpdateInternalItemsSource();
            }
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateInternalItemsSource();
        }

        private void UpdateInternalItemsSource()
        {
            // Each rebuild creates fresh wrappers. Every entry therefore returns to Display, any
            // edit in progress is dropped, and the placeholder gets a newly activated item, whose
            // activation can throw. Example: a string source "a", "b" gives [Display a, Display b,
            // Add ""].
            var newCollection = new ObservableCollection<object>((this.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>()).Select(CreateItemWithMode));
            if (this.ItemsSource != null || this.NewItemActivator != null)
            {
                newCollection.Add(CreateAddItemPlaceholder());
            }

            this.InternalItemsSource = newCollection;

            // Called after the assignment because the Mode setters run while the wrappers are
            // being built and still see the previous list.
            this.UpdateVisibility();
        }

        private void UpdateVisibility()
        {            
            // The overlay shows only when EmptyOverlayTemplate is set, ItemsSource is null or
            // empty, and the placeholder is not in Edit mode. For example, an empty source with a
            // template shows the overlay until TryEnterAddMode switches the placeholder to Edit.
            var hasItems = !(this.EmptyOverlayTemplate != null && !(this.ItemsSource?.Cast<object>().Any() ?? false) && !this.IsInAddingMode);

            this.ListVisibility = hasItems ? Visibility.Visible : Visibility.Hidden;
            this.OverlayVisibility = hasItems ? Visibility.Hidden : Visibility.Visible;
        }

        private ItemWithMode CreateItemWithMode(object item)
        {
            return new ItemWithMode(this, item)
            {
                Mode = ModeDisplay
            };
        }

        private ItemWithMode CreateAddItemPlaceholder()
        {
            var newItem = this.ActivateItem();
            return new ItemWithMode(this, newItem)
            {
                Mode = ModeAdd
            };
        }

        private object ActivateItem()
        {
            // The custom factory is used first; otherwise the element type reported by
            // Reflector.GetCollectionElementType is constructed.
            if (this.NewItemActivator != null)
            {
                return this.NewItemActivator();
            }

            var collectionType = Reflector.GetCollectionElementType(this.ItemsSource);
            if (!collectionType.HasValue)
            {
                throw new InvalidOperationException(
                    "Cannot add new item because item type to activate could not be determined from source's generic type or an already existing item. Please supply a custom item activator via the 'NewItemActivator' property.");
            }

            try
            {
                // A string has no parameterless constructor, so it is special-cased to an empty
                // string. Any other construction failure is rethrown as InvalidOperationException,
                // with the original as the inner exception.
                return collectionType.Value == typeof(string) ?
                    string.Empty :
                    Activator.CreateInstance(collectionType.Value);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Failed to activate type '{collectionType}': {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Pairs one item with its current mode and exposes commands for that item. It keeps its
        /// owner so that mode changes, adds and deletes can refresh the owner's visibility and
        /// list.
        /// </summary>
        public class ItemWithMode: Bindable
        {
            private readonly EditableItemsControl owner;
            private string mode = ModeDisplay;

            public ItemWithMode(EditableItemsControl owner, object item)
            {
                this.owner = owner;
                this.Item = item;
                this.CommandEnterEdit = new DelegateCommand(m => this.Mode = ModeEdit);
                // Leaving edit returns the last entry, which is the placeholder, to Add and any
                // other entry to Display.
                this.CommandExitEdit = new DelegateCommand(m => this.Mode = ReferenceEquals(this.owner.InternalItemsSource.LastOrDefault(), this) ? ModeAdd : ModeDisplay);
                this.CommandAddItem = new DelegateCommand(this.AddItem, this.CanAddItem);
                this.CommandDeleteItem = new DelegateCommand(this.DeleteItem, this.CanDeleteItem);
            }

            public object Item { get; set; }

            public string Mode
            {
                get => this.mode;
                set
                {
                    this.SetProperty(ref this.mode, value);
                    // Refreshes the owner's overlay state, because the placeholder entering or
                    // leaving Edit changes IsInAddingMode.
                    this.owner.UpdateVisibility();
                }
            }

            public ICommand CommandEnterEdit { get; }

            public ICommand CommandExitEdit { get; }

            public ICommand CommandAddItem { get; }

            public ICommand CommandDeleteItem { get; }

            private void AddItem()
            {
                // The list is rebuilt here so the placeholder gets a fresh item even when
                // ItemsSource raises no CollectionChanged; a source that does raise it is rebuilt
                // twice.
                this.owner.CommandAddItem?.Execute(this.Item);
                this.owner.UpdateInternalItemsSource();
            }

            private bool CanAddItem()
            {
                // Without an owner CommandAddItem, adding is disabled.
                return this.owner.CommandAddItem?.CanExecute(this.Item) ?? false;
            }

            private void DeleteItem()
            {
                this.owner.CommandDeleteItem?.Execute(this.Item);
                this.owner.UpdateInternalItemsSource();
            }

            private bool CanDeleteItem()
            {
                // The same rule applies to deleting: without an owner command, the item cannot be
                // deleted.
                return this.owner.CommandDeleteItem?.CanExecute(this.Item) ?? false;
            }
        }
    }
}
