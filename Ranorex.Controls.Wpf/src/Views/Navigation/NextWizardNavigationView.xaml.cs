/*
 * Code-behind for a wizard navigation view whose constructor loads the XAML-defined content
 * through InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Wpf.Views.Navigation
{
    /// <summary>
    ///     Interaction logic for NextWizardNavigationView.xaml
    /// </summary>
    public partial class NextWizardNavigationView
    {
        public NextWizardNavigationView()
        {
            InitializeComponent();
        }
    }
}
