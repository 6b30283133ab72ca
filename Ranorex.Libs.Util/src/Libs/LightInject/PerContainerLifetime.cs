/*
 * Builds the instance on the first request and returns that same instance for every later request,
 * whatever the scope.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    /// <summary>
    /// One instance per container, disposed with the container.
    /// </summary>
    internal class PerContainerLifetime : ILifetime, IDisposable
    {
        private readonly object syncRoot = new object();
        private volatile object instance;

        public object GetInstance(Func<object> createInstance, Scope scope)
        {
            // The volatile read skips the lock once the instance exists, and the second check
            // under the lock stops two threads from each creating one.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = createInstance();
                }
            }
            return instance;
        }

        public void Dispose()
        {
            (instance as IDisposable)?.Dispose();
        }
    }
}
