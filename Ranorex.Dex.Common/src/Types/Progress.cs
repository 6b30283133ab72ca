/*
 * Delivers progress values and error reports to callbacks on the synchronization context captured
 * at construction. Report and ReportError only queue work through Post; the cached InvokeHandlers
 * and InvokeErrorHandlers callbacks then run the handler delegates and the ProgressChanged event
 * on that context. With the parameterless constructor only ProgressChanged is served, since both
 * handlers stay null.
 */
using System;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Common.Types
{
  /// <summary>
  /// Provides an ITaskProgress&lt;T&gt; that invokes callbacks for each reported progress value.
  /// </summary>
  public sealed class Progress<T> : ITaskProgress<T>
  {
    /// <summary>
    /// Fallback when the constructing thread has no context; the base SynchronizationContext posts
    /// to the thread pool, so callbacks then run on pool threads in no guaranteed order.
    /// </summary>
    private static readonly SynchronizationContext DefaultContext =
        new SynchronizationContext();

    private readonly SynchronizationContext synchronizationContext;
    private readonly Action<T> handler;
    private readonly Action<string, Exception> errorhandler;

    private readonly SendOrPostCallback invokeHandlers;
    private readonly SendOrPostCallback invokeErrorHandlers;

    /// <summary>
    /// Post carries a single state object, so message and exception travel together in this holder.
    /// </summary>
    private class ErrorData
    {
      public string Message { get; set; }
      public Exception Exception { get; set; }
    }

    public delegate void EventHandler<TEventArgs>(object sender, TEventArgs e);

    public event EventHandler<T> ProgressChanged;


    [SuppressMessage("Microsoft.Reliability",
        "CA2000:Dispose objects before losing scope",
        Justification = "Null is allowed by design.  The " +
            "Progress<T> therefore can not easily maintain " +
            "an appropriate lifetime for SynchronizationContext.")]
    public Progress()
    {
      this.synchronizationContext = SynchronizationContext.Current ??
          Progress<T>.DefaultContext;
      // Method-group conversions happen once here instead of on every Post.
      invokeHandlers = InvokeHandlers;
      invokeErrorHandlers = InvokeErrorHandlers;
    }

    public Progress(Action<T> handler, Action<string, Exception> errorHandler) : 
      this()
    {
      this.handler = handler.CheckNotNull("handler");
      this.errorhandler = errorHandler.CheckNotNull("errorHandler");
    }
    

    public void Report(T value)
    {
      // With no handler and no subscriber the value is dropped rather than queued.
      if(handler != null || ProgressChanged != null)
        synchronizationContext.Post(invokeHandlers, value);
    }

    /// <summary>
    /// Report an error
    /// </summary>
    public void ReportError(string msg, Exception e)
    {
      if (errorhandler != null)
        this.synchronizationContext.Post(
          invokeErrorHandlers, 
          new ErrorData
          {
            Exception = e,
            Message = msg,
          });
    }

    private void InvokeErrorHandlers(object state)
    {
      var errorData = (ErrorData)state;

      if (errorhandler != null)
        errorhandler(errorData.Message, errorData.Exception);
    }

    private void InvokeHandlers(object state)
    {
      T value = (T)state;

      if(handler != null)
        handler(value);

      // Copying the event to a local keeps a concurrent unsubscribe between the null check and the
      // call from invoking null.
      EventHandler<T> changed = ProgressChanged; 
      if(changed != null)
        changed(this, value);
    }
  }
}
