using System.Linq;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Represents the key-value store where a key contains the key for a certain value.
    /// </summary>
    public interface IKeyValueStore
    {
        /// <summary>
        /// Returns the value from the store as specified by the key. The defaultValue 
        /// is returned in case value couldn't be retrieved from the store.
        /// </summary>
        /// <typeparam name="T">The type of the value</typeparam>
        /// <param name="key">The key of the value in the store</param>
        /// <param name="defaultValue">The default value in case nothing was stored yet.</param>
        /// <returns>The value as specified by the key. defaultValue in case nothing was stored under the specified key.</returns>
        T Load<T>(string key, T defaultValue);

        /// <summary>
        /// Stores the specified value under the key
        /// </summary>
        /// <typeparam name="T">The type of the value</typeparam>
        /// <param name="key">The key that is used to store the data.</param>
        /// <param name="valuedata">The value to store.</param>
        void Save<T>(string key, T valuedata);
    }
}
