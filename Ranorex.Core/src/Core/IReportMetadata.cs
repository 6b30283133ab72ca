using System.Collections.Generic;

namespace Ranorex.Core
{
    /// <summary>
    /// Interface announcing any reporting related data.
    /// </summary>
    public interface IReportMetadata
    {
        /// <summary>
        /// Method to retrieve metadata of the class.
        /// </summary>
        IDictionary<string, string> GetMetaInfos();
    }
}
