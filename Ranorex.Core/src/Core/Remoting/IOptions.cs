using System.Collections.Generic;

namespace Ranorex.Core.Remoting
{
    /// <summary>Options interface containing set of instrumentation options.</summary>
    public interface IOptions
    {
        /// <summary>
        /// Additional options that can be defined and used by plugins to configure the process.
        /// </summary>
        Dictionary<string, string> AdditionalOptions { get; }
    }
}
