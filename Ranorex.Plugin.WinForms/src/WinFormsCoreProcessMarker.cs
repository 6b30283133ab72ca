/*
 * Records and answers whether a process runs on .NET Core / .NET 5+, keeping the answer as boolean
 * flags in the per-process data dictionary of the injection process cache. A confirmed flag, set
 * by MarkConfirmedCoreClr, outranks everything else. Otherwise a cached "likely" flag is used, or
 * the likely flag is computed from the presence of a runtimeconfig file next to the executable and
 * then stored. Every access to the dictionary locks on the dictionary itself.
 */
using System.IO;

using Ranorex.Core.Injection;

namespace Ranorex.Plugin
{
    internal static class WinFormsCoreProcessMarker
    {
        private const string ConfirmedCoreClrKey = "Ranorex.WinFormsCore.ConfirmedCoreClr";
        private const string LikelyCoreClrKey = "Ranorex.WinFormsCore.LikelyCoreClr";

        internal static void MarkConfirmedCoreClr(ProcessInfo proc)
        {
            if (proc == null) return;
            var d = proc.Data;
            lock (d)
            {
                d[ConfirmedCoreClrKey] = true;
            }
        }

        internal static bool IsConfirmedCoreClr(int processId)
        {
            var proc = InjectionEnv.Instance.ProcessCache.Get(processId);
            if (proc == null) return false;
            var d = proc.Data;
            lock (d)
            {
                // Only a stored true counts; a missing key or a non-bool value reads as false.
                return d.TryGetValue(ConfirmedCoreClrKey, out var v) && v is bool b && b;
            }
        }

        internal static bool IsLikelyCoreClrProcess(int processId)
        {
            var proc = InjectionEnv.Instance.ProcessCache.Get(processId);
            if (proc == null) return false;
            var d = proc.Data;
            lock (d)
            {
                if (d.TryGetValue(ConfirmedCoreClrKey, out var v) && v is bool b && b)
                    return true;
                if (d.TryGetValue(LikelyCoreClrKey, out var cached) && cached is bool likely)
                    return likely;
            }
            // The file check runs outside the lock, so two threads may both compute the flag, and
            // the last write wins. An unknown process returns false before this point and caches
            // nothing.
            var computed = HasRuntimeConfigSibling(proc);
            lock (d)
            {
                d[LikelyCoreClrKey] = computed;
            }
            return computed;
        }

        private static bool HasRuntimeConfigSibling(ProcessInfo proc)
        {
            try
            {
                var exe = proc.GetExecutablePath();
                if (string.IsNullOrEmpty(exe)) return false;
                // For example, Foo.exe is checked as Foo.runtimeconfig.json in the same folder.
                // Any exception on the way reads as false.
                return File.Exists(Path.ChangeExtension(exe, ".runtimeconfig.json"));
            }
            catch
            {
                return false;
            }
        }
    }
}
