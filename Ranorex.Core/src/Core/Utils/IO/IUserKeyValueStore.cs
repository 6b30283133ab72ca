namespace Ranorex.Core.Utils.IO
{
    /// <summary>
    /// Represents a store for user specific string and boolean values.
    /// </summary>
    internal interface IUserKeyValueStore
    {
        /// <summary>
        /// Returns the string stored under the key or the defaultValue.
        /// </summary>
        string Get(string key, string defaultValue);

        /// <summary>
        /// Stores the string under the key.
        /// </summary>
        bool Set(string key, string value);

        /// <summary>
        /// Returns the boolean stored under the key or the defaultValue.
        /// </summary>
        bool Get(string key, bool defaultValue);

        /// <summary>
        /// Stores the boolean under the key.
        /// </summary>
        bool Set(string key, bool value);
    }
}
