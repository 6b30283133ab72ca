using Ranorex.Common.Types;

namespace Ranorex.Core.Utils.IO
{
    internal interface ISolutionLicenseManager
    {
        bool IsAdded { get; }

        bool IsAddAllowed { get; }

        /// <summary>
        /// contains the server uri of the server defined in the license file of ranorex studio or nothing if there is no license file of ranorex studio
        /// </summary>
        Opt<string> LocalServer { get; }

        /// <summary>
        /// contains the server uri of the server defined in the license file of the current open solution; if no license file exists in the solution it returns the uri of the local server
        /// </summary>
        Opt<string> SolutionServer { get; }

        /// <summary>
        /// Adds a solution license or updates an existing solution license with the license server defined in the local Studio license
        /// </summary>
        void CreateOrUpdate();

        /// <summary>
        /// Removes the solution license file if exitsing
        /// </summary>
        void Remove();
    }
}
