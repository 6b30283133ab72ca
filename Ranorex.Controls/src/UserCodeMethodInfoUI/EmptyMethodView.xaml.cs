/*
 * Code-behind for a user control with two hyperlink handlers. Each opens online help on a fixed
 * topic: one on the user code library and one on the automation helpers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    public partial class EmptyMethodView : UserControl
    {
        public EmptyMethodView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.UserCodeLibrary);
        }

        /// <summary>
        /// This handler takes MouseButtonEventArgs, so it can only be attached to a mouse button
        /// event.
        /// </summary>
        private void Hyperlink_RequestNavigateToHelpers(object sender, MouseButtonEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.AutomationHelpers);
        }
    }
}
