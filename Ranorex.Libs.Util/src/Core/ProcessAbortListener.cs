/*
 * Lets one process ask another, or itself, to abort through a pair of named, process-id-keyed
 * events. A background listener thread waits on the abort event. When it is signaled, the listener
 * calls each Aborted handler, aborts the registered key thread and main thread, and then sets the
 * handled event. The requester waits on that handled event. The listener starts lazily on the
 * first subscription or thread registration, and the shared lock guards the registered threads.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using NLog;

namespace Ranorex.Core {
  public static class ProcessAbortListener {
    internal const string AbortListenerThreadName = "ProcessAbortListener";

    static readonly Logger nLogger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The target process id is appended to the name, so process 1234 uses
    /// "ProcessAbortEvent:1234".
    /// </summary>
    const string AbortEventName = "ProcessAbortEvent:";
    const string AbortHandledEventName = "ProcessAbortHandledEvent:";
    static Thread AbortListenerThread;
    static readonly object synchLock = new object();
    static bool initialized = false;
    /// <summary>
    /// Only the first registered main thread is kept.
    /// </summary>
    static Thread mainThreadToAbort = null;
    /// <summary>
    /// A later registration replaces this thread.
    /// </summary>
    static Thread abortKeyThreadToAbort = null;

    /// <summary>
    /// Subscribing starts the listener if it is not running. Unsubscribing does not stop it.
    /// </summary>
    public static event EventHandler Aborted {
      add {
        Initialize ();
        aborted += value;
      }
      remove {
        aborted -= value;
      }
    }
    static event EventHandler aborted;

    public static void AbortingProcess( int targetProcessId, TimeSpan timeout, out bool timedOut )
    {
      timedOut = false;
      EventWaitHandle abortEvent, abortHandledEvent;
      GetAbortEvents (out abortEvent, out abortHandledEvent, targetProcessId);
      // Nothing is signaled when either event cannot be opened, or when the handled event is
      // already set because the abort was already processed.
      if (abortEvent != null && abortHandledEvent != null && !abortHandledEvent.WaitOne(0)) {
        abortEvent.Set ();
        // timedOut is true only if the listener does not set the handled event within the timeout.
        timedOut = !abortHandledEvent.WaitOne (timeout);
      }
    }

    internal static void RegisterAbortKeyThread(Thread threadToAbort)
    {
      lock (synchLock) {
        Initialize ();
        abortKeyThreadToAbort = threadToAbort;
      }
    }

    internal static void RegisterMainThread ()
    {
      lock (synchLock) {
        Initialize ();
        if (mainThreadToAbort != null)
          return;

        mainThreadToAbort = Thread.CurrentThread;
      }
    }

    static void HandleAbort ()
    {
      Thread mainThread;
      Thread keyThread;
      lock (synchLock) {
        mainThread = mainThreadToAbort;
        keyThread = abortKeyThreadToAbort;
      }

      // When both registrations point to the same thread, it is aborted only once, with the
      // listener state.
      if (keyThread != mainThread)
        AbortThread (keyThread, ProcessAbort.Keyboard);

      AbortThread (mainThread, ProcessAbort.ProcessAbortListener);
    }

    static void AbortThread (Thread threadToAbort, ProcessAbort abortType)
    {
      try {
        // The ProcessAbort value becomes the exception state that IsUserAbortException inspects.
        // An unregistered (null) thread is skipped.
        threadToAbort?.Abort (abortType);
      }
      catch (Exception ex) {
        nLogger.Warn (() => "Failed to abort thread on Abort. " + ex);
      }
    }

    /// <summary>
    /// Walks the InnerException chain. It returns true for the first ThreadAbortException whose
    /// state is a ProcessAbort other than None.
    /// </summary>
    internal static bool IsUserAbortException (Exception ex)
    {
      var exception = ex;
      while (exception != null) {
        if (exception is ThreadAbortException) {
          var threadAbortException = (ThreadAbortException)exception;
          if (threadAbortException.ExceptionState is ProcessAbort) {
            var processAbort = (ProcessAbort)threadAbortException.ExceptionState;
            if (processAbort != ProcessAbort.None)
              return true;
          }
        }
        exception = exception.InnerException;
      }
      return false;
    }

    static void Initialize ()
    {
      lock (synchLock) {
        if (!initialized) {
          try {
            // Starting ProcessAbortListener thread
            AbortListenerThread = new Thread (new ThreadStart (AbortListener));
            AbortListenerThread.SetApartmentState (ApartmentState.STA);
            AbortListenerThread.IsBackground = true;
            AbortListenerThread.Name = AbortListenerThreadName;
            AbortListenerThread.Start ();
            // The flag is set only after Start succeeds, so a failed start is retried on the next
            // call.
            initialized = true;
          }
          catch (Exception ex) {
            nLogger.Error (() => "Error during report abort listener initialization: " + ex);
          }
        }
      }
    }

    /// <summary>
    /// Both handles come out null on any failure, even when only the second open fails.
    /// </summary>
    internal static void GetAbortEvents (out EventWaitHandle abortEvent, out EventWaitHandle abortHandledEvent, int targetProcessId)
    {
      try {
        abortEvent = EventWaitHandle.OpenExisting (AbortEventName + targetProcessId.ToString ());
        abortHandledEvent = EventWaitHandle.OpenExisting (AbortHandledEventName + targetProcessId.ToString ());
      }
      catch (Exception ex) {
        // if the event doesn't exist, it's not an error, but means that the client process has no events tu use and can not be aborted this way
        if (!(ex is WaitHandleCannotBeOpenedException))
          nLogger.Error (() => "Error getting save report with user abort: " + ex);

        abortEvent = null;
        abortHandledEvent = null;
      }
    }

    internal static void AbortingProcess ()
    {
      bool timedOut;
      // A timeout of -1 ms waits without limit, so this blocks until the process's own listener
      // finishes handling.
      AbortingProcess (Process.GetCurrentProcess ().Id, TimeSpan.FromMilliseconds (-1), out timedOut);
    }

    static void AbortListener ()
    {
      try {
        var currentProcess = Process.GetCurrentProcess ();
        // Manual-reset events stay signaled once set, so later WaitOne(0) checks still see the
        // state.
        var abortEvent = new EventWaitHandle (false, EventResetMode.ManualReset, AbortEventName + currentProcess.Id.ToString ());
        var abortHandledEvent = new EventWaitHandle (false, EventResetMode.ManualReset, AbortHandledEventName + currentProcess.Id.ToString ());
        // Blocks with no timeout until some process sets the abort event.
        if (abortEvent.WaitOne ()) {
          // Event catched, trigger all the Aborted handlers
          var abortedHandler = aborted;
          if (abortedHandler != null) {
            // Each handler is called separately so that one throwing handler does not skip the
            // others.
            foreach (EventHandler handler in abortedHandler.GetInvocationList ()) {
              try {
                handler (null, EventArgs.Empty);
              }
              catch (Exception ex) {
                nLogger.Error (() => "Error calling abort handler: " + ex);
              }
              // Remove the abort handler from the event that it doesn't block DI
              Aborted -= handler;
            }
          }

          // Threads are aborted only after every handler has run, and the handled event is set
          // last.
          HandleAbort ();

          // Event ready
          abortHandledEvent.Set ();
        }
        abortHandledEvent.Close ();
        abortEvent.Close ();
        // Clearing the flag lets a later subscription or registration start a fresh listener.
        initialized = false;
      }
      catch (Exception ex) {
        nLogger.Error (() => "Error during report user abort cleanup: " + ex);
      }
    }
  }
}
