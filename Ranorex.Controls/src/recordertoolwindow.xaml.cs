/*
 * A WPF window shows a recorder's items and mode from the view model bound as its DataContext, and
 * it also exposes itself through a native window handle and an item-tool-window interface. The
 * constructor builds one shared updateViewState action. That action maps the view model's
 * RecordingMode onto the pause and validate toggles and resizes the item grid according to the
 * editor's visibility. It runs on each RecordingMode change and after each collapse toggle.
 * Deleting an item takes two steps: the delete button only flags the item, and the flagged items
 * are removed through the view model's command once the delete animation finishes. Static
 * converter methods turn modes, flags and items into text and Visibility values for the XAML
 * bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Ranorex.Controls.RecordingWindow.Resources;
using Ranorex.Common;
using Ranorex.Core.Recorder;
using Ranorex.Libs.WinApi;
using Ranorex.Libs.FormsTheme;
using RecordingMode = Ranorex.Core.Recorder.Recorder.RecordingMode;

namespace Ranorex.Controls
{
    internal sealed partial class RecorderToolWindow : Window, IItemRecorderToolWindow, System.Windows.Forms.IWin32Window, IDisposable
    {
        /// <summary>
        /// Owns the window's position and collapsed state; Location reads and writes through it.
        /// </summary>
        private readonly CustomCollapse collapse;
        /// <summary>
        /// Built once in the constructor because it captures the view model; both the
        /// PropertyChanged handler and the collapse toggle call it.
        /// </summary>
        private readonly Action updateViewState;
        /// <summary>
        /// Supplies the native handle for the IWin32Window implementation; the handle stays zero
        /// until the window's source has been created.
        /// </summary>
        private readonly WindowInteropHelper interop;

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// The cast drops the fraction of the WPF double size, so a width of 237.9 is reported as
        /// 237.
        /// </summary>
        int IItemRecorderToolWindow.Width { get { return (int)Width; } }
        int IItemRecorderToolWindow.Height { get { return (int)Height; } }
        #region IWin32Window implementation
        public IntPtr Handle
        {
            get { return interop.Handle; }
        }
        #endregion

        public bool Visible
        {
            get { return IsVisible; }
        }

        public System.Drawing.Point Location
        {
            get { return collapse.GetLocation(); }
            set
            {
                collapse.SetLocation(value);
                // After a move, the collapse toggle is set again so that it is checked exactly
                // when the window is expanded.
                toggleCollapse.IsChecked = !collapse.IsCollapsed;
            }
        }

        #region DataBindings
        public RecorderToolWindow(RecorderToolViewModel vm)
        {
            InitializeComponent();
            interop = new WindowInteropHelper(this);
            collapse = new CustomCollapse(this, 237, 167);
    
            updateViewState = () =>
            {
                // Normal unchecks both toggles, Paused checks only pause, and Validation checks
                // both; any other value leaves the toggles as they were.
                switch (vm.RecordingMode)
                {
                    case RecordingMode.Normal:
                        togglePause.IsChecked = false;
                        ToggleValidate.IsChecked = false;
                        break;
                    case RecordingMode.Paused:
                        togglePause.IsChecked = true;
                        ToggleValidate.IsChecked = false;
                        break;
                    case RecordingMode.Validation:
                        togglePause.IsChecked = true;
                        ToggleValidate.IsChecked = true;
                        break;

                }

                // With the editor visible, the grid is pushed down 33 and shrunk to 99, so margin
                // plus height still equals 132, the height used when the editor is hidden.
                if (editor.Visibility == Visibility.Visible)
                {
                    itemGrid.Margin = new Thickness(0, 33, 0, 0);
                    itemGrid.Height = 99;
                }
                else
                {
                    itemGrid.Margin = new Thickness(0, 0, 0, 0);
                    itemGrid.Height = 132;
                }
            };

            (vm as INotifyPropertyChanged).PropertyChanged += (s, e) =>
            {
                // Only RecordingMode changes refresh the toggles and the layout; other properties
                // are left to the bindings.
                if (e.PropertyName == "RecordingMode")
                {
                    updateViewState();
                    LogRecordingModeDiagnostics(vm.RecordingMode);
                }
            };

            // Moves keyboard focus into the add box each time it becomes visible.
            addText.IsVisibleChanged += HandleAddBoxVisibillityChanged;
            DataContext = vm;
            // Logs the starting mode once, because the PropertyChanged handler only fires on later
            // changes.
            LogRecordingModeDiagnostics(vm.RecordingMode);
        }
        #endregion

        /// <summary>
        /// Logs the mode next to a comparison of its runtime type with the type named here,
        /// including assembly identity and file location, plus the theme state and the BrushI
        /// lookup on recGrid. Any exception is logged as a warning and swallowed, so the
        /// diagnostics cannot stop the window from being built.
        /// </summary>
        private void LogRecordingModeDiagnostics(RecordingMode mode)
        {
            try
            {
                var boundType = mode.GetType();
                var xamlType = typeof(RecordingMode);
                logger.Info($"[RecBarDiag] RecordingMode={mode}, EqualsNormal={mode.Equals(RecordingMode.Normal)}");
                logger.Info("[RecBarDiag] BoundType=" + boundType.AssemblyQualifiedName);
                logger.Info("[RecBarDiag] XamlStaticType=" + xamlType.AssemblyQualifiedName);
                logger.Info($"[RecBarDiag] SameAssemblyInstance={boundType.Assembly == xamlType.Assembly}, " +
                            $"BoundAsmLocation={boundType.Assembly.Location}, XamlAsmLocation={xamlType.Assembly.Location}");
                logger.Info($"[RecBarDiag] WinFormsTheme.IsEnabled={Ranorex.Libs.FormsTheme.WinFormsTheme.IsEnabled}, " +
                            $"Active={Ranorex.Libs.FormsTheme.WinFormsTheme.Active?.Name}");
                var brushI = recGrid.TryFindResource("BrushI");
                logger.Info($"[RecBarDiag] TryFindResource(BrushI)={brushI}, recGrid.Background={recGrid.Background}");
            }
            catch (Exception e)
            {
                logger.Warn(e, "[RecBarDiag] Failed to log recording-mode diagnostics.");
            }
        }

        #region Event Handlers
        private void toggleCollapse_Click(object sender, RoutedEventArgs e)
        {
            // Collapses or expands first, then refreshes so that the toggles and the grid layout
            // match the new state.
            collapse.Toggle();
            updateViewState();
        }

        private void HandleAddBoxVisibillityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // NewValue holds the new IsVisible value, so the handler returns when the box is
                // hidden; any exception from focusing is swallowed.
                if (!(Boolean)e.NewValue)
                    return;
                // The window is made focusable before keyboard focus is moved into the box.
                base.Focusable = true;
                System.Windows.Input.Keyboard.Focus(addText);
            }
            catch { }
        }
       
        /// <summary>
        /// Removes, through DeleteCommand, each item that HandleDeleteRecordItem flagged.
        /// </summary>
        private void HandleDeleteAnimationFinished(object sender, EventArgs e)
        {
            var vm = DataContext as RecorderToolViewModel;
            if (vm != null)
            {
                //Status: Animation Finished
                var items = vm.Items.Where(i => i.ShouldBeDeleted).ToList();
                // The flagged items were copied to a list first, so the loop does not enumerate
                // vm.Items while DeleteCommand runs on them.
                foreach (var i in items)
                    vm.DeleteCommand.Execute(i);
            }
        }
        /// <summary>
        /// Only flags the item bound to the clicked element; the actual removal waits for
        /// HandleDeleteAnimationFinished.
        /// </summary>
        private void HandleDeleteRecordItem(object sender, RoutedEventArgs e)
        {
            //Status: Delete Item pressed

            FrameworkElement button = sender as FrameworkElement;
            if (button != null)
            {
                var item = (button?.DataContext) as RecordItemViewModel;
                if (item != null)
                {
                    item.ShouldBeDeleted = true;
                }
            }
        }

        private void HandleMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, so it is only called while that button
            // is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #endregion

        #region Converters
        public static String RecordingModeToText(RecordingMode recMode)
        {
            // The lookup is rebuilt on every call; a mode outside the three listed returns the
            // literal "UNKNOWN".
            var Actions = new Dictionary<RecordingMode, String>()
            {
                {RecordingMode.Normal, RecordingWindow.Resources.Localization.ActionTextRecording },
                {RecordingMode.Paused, RecordingWindow.Resources.Localization.ActionTextPause },
                {RecordingMode.Validation, RecordingWindow.Resources.Localization.ActionTextValidating }
            };
            if (!Actions.ContainsKey(recMode))
                return "UNKNOWN";
            return Actions[recMode];
        }

        public static String RecordingModeToUppercaseText(RecordingMode recMode)
        {
            // ToUpper uses the current culture's casing rules for the localized text.
            return RecordingModeToText(recMode).ToUpper();
        }

        public static String RecordingItemToImageName(RecordItemViewModel ivm)
        {
            return Recorder.RecordingWindow.Resources.RecordItemIcons.ToImageName(ivm.Item);
        }

        public static Visibility TrueToVisible(Boolean b) { return b ? Visibility.Visible : Visibility.Collapsed; }
        public static Visibility NewItemToVisibillity(RecordItemViewModel  i) { return i == null ? Visibility.Collapsed : Visibility.Visible; }
        /// <summary>
        /// Returns Collapsed both for a null item and for an item that has no image.
        /// </summary>
        public static Visibility VisibleWhenScreenshot(RecordItemViewModel i) { return i?.Image == null ? Visibility.Collapsed : Visibility.Visible; }
        public static String ActionTypeToDisplayString(QuickActionType action) {  return action.ToString(); }
        /// <summary>
        /// Returns Visible only for an empty sequence; Any stops at the first element.
        /// </summary>
        public static Visibility EmptyToVisible(IEnumerable<RecordItemViewModel> items) { return (items.Any()) ? Visibility.Collapsed : Visibility.Visible; }
        /// <summary>
        /// Each of these three converters returns Visible for exactly one mode.
        /// </summary>
        public static Visibility VisibleWhenRecording(RecordingMode m) { return m == RecordingMode.Normal ? Visibility.Visible : Visibility.Collapsed; }
        public static Visibility VisibleWhenValidating(RecordingMode m) { return m == RecordingMode.Validation ? Visibility.Visible : Visibility.Collapsed; }
        public static Visibility VisibleWhenPaused(RecordingMode m) { return m == RecordingMode.Paused ? Visibility.Visible : Visibility.Collapsed; }
        public static Visibility FalseToVisible(Boolean b) { return b ?  Visibility.Collapsed : Visibility.Visible; }
        /// <summary>
        /// Delay gets its own hint; every other action type falls back to the message hint.
        /// </summary>
        public static string ActionTypeToWatermark(QuickActionType type)
        {
            switch (type)
            {
                case QuickActionType.Delay:
                    return RecordingWindow.Resources.Localization.QuickActionDelayHint;
                default:
                    return RecordingWindow.Resources.Localization.QuickActionMessageHint;
            }
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Disposes the view model only when it implements IDisposable; the window itself is not
        /// closed here.
        /// </summary>
        public void Dispose()
        {
            (DataContext as IDisposable)?.Dispose();
        }
        #endregion

        /// <summary>
        /// These explicit interface members forward to the WPF Show and Close, so interface callers
        /// drive the same window lifecycle.
        /// </summary>
        void IItemRecorderToolWindow.Show()
        {
            Show();
        }

        void IItemRecorderToolWindow.Close()
        {
            Close();
        }

    }
}
