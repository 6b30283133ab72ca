/*
 * Hands a replay runner's process launch to the IDE's Windows debugger and reports that process's
 * lifecycle back to the runner. Setting CurrentReplayRunner subscribes to the runner's start and
 * stop events and to the debugger's process-selected and stop events, after first detaching from
 * any previous runner. When the runner is about to start its process, the start is cancelled and
 * the debugger launches it, with or without debugging. The debugger's events then become started,
 * exited or failed-to-start notifications on the runner. When the replay stops, the compiled
 * target and its config copy are deleted and any errors are posted to the error list.
 */
using Ranorex.Core;
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Services;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using ICSharpCode.SharpDevelop.Debugging;
using NLog;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Core.Recorder;
using Ranorex.Libs;

namespace Ranorex.Sharpdevelop
{
  internal static class ReplayRunnerAttachDebuggerService
  {
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    private static object synchObject = new object();
    /// <summary>
    /// Cleared when a launch begins and set once the debugger selects a live process;
    /// debugger_DebugStopped uses it to tell a failed start from a normal exit.
    /// </summary>
    private static bool wasDebuggerStarted = false;

    public static ReplayRunnerBase CurrentReplayRunner
    {
      get
      {
        return replayRunner;
      }

      set
      {
        // Assigning the same runner again does nothing, so its handlers are never attached twice.
        if (replayRunner == value) return;

        // While a runner is still running, it can be replaced only by null; another runner is
        // rejected.
        if (value != null && replayRunner != null && replayRunner.Running)
        {
          throw new RanorexException("The current replay has not finished executing.");
        }

        if (replayRunner != null)
        {
          if (replayRunner.Running)
          {
            LoggingService.Error("CurrentReplayRunner: A new runner is being set and the current runner has " +
                                 "not finished executing.");
            // Reaching this point means the new value is null, so the running runner is told it
            // exited with code -1 before its handlers are detached.
            replayRunner.FireReplayProcessExited(-1);
          }
          UnregisterDebugger();
          replayRunner.ProcessStarting -= replayRunner_ProcessStarting;
          replayRunner.ProcessStarted -= replayRunner_ProcessStarted;
          replayRunner.ProcessStopping -= replayRunner_ProcessStopping;
          replayRunner.ReplayStopped -= replayRunner_ReplayStopped;
        }

        replayRunner = value;

        if (replayRunner != null)
        {
          RegisterDebugger();
          replayRunner.ProcessStarting += replayRunner_ProcessStarting;
          replayRunner.ProcessStarted += replayRunner_ProcessStarted;
          replayRunner.ProcessStopping += replayRunner_ProcessStopping;
          replayRunner.ReplayStopped += replayRunner_ReplayStopped;
        }
      }
    }

    private static ReplayRunnerBase replayRunner;

    /// <summary>
    /// The cast assumes the current debugger is a WindowsDebugger; registration and both launch
    /// paths rely on it.
    /// </summary>
    private static WindowsDebugger Debugger
    {
      get
      {
        return (WindowsDebugger)DebuggerService.CurrentDebugger;
      }
    }

    /// <summary>
    /// Copies the startup project's App.Config next to the given executable.
    /// </summary>
    internal static void CopyStartUpAppConfig(string targetExeName)
    {
        Solution solution = ProjectService.OpenSolution;
        if ( solution != null)
        {
         IProject startUpProject = solution.StartupProject;
         if ( startUpProject != null)
         {
          // Looks up app.config in the project directory; if the project has no such item, nothing
          // is copied.
          FileProjectItem appConfig = startUpProject.FindFile(Path.Combine(startUpProject.Directory, "app.config"));

          string targetAppConfig = targetExeName + StringTools.AppConfigSuffix;
          // Clearing the read-only flag first lets File.Copy overwrite an existing config, and the
          // second call clears a flag the copy may keep from its source.
          TryEnsureWritable(targetAppConfig);
          try
          {
            if (appConfig != null)
              File.Copy(appConfig.FileName, targetAppConfig, true);
          }
          catch (Exception ex)
          {
            LoggingService.Error(ex);
          }
          TryEnsureWritable(targetAppConfig);
         }
        }
    }

    /// <summary>
    /// Returns true when the file is missing or is writable afterwards, and false only when reading
    /// or changing the attribute threw, with the error logged.
    /// </summary>
    internal static bool TryEnsureWritable(String filename)
    {
      try
      {
        if (!File.Exists(filename))
        {
          return true;
        }
        var info = new FileInfo(filename);
        if (info.IsReadOnly)
        {
          info.IsReadOnly = false;
        }
        return true;
      }
      catch (Exception e)
      {
        LoggingService.Error(e);
        return false;
      }
    }

    private static void RegisterDebugger()
    {
      var debugger = Debugger;
      debugger.ProcessSelected += debugger_ProcessSelected;
      debugger.DebugStopped += debugger_DebugStopped;
      debugger.RunDetachedStopped += Debugger_RunDetachedStopped;
    }

