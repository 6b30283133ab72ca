/*
 * A watermark text box that runs a search command when typing pauses or Enter is pressed, and
 * clears the term on Escape or through its search button. Each text change signals a delayed
 * trigger built by the injected factory with TriggerSearchDelay and TriggerSearch as its action;
 * TriggerSearch packs the text into SearchParams and executes Command if it allows.
 * OnApplyTemplate fetches the template parts and wires their handlers, and an options popup, shown
 * through ShowOptions, is hidden on typing, mouse down and mouse leave. CanClearSearchTerm is
 * shared state: TriggerSearch sets it and ClearSearchTerm resets it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Flow;
using Ranorex.Common.Types;
using Ranorex.Controls.Wpf.Templates.Trees;
using Ranorex.Controls.Wpf.Util;
using Ranorex.Libs.FormsTheme;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Controls.Wpf
{
    public class SearchTextBox : WatermarkTextBox
    {
        /// <summary>
        /// Static initializers run in textual order, so this field must stay above
        /// TriggerSearchDelayProperty; otherwise the metadata default would read TimeSpan.Zero.
        /// </summary>
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromSeconds(1);

        public static readonly DependencyProperty OptionsPanelProperty = DependencyProperty.Register("OptionsPanel", typeof(FrameworkElement), typeof(SearchTextBox), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowOptionsProperty = DependencyProperty.Register("ShowOptions", typeof(Boolean), typeof(SearchTextBox), new PropertyMetadata(false));

        /// <summary>
        /// A changed value rebuilds the trigger through HandleTriggerDelayChanged, so a new delay
        /// applies from the next keystroke on.
        /// </summary>
        public static readonly DependencyProperty TriggerSearchDelayProperty =
            DependencyProperty.Register("TriggerSearchDelay", typeof(TimeSpan), typeof(SearchTextBox), new PropertyMetadata(DefaultDelay, HandleTriggerDelayChanged));

        public FrameworkElement OptionsPanel
        {
            get { return (FrameworkElement)GetValue(OptionsPanelProperty); }
            set { SetValue(OptionsPanelProperty, value); }
        }

        public bool ShowOptions
        {
            get { return (bool)GetValue(ShowOptionsProperty); }
            set { SetValue(ShowOptionsProperty, value); }
        }

        public TimeSpan TriggerSearchDelay
        {
            get { return (TimeSpan)GetValue(TriggerSearchDelayProperty); }
            set { SetValue(TriggerSearchDelayProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public Brush BridgedBrush
        {
            get { return (Brush)GetValue(BridgedBrushProperty); }
            set { SetValue(BridgedBrushProperty, value); }
        }

        /// <summary>
        /// True only after a search with non-empty text has run; while true, the search button
        /// clears the term instead of doing nothing.
        /// </summary>
        public bool CanClearSearchTerm
        {
            get { return (bool)GetValue(CanClearSearchTermProperty); }
            set { SetValue(CanClearSearchTermProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand),
            typeof(SearchTextBox),
            new PropertyMetadata(null));

        public static readonly DependencyProperty BridgedBrushProperty = DependencyProperty.Register("BridgedBrush",
            typeof(Brush),
            typeof(SearchTextBox),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CanClearSearchTermProperty = DependencyProperty.Register("CanClearSearchTerm",
            typeof(bool),
            typeof(SearchTextBox),
            new PropertyMetadata(false));

        /// <summary>
        /// Supplied by the constructor and used whenever the trigger is rebuilt; the internal
        /// constructor lets another factory replace DelayedTrigger.Create.
        /// </summary>
        private readonly Func<TimeSpan, Action, IDelayedTrigger> triggerFactory;
        /// <summary>
        /// Reset whenever the text becomes empty, and queried only for non-empty searches.
        /// </summary>
        private AquireableFlag isInitialSearch;
        private IDelayedTrigger delayedTrigger;
        private TextBox searchText;
        private Button toggleCategoriesButton;
        private Button searchButton;
        private Popup categoriesPopup;
        private DependencyPropertyBridge brushBridge;

        static SearchTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SearchTextBox),
                new FrameworkPropertyMetadata(typeof(SearchTextBox))
            );

            // Changes only the default for this type; the base WatermarkTextBox keeps an empty
            // watermark.
            WatermarkProperty.OverrideMetadata(
                typeof(SearchTextBox),
                new PropertyMetadata("Search... ")
            );
        }

        /// <summary>
        /// Chains to the internal constructor, which needs the factory set before it creates the
        /// first trigger.
        /// </summary>
        public SearchTextBox() : this((delay, exec) => DelayedTrigger.Create(delay, exec))
        {
        }

        public override void OnApplyTemplate()
        {
            // Handlers are detached from the previous parts first, so a template applied again
            // does not leave two subscriptions on each part. If a part is missing or of another
            // type, the exception stops the remaining wiring and is swallowed.
            try
            {
                if (toggleCategoriesButton != null)
                {
                    toggleCategoriesButton.Click -= HandleConfigureButtonClick;
                }

                if (searchButton != null)
                {
                    searchButton.Click -= HandleSearchButtonClick;
                }

                if (searchText != null)
                {
                    //disable text marking on mouse click (action already performed on mouse down)
                    searchText.PreviewMouseLeftButtonDown -= HandleMouseDown;
                }

                base.OnApplyTemplate();
                toggleCategoriesButton = (Button)GetTemplateChild("PART_ConfigureButton");
                categoriesPopup = (Popup)GetTemplateChild("PART_CategoriesPopup");
                searchButton = (Button)GetTemplateChild("PART_SearchButton");
                searchText = (TextBox)GetTemplateChild("PART_watermarkTextBox");

                //Problem is that popup is in a different visual tree than this.
                //Therefore Datacontext is not automatically propagated.
                categoriesPopup.DataContext = DataContext;

                // Runs after the parts are fetched because it needs searchText.
                EnableTextboxBrushBridge();

                toggleCategoriesButton.Click += HandleConfigureButtonClick;
                searchButton.Click += HandleSearchButtonClick;

                //disable text marking on mouse click (action already performed on mouse down)
                searchText.PreviewMouseLeftButtonDown += HandleMouseDown;
            }
            catch
            {
            }
        }

        internal SearchTextBox(Func<TimeSpan, Action, IDelayedTrigger> triggerFactory)
        {
            this.triggerFactory = triggerFactory;

            MouseLeave += HandleSearchTextBoxMouseLeave;
            DataContextChanged += HandleDatacontextChanged;

            // Called after triggerFactory is assigned, since CreateDelayTrigger invokes it.
            CreateDelayTrigger();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // When the text becomes empty, ClearSearchTerm below cancels this trigger again, so
            // deleting all the text does not run a delayed search.
            delayedTrigger.Signal();
            HidePopup();

            if (Text.Length <= 0)
            {
                isInitialSearch.Reset();
                ClearSearchTerm();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Enter runs the search at once instead of waiting; TriggerSearch cancels the pending
            // delayed trigger so the same term is not run twice.
            if (e.Key == Key.Escape)
            {
                ClearSearchTerm();
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                TriggerSearch();
                e.Handled = true;
            }
        }

        private static void HandleTriggerDelayChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((SearchTextBox)o).CreateDelayTrigger();
        }

        private void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            HidePopup();
        }

        /// <summary>
        /// Applies the inner text box's template first so its Border exists before the descendant
        /// lookup. The previous bridge is disposed before a new one links the Border's BorderBrush
        /// with BridgedBrushProperty. If no Border is found, brushBridge ends up as the default
        /// value.
        /// </summary>
        private void EnableTextboxBrushBridge()
        {
            searchText.ApplyTemplate();
            brushBridge?.Dispose();

            brushBridge = searchText
                .GetDescendantOfType<Border>()
                .Map(b => new DependencyPropertyBridge(b, new PropertyPath("BorderBrush"), this, SearchTextBox.BridgedBrushProperty))
                .UnwrapOrDefault();

        }

        private void HandleConfigureButtonClick(object sender, RoutedEventArgs e)
        {
            ShowOptions = !ShowOptions;
        }

        /// <summary>
        /// DataContext can change before the template is applied, so the popup may not exist yet.
        /// </summary>
        private void HandleDatacontextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (categoriesPopup != null)
            {
                categoriesPopup.DataContext = DataContext;
            }
        }

        /// <summary>
        /// The search button only clears the term, and only after a non-empty search; in other
        /// cases a click does nothing.
        /// </summary>
        private void HandleSearchButtonClick(object sender, RoutedEventArgs e)
        {
            if (CanClearSearchTerm)
            {
                ClearSearchTerm();
            }
        }

        private void HidePopup()
        {
            ShowOptions = false;
        }

        /// <summary>
        /// The popup stays open when the pointer leaves the box to move into the popup itself.
        /// </summary>
        private void HandleSearchTextBoxMouseLeave(object sender, MouseEventArgs e)
        {
            if (!categoriesPopup.IsMouseOver)
            {
                HidePopup();
            }
        }

        /// <summary>
        /// Cancels the old trigger before replacing it, so a signal given under the old delay does
        /// not also run later.
        /// </summary>
        private void CreateDelayTrigger()
        {
            delayedTrigger?.Cancel();
            delayedTrigger = triggerFactory(TriggerSearchDelay, TriggerSearch);
        }

        /// <summary>
        /// Cancels last, after setting Text, which itself signals the trigger through
        /// OnTextChanged.
        /// </summary>
        private void ClearSearchTerm()
        {
            Text = "";
            CanClearSearchTerm = false;
            delayedTrigger.Cancel();
        }

        /// <summary>
        /// For example, with Text "abc" CanClearSearchTerm becomes true and the parameters carry
        /// "abc" plus the flag's answer. With empty text IsInitialSearch is false, and the
        /// &amp;&amp; short-circuits so Aquire is not called. If Command is null or refuses,
        /// nothing runs.
        /// </summary>
        private void TriggerSearch()
        {
            CanClearSearchTerm = Text.Length > 0;
            delayedTrigger.Cancel();
            SearchParams p = new SearchParams()
            {
                SearchTerm = Text,
                IsInitialSearch = Text.Length > 0 && isInitialSearch.Aquire()
            };

            if (Command != null && Command.CanExecute(p))
            {
                Command.Execute(p);
            }
        }

        /// <summary>
        /// Passed boxed to Command.CanExecute and Execute, so the command receives a copy of these
        /// two values.
        /// </summary>
        public struct SearchParams
        {
            public string SearchTerm;
            public bool IsInitialSearch;
        }
    }
}
