/*
 * Runs the two-page tutorial flow. It starts on the spy page, and when that page calls back it
 * replaces CurrentPage with the repository page. Both pages get the same close callback, which
 * ends the dialog. A design-time subclass supplies fixed arguments so the view model can be
 * created without parameters.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Mvvm;

namespace Ranorex.Controls.MobileRecording
{
  internal class ManualMobileRecordingViewModel : ViewModel
  {
    public ManualMobileRecordingViewModel(string recordingName, 
      DontShowAgainViewModel confirmation, Action<bool> closeAction)
    {
      confirmation.CheckNotNull(nameof(confirmation));
      this.recordingName = recordingName.CheckIsReadable(nameof(recordingName));
      this.closeAction = closeAction.CheckNotNull(nameof(closeAction));
      
      this.CurrentPage = new ManualMobileRecordingSpyViewModel(confirmation, this.closeAction,
        this.SetNextStep);
      this.recordingName = recordingName;
    }

    public ViewModel CurrentPage
    {
      get { return this.currentPage; }
      set { this.SetProperty(ref this.currentPage, value); }
    }
    
    public string RecordingName 
    { 
      get
      {
        return this.recordingName;
      }
    }

    /// <summary>
    /// The spy page's next-step command calls this; assigning through the property lets bound views
    /// pick up the new page.
    /// </summary>
    private void SetNextStep()
    {
      this.CurrentPage = new ManualMobileRecordingRepositoryViewModel(this.closeAction);
    }

    private readonly string recordingName;
    private readonly Action<bool> closeAction;
    
    private ViewModel currentPage;
  }

  /// <summary>
  /// Parameterless variant for design-time use; its opt-out name callback throws if invoked.
  /// </summary>
  internal sealed class ManualMobileRecordingDesignTimeViewModel : ManualMobileRecordingViewModel
  {
    public ManualMobileRecordingDesignTimeViewModel() 
      : base("Design time recording", new DontShowAgainViewModel(() => throw new NotSupportedException()), r => {})
    {
    }
  }
}
