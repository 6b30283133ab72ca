/*
 * Shows help content and reports a click on its close button as the bubbling
 * CloseMergerButtonClicked routed event. Containers decide what closing means, for example by
 * handling the event with a handler that closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    public partial class HelpView : UserControl
    {
        public static readonly RoutedEvent CloseMergerButtonClickedEvent =
            EventManager.RegisterRoutedEvent("CloseMergerButtonClicked", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (HelpView));

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpView"/> class.
        /// </summary>
        public HelpView()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler CloseMergerButtonClicked
        {
            add { AddHandler(CloseMergerButtonClickedEvent, value); }
            remove { RemoveHandler(CloseMergerButtonClickedEvent, value); }
        }

        void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // The event starts at this control and bubbles up through its ancestors.
            RaiseEvent(new RoutedEventArgs(CloseMergerButtonClickedEvent));
        }
    }
}
