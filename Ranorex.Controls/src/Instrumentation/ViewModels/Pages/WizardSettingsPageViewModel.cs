/*
 * A wizard page with three tabs (mobile app testing, mobile web testing, update service) and
 * paired update/uninstall checkboxes. Changing the tab or a checkbox recomputes the Next button
 * text, the last-page flag and whether Next is allowed, then publishes StepViewModelUpdatedEvent
 * so the wizard re-reads the page. Each checkbox setter first calls a protected virtual hook that
 * subclasses use to apply platform-specific behaviour, then raises change notifications. The page
 * can also open a modal settings window whose content comes from CreateSettingsView and whose
 * owner is the handle passed to SetupWindowHandle; until that call the owner handle is
 * IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Controls.Properties;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
    public class WizardSettingsPageViewModel : WizardPageViewModel, IMultiTabViewModel
    {
        /// <summary>
        /// user32 functions used by GetSettingsWindow to read and rewrite the settings window's
        /// style bits.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Style index and the maximize-box bit that GetSettingsWindow clears from the style.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x00010000;
        #region  Swicth Tabs
        /// <summary>
        /// Backing field for ActiveSetingsTab; the derived tab properties below read it directly.
        /// </summary>
        protected SettingsTab activeSetingsTab;
        protected IntPtr _windowHandle;
        /// <summary>
        /// Lowercased enum name, so MobileAppTesting gives "mobileapptesting".
        /// </summary>
        public string ActiveTab { get => activeSetingsTab.ToString().ToLower(); }
        public bool IsAppTabOpened { get => activeSetingsTab == SettingsTab.MobileAppTesting; }
        public bool IsWebTabOpened { get => activeSetingsTab == SettingsTab.MobileWebTesting; }

        public bool IsUpdateTabOpened { get => activeSetingsTab == SettingsTab.UpdateService; }

        #endregion
        #region Checkboxes
        private bool shouldUpdateService;
        private bool shouldUninstallWebTesting;
        private bool shouldUninstallService;
        private bool shouldUpdateWebTesting;
        private bool shouldUninstallMobileApp;

        /// <summary>
        /// Only counts towards enabling Next together with ShouldUninstallMobileApp on the update
        /// tab.
        /// </summary>
        public virtual AppInformation SelectedUninstallMobileApp { get; set; }
        public bool ShouldUpdateService
        {
            get
            {
                return shouldUpdateService;
            }
            set
            {
                shouldUpdateService = value;
                // Checking update clears uninstall, so the two are never both true; unchecking
                // leaves uninstall as it is. Only SetUpdateService runs here, and the cleared flag
                // changes only through its field and the notifications below.
                if (value)
                {
                    if (shouldUninstallService)
                    {
                        shouldUninstallService = false;
                    }
                }
                // The hook runs before NotifyCheckboxesChanged, so an override has already acted
                // before Next validity is recomputed.
                SetUpdateService(value);
                NotifyCheckboxesChanged();
            }
        }

        public bool ShouldUninstallService
        {
            get
            {
                return shouldUninstallService;
            }
            set
            {
                shouldUninstallService = value;
                // Mirror of ShouldUpdateService: checking uninstall clears update, and only
                // SetUninstallService is called.
                if (value)
                {
                    if (shouldUpdateService)
                    {
                        shouldUpdateService = false;
                    }
                }

                SetUninstallService(value);
                NotifyCheckboxesChanged();
            }
        }

        public bool ShouldUpdateWebTesting
        {
            get
            {
                return shouldUpdateWebTesting;
            }
            set
            {
                shouldUpdateWebTesting = value;
                // Same exclusion rule as the service pair, applied to web testing update and
                // uninstall.
                if (value)
                {
                    if (shouldUninstallWebTesting)
                    {
                        shouldUninstallWebTesting = false;
                    }
                }
                SetUpdateWebTesting(value);
                NotifyCheckboxesChanged();
            }
        }

        public bool ShouldUninstallWebTesting
        {
            get
            {
                return shouldUninstallWebTesting;
            }
            set
            {
                shouldUninstallWebTesting = value;
                if (value)
                {
                    if (shouldUpdateWebTesting)
                    {
                        shouldUpdateWebTesting = false;
                    }
                }
                SetUninstallWebTesting(value);
                NotifyCheckboxesChanged();
            }
        }
        public bool ShouldUninstallMobileApp
        {
            get
            {
                return shouldUninstallMobileApp;
            }
            set
            {
                // No opposite flag exists here; unchecking also tells the subclass to drop the app
                // service uninstall, after the notifications have already run.
                shouldUninstallMobileApp = value;
                NotifyCheckboxesChanged();
                // special rule for the app service. Deleting the app will automatically delete the service
                if (!value)
                {
                    SetUninstallMobileAppService(false);
                }
            }
        }

        public SettingsTab ActiveSetingsTab
        {
            get { return activeSetingsTab; }
            // Raises every tab-derived property, then updates the button text, recomputes Next,
            // and finally calls the subclass hook.
            set
            {
                activeSetingsTab = value;
                OnPropertyChanged(nameof(ActiveTab));
                OnPropertyChanged(nameof(IsMoveNextValid));
                OnPropertyChanged(nameof(IsAppTabOpened));
                OnPropertyChanged(nameof(IsWebTabOpened));
                OnPropertyChanged(nameof(IsUpdateTabOpened));

                SetNextButtonText(value);
                SetNextButtonBehavior(value);
                OnActiveSettingsTabChanged(value);
            }
        }

        /// <summary>
        /// Stores the handle later used as the native owner of the settings window.
        /// </summary>
        public void SetupWindowHandle(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
        }

        #endregion
        protected virtual void OnActiveSettingsTabChanged(SettingsTab currentTab)
        {   // can be overridden if the platform needs to override something
        }
        protected virtual void SetUpdateService(bool value)
        {
            // can be overridden if the platform needs to override something
        }

        protected virtual void SetUninstallService(bool value)
        {
            // can be overridden if the platform needs to override something
        }

        protected virtual void SetUpdateWebTesting(bool value)
        {
            // can be overridden if the platform needs to override something
        }

        protected virtual void SetUninstallWebTesting(bool value)
        {
            // can be overridden if the platform needs to override something
        }

        protected virtual void SetUninstallMobileAppService(bool value)
        {
        }

        /// <summary>
        /// Default allows Next; a subclass can veto moving on for a given tab.
        /// </summary>
        protected virtual bool CanMoveToNextPageOSSpecificCheck(SettingsTab currentTab)
        {
            return true;
        }

        /// <summary>
        /// Default content is a bare object; subclasses provide the real settings view.
        /// </summary>
        protected virtual object CreateSettingsView()
        {
            return new();
        }

        /// <summary>
        /// The sender is ignored; ShowDialog blocks until the user closes the 500 by 600 window.
        /// </summary>
        protected void OpenSettingsWindow(object sender)
        {
            var settingsWindow = GetSettingsWindow(_windowHandle, new Size(500, 600));
            settingsWindow.ShowDialog();
        }

        private Window GetSettingsWindow(IntPtr owner, Size size)
        {
            var settingsWindow = new Window
            {
                Title = "Settings",
                Width = size.Width,
                Height = size.Height,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                Content = CreateSettingsView(),
            };
            // The native owner is set through the interop helper because the owner is an IntPtr
            // rather than a WPF Window.
            var interopHelper = new WindowInteropHelper(settingsWindow)
            {
                Owner = owner,
            };

            // EnsureHandle creates the native window before it is shown, so the maximize bit can
            // be cleared up front. Resizing with the grip stays enabled.
            int exStyle = GetWindowLong(interopHelper.EnsureHandle(), GWL_STYLE);
            SetWindowLong(interopHelper.Handle, GWL_STYLE, exStyle & ~WS_MAXIMIZEBOX);

            return settingsWindow;
        }

        protected void SetNextButtonBehavior(SettingsTab currentTab)
        {
            // The web testing tab is treated as the final page.
            IsLastPage = currentTab == SettingsTab.MobileWebTesting;

            // Next is allowed when the OS check passes and either the tab is not UpdateService or
            // some action is chosen. For example, on UpdateService with all flags false, Next is
            // disabled. With only ShouldUninstallMobileApp set it is disabled until an app is
            // selected. On MobileAppTesting it depends only on the OS check.
            IsMoveNextValid = CanMoveToNextPageOSSpecificCheck(currentTab)
                                && (currentTab != SettingsTab.UpdateService || shouldUpdateService || shouldUninstallService || shouldUpdateWebTesting || shouldUninstallWebTesting || (ShouldUninstallMobileApp && SelectedUninstallMobileApp != null));
            EventAggregator.GetEvent<Events.StepViewModelUpdatedEvent>().Publish();
        }

        /// <summary>
        /// Raises all checkbox properties because one setter may have silently cleared its partner.
        /// </summary>
        private void NotifyCheckboxesChanged()
        {
            OnPropertyChanged(nameof(ShouldUninstallService));
            OnPropertyChanged(nameof(ShouldUpdateService));
            OnPropertyChanged(nameof(ShouldUninstallWebTesting));
            OnPropertyChanged(nameof(ShouldUpdateWebTesting));
            OnPropertyChanged(nameof(ShouldUninstallMobileApp));
            OnPropertyChanged(nameof(IsMoveNextValid));
            SetNextButtonBehavior(activeSetingsTab);
        }

        private void SetNextButtonText(SettingsTab currentTab)
        {
            // Only the app testing tab shows the plain Next text; the other tabs, and any unknown
            // value, show the final text.
            string displayText = currentTab switch
            {
                SettingsTab.MobileAppTesting => Resources.ButtonTextNext,
                SettingsTab.MobileWebTesting => Resources.ButtonTextFinal,
                SettingsTab.UpdateService => Resources.ButtonTextFinal,
                _ => Resources.ButtonTextFinal
            };
            NextButtonText = displayText;
            OnPropertyChanged(nameof(NextButtonText));
        }
    }
}
