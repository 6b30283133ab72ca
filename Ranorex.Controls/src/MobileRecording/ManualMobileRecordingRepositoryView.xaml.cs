/*
 * Code-behind of the tutorial's second page, which only loads its markup.
 */
using System.Windows.Controls;

namespace Ranorex.Controls.MobileRecording
{
  public partial class ManualMobileRecordingRepositoryView : UserControl
  {
    public ManualMobileRecordingRepositoryView()
    {
      this.InitializeComponent();
		}
  }
}
