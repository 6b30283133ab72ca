// Stand-in of the IDE framework's task list view (ICSharpCode.SharpDevelop.Gui, not served): the list of the error list
// pad; it holds the task that is selected in it.
namespace ICSharpCode.SharpDevelop.Gui
{
    public class TaskView
    {
        public Task SelectedTask { get; set; }
    }
}
