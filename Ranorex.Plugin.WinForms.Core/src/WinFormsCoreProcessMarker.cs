using System.IO;
using Ranorex.Core.Injection;

namespace Ranorex.Plugin
{
  /// <summary>
  /// Tracks whether a process is running under modern .NET (CoreCLR).
  /// </summary>
  internal static class WinFormsCoreProcessMarker
  {
    /// <summary>
    /// Keys in the per-process data bag. A confirmed value always wins over a cached guess.
    /// </summary>
    const string ConfirmedCoreClrKey = "Ranorex.WinFormsCore.ConfirmedCoreClr";
    const string LikelyCoreClrKey = "Ranorex.WinFormsCore.LikelyCoreClr";

    /// <summary>Records that the process was confirmed to run under CoreCLR.</summary>
    internal static void MarkConfirmedCoreClr(ProcessInfo proc)
    {
      if (proc == null)
      {
        return;
      }

      // Process data is shared across threads, so reads and writes go under a lock on the bag
      // itself.
      lock (proc.Data)
      {
        proc.Data[ConfirmedCoreClrKey] = true;
      }
    }

    /// <summary>Whether the process was confirmed to use CoreCLR.</summary>
    internal static bool IsConfirmedCoreClr(int processId)
    {
      ProcessInfo proc = InjectionEnv.Instance.ProcessCache.Get(processId);
      if (proc == null)
      {
        return false;
      }

      lock (proc.Data)
      {
        // Only a stored boolean true counts; a missing key or a value of another type reads as not
        // confirmed.
        return proc.Data.TryGetValue(ConfirmedCoreClrKey, out var value) && value is bool confirmed && confirmed;
      }
    }

    /// <summary>Whether the process is, or is likely, a modern .NET process (CoreCLR/.NET 5+).</summary>
    internal static bool IsLikelyCoreClrProcess(int processId)
    {
      ProcessInfo proc = InjectionEnv.Instance.ProcessCache.Get(processId);
      if (proc == null)
      {
        return false;
      }

      lock (proc.Data)
      {
        // A confirmation outranks any earlier cached guess, even a cached false.
        if (proc.Data.TryGetValue(ConfirmedCoreClrKey, out var confirmed) && confirmed is bool isConfirmed && isConfirmed)
        {
          return true;
        }

        if (proc.Data.TryGetValue(LikelyCoreClrKey, out var cached) && cached is bool isCached)
        {
          return isCached;
        }
      }

      // The file check runs outside the lock so disk access does not block other users of the bag.
      // Two threads may both run it, and the later write wins with the same result.
      var isLikely = HasRuntimeConfigSibling(proc);
      lock (proc.Data)
      {
        proc.Data[LikelyCoreClrKey] = isLikely;
      }

      return isLikely;
    }

    /// <summary>Checks for a sibling &lt;executable&gt;.runtimeconfig.json (written for modern .NET only).</summary>
    static bool HasRuntimeConfigSibling(ProcessInfo proc)
    {
      // Any failure while reading the path or probing the disk is treated as "not modern .NET"
      // instead of being raised to the caller.
      try
      {
        var executablePath = proc.GetExecutablePath();
        if (string.IsNullOrEmpty(executablePath))
        {
          return false;
        }

        // For example, C:\app\Tool.exe is checked as C:\app\Tool.runtimeconfig.json.
        return File.Exists(Path.ChangeExtension(executablePath, ".runtimeconfig.json"));
      }
      catch
      {
        return false;
      }
    }
  }
}
