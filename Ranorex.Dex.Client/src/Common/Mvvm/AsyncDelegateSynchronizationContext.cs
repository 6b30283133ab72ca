using System.Threading;

namespace Ranorex.Dex.Client.Common.Mvvm
{
    /// <summary>
    /// The user interface context that asynchronous commands and collections report changes on.
    /// </summary>
    public static class AsyncDelegateSynchronizationContext
    {
        public static SynchronizationContext Default { get; set; }
    }
}
