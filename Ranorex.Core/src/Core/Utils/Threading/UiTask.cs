/*
 * Runs a function through an AsyncTask and delivers its result or exception to a WinForms
 * control's thread. Callers build it with Create, Do, Succeeded and Failed, then call Start. Each
 * setter only stores a delegate, so they can be called in any order before Start.
 */
using System;
using System.Windows.Forms;

using NLog;

namespace Ranorex.Core.Utils.Threading
{
    internal sealed class UiTask<T>
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly Control control;
        private readonly AsyncTask task;

        private UiTask(Control control)
        {
            // The handler reads OnFailed when it runs, so a callback set later with Failed is the
            // one used. It calls that callback directly, not through the control.
            task = AsyncTask.Create()
                .Failed(e =>
                {
                    OnFailed(e);
                });

            this.control = control;
            // No-op defaults let Start invoke callbacks that were never set.
            OnSuccess = _ => { };
            OnFailed = _ => { };
        }

        public Action<T> OnSuccess
        {
            get; set;
        }

        public Action<Exception> OnFailed
        {
            get; set;
        }

        public Func<T> Task
        {
            get; set;
        }

        public static UiTask<T> Create(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            return new UiTask<T>(control);
        }

        public UiTask<T> Succeeded(Action<T> success)
        {
            OnSuccess = success;
            return this;
        }

        public UiTask<T> Do(Func<T> task)
        {
            Task = task;
            return this;
        }

        public UiTask<T> Failed(Action<Exception> failed)
        {
            OnFailed = failed;
            return this;
        }

        public void Cancel()
        {
            task.Cancel();
        }

        public void Start()
        {
            task.Do(() =>
            {
                try
                {
                    // Task runs before the cancel check, so Cancel doesn't stop it; it only
                    // suppresses the success callback.
                    T result = Task();

                    if (task.WasCanceled)
                    {
                        return;
                    }

                    Invoke(OnSuccess, result);
                }
                catch (Exception e)
                {
                    // Catches only exceptions from Task and the cancel check, since Invoke logs
                    // its own failures; this runs even after Cancel.
                    Invoke(OnFailed, e);
                }
            }).Start();
        }

        private void Invoke(Action<T> action, T arg)
        {
            try
            {
                // Control.Invoke runs the callback on the control's thread and waits for it. An
                // error there, such as from a disposed control, is logged and not passed on.
                control.Invoke(action, arg);
            }
            catch (Exception e)
            {
                logger.Warn(e, string.Format("UiTask({0}) failed to invoke callback", control.Name));
            }
        }

        private void Invoke(Action<Exception> action, Exception arg)
        {
            try
            {
                control.Invoke(action, arg);
            }
            catch (Exception e)
            {
                logger.Warn(e, string.Format("UiTask({0}) failed to invoke callback", control.Name));
            }
        }

        private void Invoke(Action action)
        {
            try
            {
                control.Invoke(action);
            }
            catch (Exception e)
            {
                logger.Warn(e, string.Format("UiTask({0}) failed to invoke callback", control.Name));
            }
        }
    }
}
