using System.Windows.Controls;

namespace Ranorex.Controls.Components.Controls
{
  /// <summary>
  /// Interaction logic for TestSuiteRunParametersView.xaml
  /// </summary>
  public partial class TestSuiteRunParametersView : UserControl
  {
    /// <summary>
    /// Builds the controls declared in TestSuiteRunParametersView.xaml.
    /// </summary>
    public TestSuiteRunParametersView()
    {
      InitializeComponent();
    }
  }
}
