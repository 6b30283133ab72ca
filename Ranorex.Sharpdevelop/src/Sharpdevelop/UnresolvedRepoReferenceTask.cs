/*
 * Task-list entry stating that a recording's repository reference is unresolved. Add accepts a
 * file name or project item, ignores nulls, and goes through FileTaskBase.Add, where the new entry
 * replaces an older one for the same file. Jumping to it retries resolution, and on success
 * reloads an open but not yet loaded recorder view from disk. RemoveAll clears every such entry.
 */
using System.IO;
using System.Linq;
using Ranorex.Common.Extensions;
using SharpdevelopTasks = ICSharpCode.SharpDevelop.TaskService;
using ProjectService = ICSharpCode.SharpDevelop.Project.ProjectService;
using FileProjectItem = ICSharpCode.SharpDevelop.Project.FileProjectItem;
using LoggingService = ICSharpCode.Core.LoggingService;

namespace Ranorex.Sharpdevelop
{
    public class UnresolvedRepoReferenceTask : FileTaskBase
    {
        readonly FileProjectItem recFpi;

        UnresolvedRepoReferenceTask(FileProjectItem recFpi, string description)
        : base(recFpi.FileName, description, null)
        {
            this.recFpi = recFpi;
        }

        protected override int Priority
        {
            get
            {
                return 10;
            }
        }

        public static void Add(string recFileName)
        {
            if (recFileName == null) return;
            // FindFile can return null, which the overload below ignores.
            Add(ProjectService.FindFile(recFileName));
        }

        public static void Add(FileProjectItem recFpi)
        {
            if (recFpi == null) return;
            Add(new UnresolvedRepoReferenceTask(recFpi,
                                                $"The repository reference for recording '{Path.GetFileName(recFpi.FileName)}' is unresolved."));
        }

        public static void RemoveAll()
        {
            try
            {
                SharpdevelopTasks.Tasks.OfType<UnresolvedRepoReferenceTask>().ForAll(SharpdevelopTasks.Remove);
            }
            // do not crash when task can't be removed
            catch(System.Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        public override void JumpToPosition()
        {
            // Nothing happens unless resolution returns OK.
            if (this.recFpi != null && RepositoryReferenceResolver.Instance.TryResolve(this.recFpi, true) == ResolveResult.OK)
            {
                // false: a closed recording is not opened; only a view that is open but not loaded
                // is reloaded.
                var recView = OpenRecorderView(false);
                if (recView != null && !recView.IsLoaded && recView.PrimaryFile != null)
                    recView.PrimaryFile.ReloadFromDisk();
            }
        }
    }
}
