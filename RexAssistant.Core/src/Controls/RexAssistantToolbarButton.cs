/*
 * Toggles the workbench pad that hosts the assistant and keeps the button's checked state matched
 * to whether that pad is visible. The constructor subscribes to settings changes and applies the
 * enablement gate once, so the button starts right before any change arrives. Each gate pass sets
 * IsEnabled and the tooltip, then pushes the same enablement to the pad descriptor. A click
 * toggles the pad through the workbench layout and then reads visibility back. Loaded also reads
 * it back. Every pad lookup goes through the workbench and yields null when there is none.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using NLog;
using RexAssistant.Core.Resources;
using RexAssistant.Core.Settings;
using RexAssistant.Core.Views;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RexAssistant.Core.Controls
{
    /// <summary>
    /// A toggle button placed on the main window toolbar. Click toggles the visibility
    /// of the AI Assistant side panel; checked state reflects the pad's visibility.
    /// Style is defined in Generic.xaml.
    /// </summary>
    public class RexAssistantToolbarButton : ToggleButton
    {
        static RexAssistantToolbarButton()
        {
            // Points WPF at this type's own default style instead of the inherited ToggleButton
            // one; without it the Generic.xaml template would not be applied.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RexAssistantToolbarButton),
                new FrameworkPropertyMetadata(typeof(RexAssistantToolbarButton)));
        }

        public RexAssistantToolbarButton()
        {
            Click += OnButtonClick;
            Loaded += OnLoaded;

            RexAssistantSettings.Properties.PropertyChanged += OnSettingsPropertyChanged;
            ApplyEnablementGate();
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyEnablementGate();
        }

        /// <summary>
        /// Disables the button and surfaces a tooltip when RexAssistant is disabled
        /// by either the admin layer or the user. Re-evaluated on every settings change.
        /// </summary>
        private void ApplyEnablementGate()
        {
            var effective = RexAssistantSettings.EffectivelyEnabled;
            IsEnabled = effective;

            // The policy check comes before the user check, so when both the admin and the user
            // have disabled the assistant, the admin tooltip is shown. ShowOnDisabled is needed
            // because WPF does not show tooltips on disabled elements.
            if (!effective && !RexAssistantPolicy.IsEnabledByPolicy)
            {
                ToolTip = ResourceMessages.Policy_AssistantDisabledByAdmin;
                ToolTipService.SetShowOnDisabled(this, true);
            }
            else if (!effective)
            {
                ToolTip = ResourceMessages.Toolbar_AssistantDisabledByUser;
                ToolTipService.SetShowOnDisabled(this, true);
            }
            else
            {
                // When enabled, the tooltip is cleared so no stale disabled message remains.
                ToolTip = null;
                ToolTipService.SetShowOnDisabled(this, false);
            }

            // Keep the pad descriptor in sync with the current enablement.
            RexAssistantPadWrapper.ApplyEnablementToPadDescriptor();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RefreshCheckedState();
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            TogglePad();
            // ToggleButton has already flipped IsChecked by the time Click is raised. The refresh
            // replaces that guess with real pad visibility, so if no pad is found the button falls
            // back to unchecked.
            e.Handled = true;
            RefreshCheckedState();
        }

        private static void TogglePad()
        {
            try
            {
                var pad = GetPad();
                // With no registered pad, or no workbench yet, the click does nothing.
                if (pad == null) return;

                var layout = WorkbenchSingleton.Workbench.WorkbenchLayout;
                // A visible pad is hidden; any other pad is activated, which shows it.
                if (layout.IsVisible(pad))
                {
                    layout.HidePad(pad);
                }
                else
                {
                    layout.ActivatePad(pad);
                }
            }
            catch (Exception ex)
            {
                // Layout failures are logged and swallowed so they do not escape the click
                // handler.
                LogManager.GetCurrentClassLogger().Error(ex, "RexAssistantToolbarButton: failed to toggle pad");
            }
        }

        private void RefreshCheckedState()
        {
            try
            {
                var pad = GetPad();
                IsChecked = pad != null && WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(pad);
            }
            catch
            {
                // Any failure while reading visibility shows the button as unchecked rather than
                // throwing from Loaded or Click.
                IsChecked = false;
            }
        }

        private static PadDescriptor GetPad()
        {
            // The null-conditional returns null while the workbench does not exist, and callers
            // treat null as no pad.
            return WorkbenchSingleton.Workbench?.GetPad(typeof(RexAssistantPadWrapper));
        }
    }
}
