using Ranorex.Core;

namespace RanorexDriver
{
    /// <summary>
    /// A mapping between element IDs and Ranorex elements
    /// </summary>
    public interface IElementMap
    {
        /// <summary>
        /// Returns the element id that TryGet and Remove later use within that session.
        /// </summary>
        string Add(string sessionId, Element element);

        bool TryGet(string sessionId, string elementId, out Element element);

        void PurgeInvalid(string sessionId);

        void Remove(string sessionId, string elementId);

        void Remove(string sessionId);
    }
}
