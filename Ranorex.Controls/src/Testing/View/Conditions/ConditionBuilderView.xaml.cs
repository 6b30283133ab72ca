using System.Diagnostics.CodeAnalysis;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;

namespace Ranorex.Controls.Testing.View.Conditions;

/// <summary>
/// Interaction logic for ConditionBuilderView.xaml
/// </summary>
public partial class ConditionBuilderView
{
    /// <summary>
    /// Constructor of the class. Init the view with InitializeComponent().
    /// </summary>
    public ConditionBuilderView()
    {
        // Loads the XAML only. The combo boxes bind to a DataContext view model that is not set
        // here.
        InitializeComponent();
    }
}
