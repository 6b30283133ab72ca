using System;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// Internal, so only types in this assembly can implement it.
    /// </summary>
    internal interface IApiAttribute
    {

        /// <summary>
        /// HTTP Verb associated with route
        /// </summary>
        string Verb { get; }

        /// <summary>
        /// Uri path (excluding parameters)
        /// </summary>
        string Entity { get; }
    }
}
