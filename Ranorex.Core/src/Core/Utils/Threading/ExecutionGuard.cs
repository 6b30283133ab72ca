/*
 * Runs an action unless a call is already running one. Calls made meanwhile, from any thread or
 * from inside the action, return without running it.
 */
using System;

namespace Ranorex.Core.Utils.Threading
{
    internal class ExecutionGuard
    {
        private readonly object lockobject = new object();
        private bool guard;

        public void ExecuteOnce(Action action)
        {
            lock (lockobject)
            {
                if (guard)
                {
                    return;
                }

                guard = true;
            }

            try
            {
                action();
            }
            finally
            {
                // Reset even when the action throws.
                guard = false;
            }
        }
    }
}
