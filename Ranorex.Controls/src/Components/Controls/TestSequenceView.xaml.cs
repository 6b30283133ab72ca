using System.Windows.Controls;

namespace Ranorex.Controls.Components.Controls
{
  /// <summary>
  /// Interaction logic for TestSequenceView.xaml
  /// </summary>
  public partial class TestSequenceView : UserControl
  {
    /// <summary>
    /// Builds the controls declared in TestSequenceView.xaml.
    /// </summary>
    public TestSequenceView()
    {
      InitializeComponent();
    }
  }
}
