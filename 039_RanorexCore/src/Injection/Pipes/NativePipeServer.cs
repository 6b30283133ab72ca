#pragma warning disable 1591 // XML Comments

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// Server side of the native pipe inside the injected process; its pipe is named
    /// <see cref="PipeNamePrefix"/> followed by the process id.
    /// </summary>
    internal static class NativePipeServer
    {
        internal const string PipeNamePrefix = "RxNativePipe_";
    }
}
