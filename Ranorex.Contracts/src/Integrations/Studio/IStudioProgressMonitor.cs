using System;

namespace Ranorex.Contracts.Integrations.Studio
{
    /// <summary>
    /// Progress shown by the studio while a task runs; disposing it ends the display.
    /// </summary>
    interface IStudioProgressMonitor : IDisposable
    {
        string TaskName { get; set; }
    }
}
