using System;
using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;

namespace Ranorex {

    /// <summary>
    /// Encapsulates methods to access <see cref="DataCache"/> instances.
    /// </summary>
    public class DataSources {
        
        #region Fields

        private static TestSuite currentTestSuite;

        #endregion

        #region Properties

        /// <summary>
        /// Gets all available <see cref="DataCache"/> instances. This may include
        /// all defined data sources, even if some of them are not used during the session.
        /// </summary>
        public static IList<DataCache> All {
            get {
                var dataCaches = new List<DataCache>();
                if (currentTestSuite != null) {
                    foreach (var dataCache in currentTestSuite.DataConnectorManager.DataConnectorCaches) {
                        dataCaches.Add(dataCache);
                    }
                }
                return dataCaches;
            }
        }

        internal static TestSuite CurrentTestSuite {
            get { return currentTestSuite; }
            set { currentTestSuite = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the data binding with the given name. Case incensitive.
        /// </summary>
        /// <param name="name">Name of the data binding.</param>
        /// <returns>The DataCache or null</returns>
        public static DataCache Get(string name) {
            name = name.ToLowerInvariant();
            if (currentTestSuite != null) {
                foreach (var dataCache in currentTestSuite.DataConnectorManager.DataConnectorCaches) {
                    if (dataCache.Connector.Name.ToLowerInvariant() == name) {
                        return dataCache;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
