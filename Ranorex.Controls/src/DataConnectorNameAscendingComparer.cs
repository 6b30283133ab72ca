using System;
using System.Collections.Generic;

namespace Ranorex.Controls {
    /// <summary>
    /// Comparer class that compares DataConnectorConfigWrapper be their datasource name, in ascending order.
    /// </summary>
    internal class DataConnectorNameAscendingComparer : IComparer<DataConnectorConfigWrapper> {
        public int Compare(DataConnectorConfigWrapper x, DataConnectorConfigWrapper y) {
            // If both x and y are null, then they are equal.
            if (x == null && y == null)
                return 0;
            // If x is not null, and y is null, then
            // x is greater.
            if (x != null && y == null)
                return 1;
            // If x is null, and y is not null then
            // x is lesser.
            if (x == null && y != null)
                return -1;

            // Return the result of Comparing the data source name of x with
            // the data source name of y.
            try {
                // String.CompareTo is culture-sensitive. A null cache or connector, or a null name
                // on x, throws, and the pair then counts as equal.
                return x.DataCache.Connector.Name.CompareTo(y.DataCache.Connector.Name);
            } catch {

                // squelch
            }
            return 0;
        }
    }
}
