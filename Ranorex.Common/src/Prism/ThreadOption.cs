namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Specifies under which thread a subscriber is invoked.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// The subscriber is invoked on the thread that publishes the event.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// The subscriber is invoked through the synchronization context of the UI thread.
        /// </summary>
        UIThread,

        /// <summary>
        /// The subscriber is invoked on a background thread.
        /// </summary>
        BackgroundThread
    }
}
