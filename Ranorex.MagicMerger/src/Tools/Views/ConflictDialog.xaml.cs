/*
 * Hosts the conflict view model in a window whose size and position persist between sessions. The
 * stored placement is applied once the window source is initialized and written back whenever the
 * window closes. Closing can come from the view model's CloseRequested event or from the two
 * routed-event handlers. A failure to save or restore the placement is logged as a warning and
 * never stops the dialog. A failed restore opens the window maximized and centered instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Libs.LightInject;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Services;
using Ranorex.Tools.ViewModels.Interfaces;
using NLog;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Dialog to display <see cref="DiffPartView"/>.
    /// </summary>
    internal partial class ConflictDialog : Window
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        readonly IConfiguration<MergerSettings> configuration;


        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictDialog"/> class.
        /// </summary>
        /// <param name="conflictDialogVm">The view model for this dialog.</param>
        public ConflictDialog(IConflictDialogVm conflictDialogVm)
        {
            InitializeComponent();

            DataContext = conflictDialogVm;
            // The sender and arguments are ignored, so any CloseRequested from the view model
            // closes the dialog.
            conflictDialogVm.CloseRequested += (s, e) => Close();
            // The settings store comes from the global service locator, not the constructor. It
            // must be set before Closing fires, because the save reads it.
            configuration = SvcContainer.Locator.GetInstance<IConfiguration<MergerSettings>>();
            Closing += OnClosing;
        }



        /// <summary>
        /// On Source Initialized
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // This runs after the base handler, so the window source already exists when the
            // stored placement is applied.
            TryLoadCurrentWindowPlacement();
        }

        void OnClosing(object sender, System.ComponentModel.CancelEventArgs cancelEventArgs)
        {
            // Every close path goes through Close and so raises Closing. The placement is
            // therefore saved on each exit.
            TrySaveCurrentWindowPlacement();
        }

        void HandleCloseMergerButtonClickedInChild(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void HandleResolutionAborted(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void TrySaveCurrentWindowPlacement()
        {
            try
            {
                // Any exception here is caught and logged, so a settings failure never cancels or
                // breaks closing.
                configuration.SetValue(s => s.ConflictDialogArea = this.GetPlacement());
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Conflict dialog size and position could not be saved.");
            }
        }

        void TryLoadCurrentWindowPlacement()
        {
            try
            {
                this.SetPlacement(configuration.GetValue(s => s.ConflictDialogArea));
            }
            catch (Exception ex)
            {
                // This fallback only runs when reading or applying the stored placement throws.
                WindowState = WindowState.Maximized;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                logger.Warn(ex, "Conflict dialog size and position could not be restored and is being opened with default Size and Position.");
            }
        }
    }
}
