/*
 * Base class for warning entries in the IDE task list about a missing module; subclasses supply
 * the description and the removal. Clicking an entry runs JumpToPosition, which removes the
 * modules and then the entry itself. AddToTaskService keeps repeated checks from listing the same
 * warning twice. GetRemoveModulesTask finds an existing entry by subclass and module GUID.
 */
using System.Linq;
using ICSharpCode.SharpDevelop;
using Ranorex.Core;

namespace Ranorex.Addins
{
    /// <summary>
    /// Warning of a module that a test suite or module group references but that no longer exists;
    /// clicking it asks the user to remove the reference.
    /// </summary>
    abstract class RemoveModulesTask : Task
    {
        protected readonly CaseInsensitiveString moduleGuid;
        protected readonly string moduleName;
        protected string clickResolveText = Controls.Properties.Resources.RemoveModuleTaskResolveText;

        protected RemoveModulesTask(CaseInsensitiveString moduleGuid, string moduleName, string fileName)
            : base(ICSharpCode.Core.FileName.Create(fileName), string.Empty, -1, 0, TaskType.Warning)
        {
            this.moduleGuid = moduleGuid;
            this.moduleName = moduleName;
        }

        public CaseInsensitiveString ModuleGuid
        {
            get { return moduleGuid; }
        }

        public string ClickResolveText
        {
            get { return clickResolveText; }
            set { clickResolveText = value; }
        }

        public object Tag { get; set; }

        protected abstract string GetDescription(string moduleName, string fileName);

        protected abstract void RemoveModules();

        public override void JumpToPosition()
        {
            // Removal runs before the entry leaves the list, so if RemoveModules throws, the
            // warning stays visible.
            RemoveModules();
            TaskService.Remove(this);
        }

        public static void AddToTaskService(RemoveModulesTask task)
        {
            // Tasks count as duplicates when they share the concrete subclass, the module GUID and
            // the file name; a task that differs in any of these is added.
            if (!TaskService.Tasks.OfType<RemoveModulesTask>().Any(t => t.GetType() == task.GetType()
                && t.ModuleGuid == task.ModuleGuid && Equals(t.FileName, task.FileName)))
            {
                TaskService.Add(task);
            }
        }

        public static T GetRemoveModulesTask<T>(CaseInsensitiveString moduleGuid) where T : RemoveModulesTask
        {
            // Returns the first task of type T with that GUID, or null when none is listed.
            return TaskService.Tasks.OfType<T>().FirstOrDefault(t => t.ModuleGuid == moduleGuid);
        }
    }
}
