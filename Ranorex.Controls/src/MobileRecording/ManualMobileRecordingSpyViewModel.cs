/*
 * View model of the tutorial's first page, which holds the user's opt-out choice. On the next-step
 * command it writes that choice to the shared opt-out state. It then asks the owner to move to the
 * next page.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.MobileRecording
{
  internal sealed class ManualMobileRecordingSpyViewModel : ViewModel
  {
    public ManualMobileRecordingSpyViewModel(DontShowAgainViewModel confirmation, Action<bool> closeAction,
      Action setNextStep)
    {
      this.setNextStep = setNextStep.CheckNotNull(nameof(setNextStep));
      this.confirmation = confirmation.CheckNotNull(nameof(confirmation));
      this.closeAction = closeAction.CheckNotNull(nameof(closeAction));
      
      this.NextStepCommand = new DelegateCommand(NextStep);
    }
    
    public DelegateCommand NextStepCommand { get; private set; }

    public bool DontShowAgain
    {
      get { return this.dontShowAgain; }
      set { this.SetProperty(ref this.dontShowAgain, value); }
    }
 
    private void NextStep()
    {
      // The choice is stored only when the user moves on from this page.
      this.confirmation.ApplyDoNotShowAgainState(this.DontShowAgain);
      this.setNextStep();
    }
    
    private readonly DontShowAgainViewModel confirmation;
    private readonly Action<bool> closeAction;
    private readonly Action setNextStep;

    /// <summary>
    /// Starts as opted out, so later calls skip the tutorial unless the user clears it.
    /// </summary>
    private bool dontShowAgain = true;
  }
}
