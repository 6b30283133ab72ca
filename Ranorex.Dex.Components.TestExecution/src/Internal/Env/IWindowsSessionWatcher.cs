/*
 * Exposes session disconnect and lock flags, write-only logging callbacks, and enable and disable
 * switches.
 */
using System;
namespace Ranorex.Dex.Components.TestExecution.Internal.Env;
internal interface IWindowsSessionWatcher
{
    Action<string> LogError { set; }
    Action<string> LogInfo { set; }

    bool SessionWasDisconnected { get; }
    bool SessionWasLocked { get; }

    void Disable();
    void Enable();
}