    private static void UnregisterDebugger()
    {
      var debugger = Debugger;
      debugger.ProcessSelected -= debugger_ProcessSelected;
      debugger.DebugStopped -= debugger_DebugStopped;
      debugger.RunDetachedStopped -= Debugger_RunDetachedStopped;
    }

    private static void debugger_DebugStopped(object sender, EventArgs e)
    {
      if (replayRunner != null)
      {
        // A failed start is reported if no live process was ever selected, or if the runner is
        // still running without a process; otherwise the exit is reported with code 0.
        if (!wasDebuggerStarted || (replayRunner.ReplayProcess == null && replayRunner.Running))
        {
          replayRunner.FireReplayFailedToStart();
        }
        else
        {
          // execution should have exited by now
          replayRunner.FireReplayProcessExited(0);
        }
        // Clearing through the property setter detaches all debugger and runner handlers.
        CurrentReplayRunner = null;
      }
    }

    private static void Debugger_RunDetachedStopped(object sender, EventArgs e)
    {
      // Ends a run without debugging by reporting exit code 0; the runner stays set.
      replayRunner?.FireReplayProcessExited(0);
    }

    private static void debugger_ProcessSelected(object sender, EventArgs e)
    {
      if (replayRunner != null)
      {
        Process debuggedProcess;
        try
        {
          // If the process is gone, or the lookup throws, nothing is reported and
          // wasDebuggerStarted stays false, so a later DebugStopped reports a failed start.
          debuggedProcess = Process.GetProcessById(Debugger.DebuggedProcessID);
          if (debuggedProcess.HasExited)
            return;
        }
        catch (Exception ex)
        {
          LoggingService.Warn(ex);
          return;
        }
        replayRunner.ReplayProcess = debuggedProcess;
        replayRunner.FireProcessStarted(debuggedProcess);
        wasDebuggerStarted = true;
      }
    }

    private static void replayRunner_ProcessStarting(object sender, ProcessStartingEventArgs e)
    {
      wasDebuggerStarted = false;
      ProcessStartInfo si = e.StartInfo;
      // The process runs from the folder of the compiled target.
      si.WorkingDirectory = Path.GetDirectoryName(replayRunner.TargetFileName);
      if (DebuggerService.RunWithDebugger)
      {
        Debugger.Start(si);
        // Both branches cancel because the debugger launches the process, and the runner must not
        // start it a second time.
        e.Cancel = true;
      }
      else
      {
        Debugger.StartWithoutDebugging(si);
        e.Cancel = true;
      }
    }

    private static void replayRunner_ProcessStarted(object sender, ProcessStartedEventArgs e)
    {
      if (!DebuggerService.RunWithDebugger)
        return;

      // Execution failed to start
      if (!Debugger.IsDebugging && replayRunner.Running)
      {
        e.ErrorsAlreadyHandled = true;
        replayRunner.FireReplayFailedToStart();
      }
    }

    private static void replayRunner_ProcessStopping(object sender, ProcessStoppingEventArgs e)
    {
      if (!DebuggerService.RunWithDebugger)
        return;

      // On the workbench thread, an active debug session is stopped through the debugger and the
      // stop is marked as handled.
      WorkbenchSingleton.SafeThreadCall(() =>
                                        {
                                          if (Debugger.IsDebugging)
                                          {
                                            e.Handled = true;
                                            Debugger.Stop();
                                          }
                                        }
                                       );

    }

    private static void replayRunner_ReplayStopped(object sender, ReplayStoppedEventArgs e)
    {
      string targetFileName = replayRunner.TargetFileName;
      WorkbenchSingleton.SafeThreadCall(
        () =>
        {
          // remove target file
          FileSystem.TryDeleteFile(targetFileName);
          // Removes the compiled target and the config copied beside it by CopyStartUpAppConfig.
          FileSystem.TryDeleteFile(targetFileName + StringTools.AppConfigSuffix);

          HandleErrors(e, targetFileName);
        });
    }

    private static void HandleErrors(ReplayStoppedEventArgs e, string targetFileName)
    {
      if (!string.IsNullOrWhiteSpace(e.ErrorMessage))
      {
        // Braces are doubled in String.Format style, so "a{b}" becomes "a{{b}}".
        FileErrorTask.AddFileError(
          targetFileName,
          e.ErrorMessage.Replace("{", "{{").Replace("}", "}}"));
      }

      if (e.CompileErrors != null)
      {
        foreach (CompilerError err in e.CompileErrors)
        {
          FileErrorTask.AddFileError(
            targetFileName, "Compile Error:" + err.ErrorText.Replace("{", "{{").Replace("}", "}}"));
        }
      }

      var pad = WorkbenchSingleton.Workbench.GetPad(typeof(ErrorListPad));
      // do not raise error list pad if it does not exist.
      if (pad == null)
      {
        return;
      }

      // The error list is brought to the front asynchronously, and only when critical errors
      // exist.
      if (TaskService.HasCriticalErrors(true))
      {
        WorkbenchSingleton.SafeThreadAsyncCall(pad.BringPadToFront);
      }
    }
  }
}
