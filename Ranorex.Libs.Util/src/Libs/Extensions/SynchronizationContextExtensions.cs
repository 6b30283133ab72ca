namespace Ranorex.Libs.Extensions
{
    using System.Threading;

    internal static class SynchronizationContextExtensions
    {
        /// <summary>
        /// Sends a message to the context or invokes it directly if it is null.
        /// </summary>
        /// <param name="sc">SynchronizationContext or null</param>
        public static void SendOnContextOrInvokeDirectly(this SynchronizationContext sc,
                                                                SendOrPostCallback cb)
        {
            SendOnContextOrInvokeDirectly(sc, cb, null);
        }

        /// <summary>
        /// Send blocks until the callback has run on the context; with no context, the callback
        /// runs synchronously on the calling thread, so both paths return after it completes.
        /// </summary>
        public static void SendOnContextOrInvokeDirectly(this SynchronizationContext sc,
                                                                SendOrPostCallback cb,
                                                                object state)
        {
            if (sc != null)
                sc.Send(cb, state);
            else
                cb.Invoke(state);
        }
    }
}
