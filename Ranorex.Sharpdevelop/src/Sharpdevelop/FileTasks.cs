/*
 * Task-list entries tied to a file, built on SharpDevelop's Task and TaskService. FileTaskBase
 * keeps the exception and a warned flag, and replaces tasks of the same exact type and file by a
 * priority rule. Whenever a task nobody was warned about yet exists, it shows the error list pad.
 * On a jump it shows error details, then opens the file's recorder view and lists its record item
 * validation messages. FileErrorTask formats general file errors, InvalidRecordItemTask mirrors a
 * record table's validation results, and static helpers remove tasks by type or file.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Libs;
using SharpDevelopTaskService = ICSharpCode.SharpDevelop.TaskService;
using ICSharpCode.SharpDevelop.Project;
using LoggingService = ICSharpCode.Core.LoggingService;
using ICSharpCode.SharpDevelop;
using Path = System.IO.Path;
using FileUtility = ICSharpCode.Core.FileUtility;
using ICSharpCodeFileName = ICSharpCode.Core.FileName;
using Ranorex.Common.Extensions;
using WorkbenchSingleton = ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton;
using MessageService = ICSharpCode.Core.MessageService;
using Ranorex.Core.Validation;
using ICSharpCode.Core;
using Ranorex.Core.Recorder;
using Ranorex.Addins;

namespace Ranorex.Sharpdevelop
{
    public abstract class FileTaskBase : Task
    {
        /// <summary>
        /// Used by Add: a new task replaces an existing one of the same exact type and file unless
        /// its priority is lower. The overrides shown return constants, so an equal priority means
        /// the new task wins.
        /// </summary>
        protected abstract int Priority { get; }

        /// <summary>
        /// Column and line -1 mean no position inside the file.
        /// </summary>
        public FileTaskBase(string fileName, string description, Exception error)
            : this(fileName, description, error, -1, -1)
        {
        }

        public FileTaskBase(string fileName, string description, Exception error, int column, int line)
            : this(fileName, description, error, column, line, TaskType.Error)
        {
        }

        public FileTaskBase(string fileName, string description, Exception error, int column, int line, TaskType taskType)
        : base(ICSharpCodeFileName.Create(fileName), description, column, line, taskType)
        {
            this.UserWarned = false;
            this.Error = error;
        }

        static void SetErrorListPadToShowErrors()
        {
            // Marshals to the UI thread asynchronously, so the caller does not wait for the pad.
            if (WorkbenchSingleton.InvokeRequired)
            {
                WorkbenchSingleton.SafeThreadAsyncCall(SetErrorListPadToShowErrors);
                return;
            }

            // When the error list pad is not registered, nothing happens.
            var errorListPadDescriptor = WorkbenchSingleton.Workbench.GetPad(typeof(ErrorListPad));
            if (errorListPadDescriptor != null)
            {
                ((ErrorListPad)errorListPadDescriptor.PadContent).ShowErrors = true;
            }
        }

        /// <summary>
        /// Returns true, if any file error exists.
        /// </summary>
        public static bool ErrorsExist
        {
            get
            {
                // A cheap count check comes first; it also counts errors that are not file tasks,
                // which is why the list is still scanned for FileTaskBase errors.
                if (SharpDevelopTaskService.GetCount(TaskType.Error) > 0)
                {
                    return SharpDevelopTaskService.Tasks.OfType<FileTaskBase>().Any(t => t.TaskType == TaskType.Error);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the corresponding exception to the error, if existent.
        /// </summary>
        public Exception Error
        {
            get;
        }

        /// <summary>
        /// Returns true, if user has already been warned about this file.
        /// </summary>
        public bool UserWarned
        {
            get;
            set;
        }

        /// <summary>
        /// Removes errors of given type and file name from tasklist.
        /// </summary>
        public static void Remove<T>(string fileName) where T : FileTaskBase
        {
            try
            {
                // File names are compared with FileUtility.IsEqualFileName rather than plain
                // string equality.
                SharpDevelopTaskService.Tasks
                            .OfType<T>()
                            .Where(t => FileUtility.IsEqualFileName(t.FileName.ToString(), fileName))
                            .ForAll(SharpDevelopTaskService.Remove);
            }
            // do not crash when task can't be removed
            catch(System.Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// Warns the user of all errors found in the current tasklist,
        /// by showing it.
        /// </summary>
        public static void WarnUserAboutErrors()
        {
            try
            {
                bool errorsFound = false;

                // Every file task is marked as warned, but errorsFound is set only by one not seen
                // before, so the pad is shown once for each new task.
                foreach (var task in SharpDevelopTaskService.Tasks)
                {
                    var fileTask = task as FileTaskBase;
                    if (fileTask is not null)
                    {
                        if (!fileTask.UserWarned)
                        {
                            errorsFound = true;
                        }
                        fileTask.UserWarned = true;
                    }
                }

                if (errorsFound)
                {
                    SetErrorListPadToShowErrors();
                }
            }
            // do not crash
            catch (System.Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        #region implemented abstract methods

        public override void JumpToPosition()
        {
            // Error details are shown only when an exception is attached and the user agrees.
            if (Error != null && MessageService.AskQuestion("This item has extended error information. Would you like to view the error details?"))
            {
                string extendedExceptionMessage;
                string msg = "Error Details for file '" + (string)this.FileName + "':\r\n" +
                             ExceptionHelper.PrettyExceptionToString(Error, out extendedExceptionMessage);
                MessageService.ShowError(msg);
            }

            // A task whose file no longer exists is removed from the list instead.
            if (File.Exists(this.FileName))
            {
                var item = ProjectService.FindFile((string)this.FileName);
                // For recordings, resolving the repository reference is tried before the view
                // opens.
                if (item != null && item.IsRecording)
                    RepositoryReferenceResolver.Instance.TryResolve(item, true);

                var recView = OpenRecorderView();

                if (recView != null)
                {
                    // A loaded view gets its record item tasks at once; otherwise the work is
                    // deferred to its Loaded event, unless the view is already going away.
                    if (recView.IsLoaded)
                        AddAndJumpToRecordItemTasks(recView);
                    else if (!recView.DisposedOrDisposing)
                        recView.Loaded += recView_Loaded;
                }
            }
            else
                SharpDevelopTaskService.Remove(this);
        }
        #endregion

        internal RecorderPrimaryViewContent OpenRecorderView(bool openIfWasClosed = true)
        {
            // With openIfWasClosed false, a closed file is not opened and null is returned.
            var wasOpen = FileService.IsOpen(FileName);
            if (!wasOpen && openIfWasClosed)
                return FileService.OpenFile(FileName, true) as RecorderPrimaryViewContent;
            else if (wasOpen)
            {
                // HACK: Sometimes OpenFile gives back the panel instead of the view. We have to close it
                // to get the proper recorderview when trying to open it again
                var result = FileService.OpenFile(FileName, true);
                if (result == null)
                    return null;

                var recView = result as RecorderPrimaryViewContent;

                if (recView == null)
                {
                    result.WorkbenchWindow.CloseWindow(true);
                    // The reopened result can still be null if it is not a recorder view.
                    return FileService.OpenFile(FileName, true) as RecorderPrimaryViewContent;
                }
                return recView;
            }
            else
                return null;
        }

        protected static void Add<T>(T task) where T : FileTaskBase
        {
            // OfExactType ignores subclasses, so tasks of different types for the same file
            // coexist.
            var existing = SharpDevelopTaskService.Tasks.OfExactType<T>().FirstOrDefault(ft => ft.FileName == task.FileName);
            if (existing != null)
            {
                if (task.Priority < existing.Priority)
                {
                    return;
                }
                SharpDevelopTaskService.Remove(existing);
            }

            SharpDevelopTaskService.Add(task);

            // Every added task is logged at error level, warnings included.
            LoggingService.Error(task);
            // Showing the pad here means adding any new task brings the error list up.
            WarnUserAboutErrors();
        }

        /// <summary>
        /// Open the corresponding file, add all record item tasks, and jump to the first one.
        /// </summary>
        static void AddAndJumpToRecordItemTasks(RecorderPrimaryViewContent recView)
        {
            if (recView != null && !recView.IsDisposed && recView.IsLoaded)
            {
                // AddRecordItemTasks replaces the file's earlier record item tasks before the
                // jump.
                InvalidRecordItemTask.AddRecordItemTasks(recView.RecordTable);
                InvalidRecordItemTask.JumpToFirst();
            }
        }

        static void recView_Loaded(object sender, EventArgs e)
        {
            var recView = (RecorderPrimaryViewContent)sender;
            // Unsubscribing first makes the handler run only once per view.
            recView.Loaded -= recView_Loaded;
            AddAndJumpToRecordItemTasks(recView);
        }
    }

    /// <summary>
    /// In case of file errors occuring while working in the IDE,
    /// a tasklist entry can be opened for user information.
    /// </summary>
    public class FileErrorTask : FileTaskBase
    {
        public FileErrorTask(string fileName, string description, Exception error)
            : base(fileName, description, error)
        {
        }

        protected override int Priority { get { return 5; } }

        /// <summary>
        /// Add an error entry to the task list.
        /// </summary>
        /// <param name="fileName">The file the entry belongs to.</param>
        /// <param name="msg">The error message.</param>
        /// <param name="ex">The corresponding Exception object.</param>
        public static void AddFileError(string fileName, string msg, Exception ex = null)
        {
            // msg is a format string with {0} for the file name and {1} for the full exception
            // message; a null file name becomes empty in both the text and the task.
            msg = string.Format(msg, fileName ?? string.Empty, ExceptionHelper.GetExceptionFullMessage(ex));
            Add(new FileErrorTask(fileName ?? string.Empty, msg, ex));
        }

        public static void AddFileUpdateCodeError(string fileName, Exception ex, string extendedMessage = null)
        {
            string message = "Failed to update code for '{0}'.";
            // Braces in the extended message are doubled so string.Format keeps them literal; for
            // example, "{x}" stays "{x}" instead of being read as a placeholder.
            if (extendedMessage != null) message += " " + extendedMessage.Replace("{", "{{").Replace("}", "}}");
            // The {1} slot is added only when there is an exception. With file "a.rxrec" and an
            // exception, the text is "Failed to update code for 'a.rxrec'." followed by the
            // exception message.
            if (ex != null) message += " {1}";

            AddFileError(fileName, message, ex);
        }

        /// <summary>
        /// Removes all errors from the tasklist.
        /// </summary>
        public static void RemoveAll()
        {
            try
            {
                // OfType also matches subclasses of FileErrorTask.
                SharpDevelopTaskService.Tasks.OfType<FileErrorTask>().ForAll(SharpDevelopTaskService.Remove);
            }
            // do not crash when task can't be removed
            catch(System.Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
    }

    public class InvalidRecordItemTask : FileTaskBase
    {
        /// <summary>
        /// Index of the record item to select when the task is activated.
        /// </summary>
        readonly int linkIndex;

        /// <summary>
        /// The error flag chooses Error or Warning type; there is never an exception, and the
        /// column is -1.
        /// </summary>
        public InvalidRecordItemTask(string filename, int linkIndex, string description, int line, bool error)
            : base(filename, description, null, -1, line, error ? TaskType.Error : TaskType.Warning)
        {
            this.linkIndex = linkIndex;
        }

        protected override int Priority { get { return 7; } }

        public override void JumpToPosition()
        {
            var recView = OpenRecorderView();
            if (recView != null && recView.ItemRecorder != null)
                recView.ItemRecorder.FocusAndSelectRecordingItem(linkIndex);
        }

        internal static void JumpToFirst()
        {
            // Jumps to the first InvalidRecordItemTask in task-list order, if any.
            foreach(Task task in SharpDevelopTaskService.Tasks)
                if (task is InvalidRecordItemTask)
                {
                    task.JumpToPosition();
                    return;
                }
        }

        internal static IEnumerable<Task> CreateTasks(RecordTable rt)
        {
            var ret = new List<Task>();
            foreach (var msg in rt.ValidationResult.All)
            {
                // The message's display index is used as the task's line.
                int line = msg.DisplayIndex;
                bool error = msg.Level == MessageLevel.Error;
                Task task = new InvalidRecordItemTask(rt.FileName, msg.LinkIndex, msg.DisplayMessage, line, error);
                ret.Add(task);
            }
            return ret;
        }

        internal static IList<Task> AddRecordItemTasks(RecordTable rt)
        {
            // Off the UI thread, the call is repeated synchronously on the UI thread and that
            // result is returned.
            if (WorkbenchSingleton.InvokeRequired)
                return WorkbenchSingleton.SafeThreadFunction(AddRecordItemTasks, rt);

#pragma warning disable RECS0157 // This invocation is not thread safe.
            var ret = new List<Task>();
            // Old tasks for this file are removed first, so repeated calls do not pile up
            // duplicates.
            FileTaskBase.Remove<InvalidRecordItemTask>(rt.FileName);
            // InUpdate marks the bulk add and is reset in finally, even if creating the tasks
            // throws.
            SharpDevelopTaskService.InUpdate = true;
            try
            {
                ret.AddRange(CreateTasks(rt));
                SharpDevelopTaskService.AddRange(ret);
            }
            finally
            {
                SharpDevelopTaskService.InUpdate = false;
            }
            return ret;
#pragma warning restore RECS0157
        }

        /// <summary>
        /// Clears only the warnings of recording item tasks
        /// </summary>
        internal static void ClearWarnings()
        {
            // Only warnings are removed; record item errors stay in the list.
            using(SharpDevelopTaskService.GetInUpdateScope())
                SharpDevelopTaskService.Tasks.OfType<InvalidRecordItemTask>().Where(t => t.TaskType == TaskType.Warning).ForAll(SharpDevelopTaskService.Remove);
        }
    }
}
