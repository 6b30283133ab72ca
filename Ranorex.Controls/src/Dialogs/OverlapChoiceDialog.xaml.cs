using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core.Utils;

namespace Ranorex.Controls.Dialogs
{            
    /// <summary>
    /// Interaction logic for OverlapChoiceDialog.xaml
    /// </summary>
    internal partial class OverlapChoiceDialog : Window
    {
        private OverlapChoiceDialog()
        {
            InitializeComponent();
        }
        
        public static bool ShowModal(IntPtr owner)
        {
            var dlg = new OverlapChoiceDialog();
            // Setting Owner records the native owner on the window itself, so the helper object
            // need not be kept.
            new WindowInteropHelper(dlg) {Owner = owner};
            return dlg.ShowDialog().GetValueOrDefault();
        }

        private void OkClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal WPF window closes it, so no Close call is needed.
            // Closing any other way yields false.
            DialogResult = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            Ranorex.Core.Utils.Help.HelpService.ShowOnlineHelp(Ranorex.Core.Utils.Help.HelpKeywords.ImageEditor);
        }
    }
}
