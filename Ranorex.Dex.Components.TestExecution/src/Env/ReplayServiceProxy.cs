using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Remoting;
using Ranorex.Common.Types;
using static Ranorex.Core.IpcRemotingService;
using Ranorex.Core.Recorder;

namespace Ranorex.Dex.Components.TestExecution.Env
{
  /// <summary>
  /// Proxy, which creates and handles the .NET remoting proxy for the remote replay service instance
  /// hosted in the test process.
  /// </summary>
  internal sealed class ReplayServiceProxy : IReplayService, IPingable
  {
    /// <summary>
    /// Initializes the proxy with the specified test process ID.
    /// </summary>
    /// <param name="testProcessId">The PID of the test process.</param>
    public ReplayServiceProxy(int testProcessId)
    {
      this.testProcessId = testProcessId;
    }

    /// <summary>
    /// <see cref="IReplayService.Stop" />
    /// </summary>
    public void Stop()
    {
      try {
        OptCombinators.Map(CreateProxy(), p => p.Stop());
      }
      catch (RemotingException e) {
        // The exited test process is recognised only by this exact message text, so any other
        // RemotingException, including one with different wording, is rethrown.
        if (e.Message.Contains("The pipe has been ended.")) {
          // abort call if test process exited already
          return;
        }

        throw;
      }
    }

    /// <summary>
    /// <see cref="IReplayService.GetCurrentState" />
    /// </summary>
    public string GetCurrentState()
    {
      try {
        return OptCombinators.Map(CreateProxy(), p => p.GetCurrentState())
                             .UnwrapOr(null);
      }
      catch (RemotingException e) {
        if (e.Message.Contains("The pipe has been ended.")) {
          // abort call if test process exited already
          return null;
        }

        throw;
      }
    }

    /// <summary>
    /// <see cref="IReplayService.GetCurrentExeState" />
    /// </summary>
    public string GetCurrentExeState()
    {
      try {
        // When no replay service is registered for the PID, the result is an empty string here but
        // null from GetCurrentState.
        return OptCombinators.Map(CreateProxy(), p => p.GetCurrentExeState())
                             .UnwrapOr(string.Empty);
      }
      catch (RemotingException e) {
        if (e.Message.Contains("The pipe has been ended.")) {
          // abort call if test process exited already
          return null;
        }

        throw;
      }
      catch {
        // Any failure other than a remoting exception with that message yields an empty string,
        // whereas a pipe that has ended yields null, so callers see two different values for "no
        // state".
        return "";
      }
    }

    /// <summary>
    /// <see cref="IReplayService.Pause" />
    /// </summary>
    public void Pause()
    {
      try {
        OptCombinators.Map(CreateProxy(), p => p.Pause());
      }
      catch (RemotingException e) {
        if (e.Message.Contains("The pipe has been ended.")) {
          // abort call if test process exited already
          return;
        }

        throw;
      }
    }

    /// <summary>
    /// <see cref="IReplayService.Resume" />
    /// </summary>
    public void Resume()
    {
      try {
        OptCombinators.Map(CreateProxy(), p => p.Resume());
      }
      catch (RemotingException e) {
        if (e.Message.Contains("The pipe has been ended.")) {
          // abort call if test process exited already
          return;
        }

        throw;
      }
    }

    /// <summary>
    /// Ping is not supported and throws a <see cref="NotSupportedException" />.
    /// </summary>
    public void Ping()
    {
      throw new NotSupportedException();
    }

    private Opt<IReplayService> CreateProxy()
    {
      // The endpoint is looked up again on every call, so each operation reflects whether the test
      // process is currently running.
      var rxIpcPipeName = RxIpcPipeName.Instance;

      var replayServiceEndpoint = rxIpcPipeName.FindReplayService(testProcessId);
      // No endpoint found for this PID makes every public call a no-op or a default value rather
      // than an error.
      if (!replayServiceEndpoint.HasValue) {
        return Opt<IReplayService>.None;
      }

      // Activator.GetObject only builds a transparent proxy and does not contact the endpoint, so
      // the Ping below is the first real remote call; if the service is gone it throws here,
      // inside the caller's try block.
      var delegateObject = (IReplayService)Activator.GetObject(
                             typeof(IReplayService),
                             replayServiceEndpoint.Value);

      // call Ping() to ensure that the remote replay service is available
      delegateObject.Ping();

      return Opt.From(delegateObject);
    }

    private readonly int testProcessId;
  }
}
