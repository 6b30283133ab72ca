// Stand-in of the IDE framework's error list pad (ICSharpCode.SharpDevelop.Gui, not served): shows the task service's tasks (errors, and
// warnings and messages when asked); the list is printed when the pad is brought to front. Its task view holds the task
// the user selected; whether it shows after a build is the host's setting.
using System;
using System.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class ErrorListPad : AbstractPadContent
    {
        static ErrorListPad instance;

        public ErrorListPad()
        {
            instance = this;
        }

        public static ErrorListPad Instance => instance ?? new ErrorListPad();

        public bool ShowErrors { get; set; } = true;

        public bool ShowWarnings { get; set; } = true;

        public bool ShowMessages { get; set; }

        public TaskView TaskView { get; } = new TaskView();

        public static bool ShowAfterBuild => PropertyService.Get("SharpDevelop.ShowErrorListAfterBuild", true);

        public override object Control => null;

        public override void BringToFront()
        {
            foreach (var task in TaskService.Tasks.Where(t => (t.TaskType == TaskType.Error && ShowErrors) || (t.TaskType == TaskType.Warning && ShowWarnings) || (t.TaskType == TaskType.Message && ShowMessages)))
                Console.WriteLine("{0}: {1} ({2}:{3})", task.TaskType, task.Description, task.FileName, task.Line);
        }
    }
}
