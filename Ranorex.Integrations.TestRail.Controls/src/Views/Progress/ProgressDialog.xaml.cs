/*
 * Window that shows progress; the view-model constructor chains to the parameterless one, so the
 * XAML is loaded before the data context is set.
 */
using System.Windows;

namespace Ranorex.Integrations.TestRail.Controls.Views.Progress
{
    internal partial class ProgressDialog : Window
    {
        public ProgressDialog(ProgressViewModel progressViewModel)
            : this()
        {
            DataContext = progressViewModel;
        }

        public ProgressDialog()
        {
            InitializeComponent();
        }
    }
}
