namespace RexAssistant.Core.Settings
{
    /// <summary>
    /// Persistence seam for the set of development dialog ids the user has chosen to ignore.
    /// </summary>
    public interface IIgnoredDialogsStore
    {
        /// <summary>
        /// Keyed by dialog id; this interface offers no enumeration or clear-all.
        /// </summary>
        bool Contains(string dialogId);
        void Add(string dialogId);
        void Remove(string dialogId);
    }
}
