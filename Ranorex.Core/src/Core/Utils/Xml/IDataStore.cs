using System;
using System.Linq;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Represents a store to store arbitrary data.
    /// </summary>
    /// <typeparam name="T">A type that is used by the implementation to store serializable object.</typeparam>
    internal interface IDataStore<T>
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        T Data { get; set; }
        /// <summary>
        /// Saves the data to a store. It may call NotImplementedException in case no
        /// store was set. It may also do nothing because another service is responsible
        /// for the serialization.
        /// </summary>
        void Save();
        /// <summary>
        /// Loads the data from a store into Data. It may call NotImplementedException in case no
        /// store was set or do nothing. It is up to the implementer.
        /// </summary>
        void Load();
    }
}
