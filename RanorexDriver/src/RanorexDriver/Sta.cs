/*
 * Runs delegates on one dedicated STA thread that has a Windows Forms message loop, so UI
 * automation calls from any request thread are marshalled there. Initialize starts the worker and
 * blocks until the worker has created a hidden message-only control. Call then uses that control's
 * Invoke to run each delegate synchronously on the worker and return its result or exception,
 * resetting ApiContext first. Dispose ends the message loop and resets the static state so
 * Initialize can run again.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Ranorex.SharedWeb.ObroNix.Web.WebApi;

namespace RanorexDriver
{
    public static class Sta
    {
        [DllImport("user32.dll")]
        static extern nint SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// The Win32 HWND_MESSAGE value. Parenting the control to it makes a message-only window
        /// that is never shown.
        /// </summary>
        const int HwndMessage = -3;

        static bool initialized = false;
        static Thread staWorker;
        static Control invoker;
        static ApplicationContext appCtx;
        static AutoResetEvent workerStartedEvent = new AutoResetEvent(false);

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }

            staWorker = new Thread(StaWorker)
            {
                Name = "RanorexDriver_STAWorker",
                IsBackground = true
            };
            staWorker.SetApartmentState(ApartmentState.STA);
            staWorker.Start();
            // Blocks until StaWorker has created the control, so invoker is usable before
            // initialized becomes true.
            workerStartedEvent.WaitOne(); // wait for MTA-STA process to be ready
            initialized = true;
        }

        public static T Call<T>(Func<T> func)
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Rx must be initialized first.");
            }

            // Control.Invoke blocks the caller until the delegate finishes and rethrows any
            // exception it raises.
            return (T)invoker.Invoke(new Func<T>(() =>
            {
                ApiContext.Clear();
                return func();
            }));
        }

        public static void Call(Action func)
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Rx must be initialized first.");
            }

            invoker.Invoke(new Action(() =>
            {
                ApiContext.Clear();
                func();
            }));
        }

        public static void Dispose()
        {
            if (!initialized)
            {
                return;
            }

            //post quit message to message loop
            appCtx.ExitThread();
            // Waits at most 3 seconds for the loop to end. The fields are cleared whether or not
            // the thread has exited.
            staWorker.Join(3000);
            staWorker = null;
            invoker = null;
            appCtx = null;
            initialized = false;
        }

        static void StaWorker()
        {
            invoker = new Control("RanorexDriver_MessageWindow");
            invoker.CreateControl();
            SetParent(invoker.Handle, new IntPtr(HwndMessage));
            workerStartedEvent.Set(); // signal main thread, worker is done 

            // Enter the Windows Forms message loop
            appCtx = new ApplicationContext();
            // Blocks here, pumping messages and running invoked delegates, until Dispose calls
            // ExitThread.
            Application.Run(appCtx);
            invoker.Dispose();
        }
    }
}
