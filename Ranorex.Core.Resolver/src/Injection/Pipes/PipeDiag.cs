#pragma warning disable 1591 // XML Comments
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// Appends pipe diagnostics to Ranorex\Logs\RxPipeDiag.log in the user's documents.
    /// </summary>
    internal static class PipeDiag
    {
        static readonly object gate = new object();
        static readonly string path = BuildPath();

        internal static void Log(string message)
        {
            if (path == null)
                return;
            try
            {
                var line = DateTime.Now.ToString("HH:mm:ss.fff") + " pid=" + Process.GetCurrentProcess().Id
                    + " tid=" + Thread.CurrentThread.ManagedThreadId + " | " + message;
                lock (gate)
                    File.AppendAllText(path, line + Environment.NewLine);
            }
            catch
            {
                // diagnostics must never disturb the transport
            }
        }

        static string BuildPath()
        {
            try
            {
                var logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Ranorex", "Logs");
                Directory.CreateDirectory(logDir);
                return Path.Combine(logDir, "RxPipeDiag.log");
            }
            catch
            {
                return null;
            }
        }
    }
}
