using System.Collections.Generic;

namespace Ranorex.Core.Remoting
{
    internal interface IExtendedOptions
    {
        /// <summary>
        /// Get options as a dictionary
        /// </summary>
        Dictionary<string, object> AsDictionary();
    }
}
