// Stand-in of the IDE framework's task service (ICSharpCode.SharpDevelop, not served): the error list's tasks, each
// added one printed; an update scope holds the change notices until it ends.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop
{
    /// <summary>
    /// Tasks and AllTasks give copies of one list; Add and Remove raise Changed at once outside an
    /// update scope, and nested scopes restore the earlier flag, so only the outermost one raises
    /// Changed when disposed.
    /// </summary>
    public static class TaskService
    {
        static readonly List<Task> tasks = new List<Task>();
        static bool inUpdate;

        public static event EventHandler Changed;

        public static IReadOnlyList<Task> Tasks => tasks.ToList();

        public static IReadOnlyList<Task> AllTasks => Tasks;

        public static bool InUpdate
        {
            get => inUpdate;
            set
            {
                inUpdate = value;
                if (!value)
                {
                    Changed?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        public static void Add(Task task)
        {
            tasks.Add(task);
            LoggingService.Info("[task] " + task);
            OnChanged();
        }

        public static void AddRange(IEnumerable<Task> newTasks)
        {
            foreach (var task in newTasks)
            {
                Add(task);
            }
        }

        public static void Remove(Task task)
        {
            if (tasks.Remove(task))
            {
                OnChanged();
            }
        }

        public static int GetCount(TaskType type) => tasks.Count(t => t.TaskType == type);

        public static bool HasCriticalErrors(bool treatWarningsAsErrors)
        {
            return tasks.Any(t => t.TaskType == TaskType.Error || (treatWarningsAsErrors && t.TaskType == TaskType.Warning));
        }

        public static IDisposable GetInUpdateScope()
        {
            return new UpdateScope();
        }

        static void OnChanged()
        {
            if (!inUpdate)
            {
                Changed?.Invoke(null, EventArgs.Empty);
            }
        }

        sealed class UpdateScope : IDisposable
        {
            readonly bool wasInUpdate = inUpdate;

            public UpdateScope()
            {
                inUpdate = true;
            }

            public void Dispose()
            {
                InUpdate = wasInUpdate;
            }
        }
    }
}
