/*
 * Drives the conflict resolution screen and reports its end through the bubbling ResolutionAborted
 * routed event. The event is raised after a confirmed abort and also when Finish is clicked. It
 * also maps a conflict type to localized header text and opens the online user guide.
 */
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.SourceControl;
using Ranorex.Libs.SourceControl.Logic.Merging;
using TreeMerge = Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Tools.Resources;
using Ranorex.Tools.ViewModels.Implementations.Runtime;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for ConflictResolutionView.xaml
    /// </summary>
    public partial class ConflictResolutionView : UserControl
    {
        /// <summary>
        /// Bubble routing lets ancestors of this control, such as a hosting window, handle the
        /// event without a reference to the control.
        /// </summary>
        public static readonly RoutedEvent ResolutionAbortedEvent =
            EventManager.RegisterRoutedEvent("ResolutionAborted", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (ConflictResolutionView));

        public ConflictResolutionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Converts <see cref="TreeMerge.ConflictType"/> to a <see cref="string"/>.
        /// </summary>
        /// <param name="input"><see cref="TreeMerge.ConflictType"/> to convert.</param>
        /// <returns>The converted string.</returns>
        public static object ConflictTypeToHeaderText(object input)
        {
            try
            {
                // The cast throws if the input is null or not a ConflictType, and so does a failed
                // lookup. Either way the catch returns ConflictLocalization.Default.
                return MagicMergerEnumExtensions.GetDisplayName((TreeMerge.ConflictType)input, typeof(ConflictLocalization));
            }
            catch
            {
                return ConflictLocalization.Default;
            }
        }

        public event RoutedEventHandler ResolutionAborted
        {
            add { AddHandler(ResolutionAbortedEvent, value); }
            remove { RemoveHandler(ResolutionAbortedEvent, value); }
        }

        void AbortButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The confirmation is owned by the application's main window, not by the window
            // holding this control. Answering No leaves everything unchanged.
            if (MessageBox.Show(Application.Current.MainWindow,
                    MagicMergerLocalization.AbortMergeMessageWarningContent, MagicMergerLocalization.AbortMergeMessageWarningCaption,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var model = DataContext as ConflictResolutionVm;
                // Telemetry is sent with true only on a confirmed abort. It is skipped silently
                // when the DataContext is not a ConflictResolutionVm.
                model?.SendTelemetryEvent(true);
                RaiseEvent(new RoutedEventArgs(ResolutionAbortedEvent));
            }
        }

        void OpenUserGuide_OnClick(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.MagicMerger);
        }

        void HandleFinishButtonClick(object sender, RoutedEventArgs e)
        {
            // Finish raises the same event as abort, so listeners close the same way, but no
            // telemetry is sent.
            RaiseEvent(new RoutedEventArgs(ResolutionAbortedEvent));
        }
    }
}
