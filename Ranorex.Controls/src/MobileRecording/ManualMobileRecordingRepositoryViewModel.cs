/*
 * View model of the tutorial's last page. Its continue command closes the dialog with a true
 * result through the callback that the owner supplies.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.MobileRecording
{
  internal sealed class ManualMobileRecordingRepositoryViewModel : ViewModel
	{
		public ManualMobileRecordingRepositoryViewModel(Action<bool> closeAction)
		{
			this.closeAction = closeAction.CheckNotNull(nameof(closeAction));
			this.ContinueCommand = new DelegateCommand(Continue);
		}
		
		public DelegateCommand ContinueCommand { get; private set; }

		private void Continue()
		{
			this.closeAction(true);
		}


		private readonly Action<bool> closeAction;
	}
}
