// Stand-in of the IDE framework's wait dialog (ICSharpCode.SharpDevelop, not served): a progress monitor that prints
// its task and progress; no dialog is shown.
using System;
using System.Threading;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public sealed class AsynchronousWaitDialog : IProgressMonitor
    {
        readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        string taskName;

        /// <summary>
        /// allowCancel is ignored here and no cancel button exists, so nothing ever cancels the
        /// token. SharpDevelop's dialog offers cancelling when it is allowed.
        /// </summary>
        AsynchronousWaitDialog(string titleName, bool allowCancel)
        {
            TaskName = titleName;
        }

        public static AsynchronousWaitDialog ShowWaitDialog(string titleName, bool allowCancel = false)
        {
            return new AsynchronousWaitDialog(StringParser.Parse(titleName), allowCancel);
        }

        public double Progress { get; set; }

        public string TaskName
        {
            get => taskName;
            set
            {
                taskName = value;
                LoggingService.Info("[wait] " + value);
            }
        }

        public CancellationToken CancellationToken => cancellation.Token;

        /// <summary>A part of this task: its own progress, this task's name and cancellation.</summary>
        public IProgressMonitor CreateSubTask(double workAmount) => new SubTask(this);

        /// <summary>
        /// A sub-task's progress is not added to the parent's, and workAmount is ignored.
        /// SharpDevelop's sub-tasks feed their share of work into the parent's progress.
        /// </summary>
        sealed class SubTask : IProgressMonitor
        {
            readonly AsynchronousWaitDialog parent;

            public SubTask(AsynchronousWaitDialog parent)
            {
                this.parent = parent;
            }

            public double Progress { get; set; }

            public string TaskName
            {
                get => parent.TaskName;
                set => parent.TaskName = value;
            }

            public CancellationToken CancellationToken => parent.CancellationToken;

            public IProgressMonitor CreateSubTask(double workAmount) => new SubTask(parent);

            public void Dispose()
            {
            }
        }

        public void Dispose()
        {
            cancellation.Dispose();
        }
    }
}
