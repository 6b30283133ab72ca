using System.Collections.Generic;
using OpenQA.Selenium;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// The capabilities asked for a new session, as a dictionary (Selenium 4 keeps its own DesiredCapabilities
    /// internal): <see cref="ToCapabilities"/> hands them to the driver.
    /// </summary>
    internal sealed class DesiredCapabilities : DriverOptions
    {
        public DesiredCapabilities()
        {
        }

        public DesiredCapabilities(Dictionary<string, object> capabilities)
        {
            foreach (var capability in capabilities)
                CapabilitiesDictionary[capability.Key] = capability.Value;
        }

        public Dictionary<string, object> CapabilitiesDictionary { get; } = new Dictionary<string, object>();

        public override ICapabilities ToCapabilities()
        {
            var capabilities = GenerateDesiredCapabilities(true);
            foreach (var capability in CapabilitiesDictionary)
                capabilities.SetCapability(capability.Key, capability.Value);
            return capabilities.AsReadOnly();
        }
    }
}
