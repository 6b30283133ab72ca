using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.JalvaLor
{
    /// <summary>
    /// Takes the technology limitations found while connecting to a device.
    /// </summary>
    internal interface ITechnologyLimitationSink
    {
        void Add(TechnologyLimitation limitation);
    }
}
