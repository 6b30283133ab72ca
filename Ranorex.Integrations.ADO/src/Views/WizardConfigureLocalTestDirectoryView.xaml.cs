/*
 * Code-behind for a user control whose constructor only loads its XAML markup; it has no handlers
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Validation;
using Ranorex.Integrations.ADO.ViewModels;

namespace Ranorex.Integrations.ADO.Views;

public partial class WizardConfigureLocalTestDirectoryView : UserControl
{
    internal WizardConfigureLocalTestDirectoryView()
    {
        InitializeComponent();
    }
}
