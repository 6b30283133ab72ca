// Stand-in of the IDE framework's status bar (ICSharpCode.SharpDevelop, not served): prints its messages and the
// progress of its monitors; the notification control is the fork's status-bar button (a plain WPF control here).
using System;
using System.Threading;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class SdStatusBar
    {
        object notificationControl;
        int runningMonitors;

        public void SetMessage(string message)
        {
            SetMessage(message, false);
        }

        public void SetMessage(string message, bool highlighted)
        {
            // Messages are only written to the console here, whereas SharpDevelop shows them in
            // its status bar and highlights the highlighted ones.
            Console.WriteLine((highlighted ? "[status!] " : "[status] ") + message);
        }

        public void SetReadyMessage()
        {
            SetMessage("Ready");
        }

        /// <summary>True while a progress monitor of the status bar is not disposed.</summary>
        public bool InProgress => runningMonitors > 0;

        public IProgressMonitor CreateProgressMonitor()
        {
            Interlocked.Increment(ref runningMonitors);
            return new StatusBarProgressMonitor(this);
        }

        public System.Windows.Controls.ContentControl GetNotificationControl()
        {
            if (notificationControl == null)
            {
                notificationControl = new System.Windows.Controls.ContentControl();
            }
            return (System.Windows.Controls.ContentControl)notificationControl;
        }

        sealed class StatusBarProgressMonitor : IProgressMonitor
        {
            readonly SdStatusBar statusBar;
            readonly CancellationTokenSource cancellation = new CancellationTokenSource();
            string taskName;
            bool disposed;

            public StatusBarProgressMonitor(SdStatusBar statusBar)
            {
                this.statusBar = statusBar;
            }

            public double Progress { get; set; }

            public string TaskName
            {
                get => taskName;
                set
                {
                    taskName = value;
                    if (value != null)
                    {
                        statusBar.SetMessage(value);
                    }
                }
            }

            public CancellationToken CancellationToken => cancellation.Token;

            /// <summary>
            /// The work amount is ignored here: the sub task is a separate monitor counted on the
            /// status bar, whereas in SharpDevelop its progress counts toward its parent's.
            /// </summary>
            public IProgressMonitor CreateSubTask(double workAmount)
            {
                return statusBar.CreateProgressMonitor();
            }

            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    Interlocked.Decrement(ref statusBar.runningMonitors);
                }
            }
        }
    }
}
