/*
 * Shows the manual mobile recording tutorial as a modal dialog unless the user has opted out. One
 * static opt-out state is shared by every call and passed down to the pages.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.MobileRecording
{
  internal static class ManualMobileRecording
	{
	  private static readonly DontShowAgainViewModel confirmation =
	    new DontShowAgainViewModel(() => "ManualMobileRecordingDialog");
	  
	  public static bool ShowTutorial(string recordingName)
	  {
		  recordingName.CheckIsReadable(nameof(recordingName));
		  if(confirmation.DoNotShowAgain)
		  {
		    // An opted-out tutorial counts as confirmed, so recording proceeds.
		    return true;
		  }
		  var dialog = new ManualMobileRecordingDialog();
		  Action<bool> closeAction = r =>
      {
        dialog.DialogResult = r;
        dialog.Close();
      };
		  dialog.DataContext = new ManualMobileRecordingViewModel(recordingName, confirmation, closeAction);
		  // A null dialog result counts as cancel.
		  return dialog.ShowDialog() ?? false;
    }
	}
}
