using System;
using System.Threading;

namespace Ranorex.Core.Utils
{
    /// <summary>
    /// Raises <see cref="BeforeGracefulExit"/> once when the process is about to end normally
    /// (also when the application domain is unloaded or the process exits without an explicit call).
    /// </summary>
    internal sealed class LifecycleService : ILifecycleService
    {
        private int raised;

        public LifecycleService()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => RaiseGracefulExit();
        }

        public event EventHandler BeforeGracefulExit;

        public void RaiseGracefulExit()
        {
            if (Interlocked.Exchange(ref raised, 1) == 1)
                return;
            BeforeGracefulExit?.Invoke(this, EventArgs.Empty);
        }
    }
}
