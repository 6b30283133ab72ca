/*
 * Shows merge validation content and declares a routed event that ancestors can subscribe to.
 * ShowView is a converter delegate that turns two ValidationStatus values into a Visibility, so
 * parts of the view appear only for a matching status.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for MergeValidationView.xaml
    /// </summary>
    public partial class MergeValidationView : UserControl
    {
        /// <summary>
        /// Both arguments are unboxed directly, so a null or a value of another type throws an
        /// InvalidCastException.
        /// </summary>
        public static readonly Func<object, object, object> ShowView = (val, tgt) =>
        {
            var status = (ValidationStatus)tgt;
            var value = (ValidationStatus)val;

            // Matching Failed with Failed gives Visible, while Failed with Passed gives Hidden.
            // Hidden still reserves layout space, unlike Collapsed.
            return status == value ? Visibility.Visible : Visibility.Hidden;
        };

        /// <summary>
        /// The event is registered as "ResolutionAborted", and its CLR wrapper uses that name too.
        /// Because the owner type differs, it is a separate event from the one in
        /// ConflictResolutionView.
        /// </summary>
        public static readonly RoutedEvent MergeValidationViewClosed =
            EventManager.RegisterRoutedEvent("ResolutionAborted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MergeValidationView));

        /// <summary>
        /// Initializes a new instance of the <see cref="MergeValidationView"/> class.
        /// </summary>
        public MergeValidationView()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler ResolutionAborted
        {
            add { AddHandler(MergeValidationViewClosed, value); }
            remove { RemoveHandler(MergeValidationViewClosed, value); }
        }
    }
}
