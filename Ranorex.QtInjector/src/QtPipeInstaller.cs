/*
 * Runs the JalsaZa bootstrap helper for the current process with the given Qt library path, then
 * installs a new invoker and registers a new QtAutomation under a process-specific name. Any
 * exception is printed, not rethrown, and the DEBUG define keeps the Debug.Print calls compiled
 * in.
 */
#define DEBUG

using System;
using System.Diagnostics;

internal static class QtPipeInstaller
{
  internal static void InstallQtPipe(string qtLibPath)
  {
    try
    {
      int processId = Process.GetCurrentProcess().Id;
      // A false result is only printed, and setup still goes on.
      if (!JalsaZa.QtBootStrapHelper.Do(processId, qtLibPath))
      {
        Debug.Print("Ranorex: Qt bootstrap might have failed.");
      }
      Debug.Print("Ranorex: Setup interface..");
      Ranorex.QtInjector.QtAutomation.SetInvoker(new Ranorex.Core.MainThreadInvokerControl());
      // The name ends with the process id, so process 4242 registers "Ranorex_Qt_Interface_4242".
      Ranorex.Core.Injection.DotNetThingySingletonReference.RegisterNamedObject("Ranorex_Qt_Interface_" + processId, new Ranorex.QtInjector.QtAutomation());
      Debug.Print("Ranorex: Setup complete.");
    }
    catch (Exception ex)
    {
      Debug.Print("Failed to register IPC channel: " + ex);
    }
  }
}
