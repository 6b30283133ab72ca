/*
 * Code-behind of the modal window that hosts the tutorial pages.
 */
using System.Windows;

namespace Ranorex.Controls.MobileRecording
{

  public partial class ManualMobileRecordingDialog : Window
  {
    public ManualMobileRecordingDialog()
    {
      this.InitializeComponent();
    }
  }
}
