/*
 * Shows the user a message on re-enabling warnings, then switches off recorder validation warnings
 * in the current configuration and clears the listed ones. A condition evaluator is true only when
 * the error list's selected task is an invalid record item warning.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Core;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    public class DisableValidationWarnings : AbstractCommand
    {
        #region AbstractCommand interface

        public override void Run()
        {
            MessageService.ShowMessage(
                "${res:Ranorex.Sharpdevelop.RxRecorderCommands.ReenableWarnings.Text}",
                "${res:Ranorex.Sharpdevelop.RxRecorderCommands.RanorexRecorder.Label}");

            Configuration.Current.Recorder.EnableValidationWarnings = false;
            InvalidRecordItemTask.ClearWarnings();
        }

        #endregion
    }

    class IsSelectTaskWarningCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, ICSharpCode.Core.Condition condition)
        {
            // The "as" cast gives null when nothing is selected or the task is of another kind, so
            // those cases return false.
            InvalidRecordItemTask task = ErrorListPad.Instance.TaskView.SelectedTask as InvalidRecordItemTask;
            if (task != null && task.TaskType == TaskType.Warning)
                return true;
            return false;
        }
    }
}
