using System.Windows.Controls;

namespace Ranorex.Controls.MobileRecording
{
  public partial class ManualMobileRecordingSpyView : UserControl
  {
    public ManualMobileRecordingSpyView()
    {
      // Loads the controls declared in the matching XAML file.
      this.InitializeComponent();
		}
  }
}
