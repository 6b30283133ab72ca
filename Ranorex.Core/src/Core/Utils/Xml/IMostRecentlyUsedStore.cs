using Ranorex.Common.Types;
using System.Collections.Generic;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Represents the store to store the most recently used strings given a certain key.
    /// </summary>
    public interface IMostRecentlyUsedStore
    {
        /// <summary>
        /// Returns all the added strings in descending (i.e. most recently used first) order to
        /// strings belonging to the specified key.
        /// </summary>
        /// <param name="key">The enumeration does not contain any string if no strings were added to the store.</param>
        /// <returns></returns>
        IEnumerable<string> Get(Name key);

        /// <summary>
        /// Adds a string to the most recently used list for the specified key.
        /// If the value was already added earlier the string is always moved to the beginning of the list.
        /// </summary>
        /// <param name="key">The key that is used to store the string.</param>
        /// <param name="value">The string to add to the most recently used list.</param>
        /// <returns></returns>
        IEnumerable<string> Add(Name key, string value);
    }
}
