namespace Ranorex.Core
{
    /// <summary>
    /// Announces the ability of an element to highlight itself.
    /// </summary>
    public interface ISelfHighlight
    {
        /// <summary>
        /// Highlights the element for the given time.
        /// </summary>
        /// <param name="msTimeout">time to stay visible in milliseconds</param>
        void Highlight(int msTimeout);
    }
}
