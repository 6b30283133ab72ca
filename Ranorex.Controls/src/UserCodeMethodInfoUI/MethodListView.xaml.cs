/*
 * Wraps the method tree view. It exposes the selected item as a user code method and forwards
 * double-clicks as an event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal partial class MethodListView : UserControl
    {
        public MethodListView()
        {
            InitializeComponent();
        }

        public event InputEventHandler SelectedMethodDoubleClick;

        /// <summary>
        /// This is null when nothing is selected or when the selected item is not a
        /// UserCodeMethodInfo.
        /// </summary>
        public UserCodeMethodInfo SelectedMethod => MethodTreeView.SelectedItem as UserCodeMethodInfo;

        private void MethodTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on a non-method item, or one with no subscriber, is ignored.
            if (SelectedMethod != null && SelectedMethodDoubleClick != null)
            {
               SelectedMethodDoubleClick.Invoke(sender, e);
            }
        }
    }
}
