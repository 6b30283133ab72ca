using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.JalvaLor
{
    /// <summary>
    /// Gives the technology limitations of a device.
    /// </summary>
    internal interface ITechnologyLimitationSource
    {
        IEnumerable<TechnologyLimitation> Limitations { get; }
    }
}
