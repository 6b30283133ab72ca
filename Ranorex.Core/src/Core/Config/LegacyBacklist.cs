using Ranorex.Libs.Xml;
using System.Collections.Generic;

namespace Ranorex.Core.Config
{
    /// <summary>
    /// Legacy blacklist that containes Settings-information which is saved for internal reasons by Ranorex
    /// but which shouldn't be exposed in the GUI.
    /// These settings are saved in the UserSettings, but should not appear because they're not meant to be edited there.
    /// </summary>
    internal static class LegacyBacklist
    {
        /// <summary>
        /// Matched against child node names by exact string; add a name here to hide another
        /// setting.
        /// </summary>
        private static readonly List<string> IgnoredNodes = new List<string>()
        {
            "Telemetry.WasConfirmed"
        };

        /// <summary>
        /// Removes all nodes that are meant to be ignored (<see cref="IgnoredNodes"/>), such as legacy settings values that
        /// should not be part of the Settings values displayed in the Ranorex settings editor.
        /// </summary>
        /// <param name="config">The config to filter, should be a config node of a user settings file.</param>
        /// <returns>The config without the ignored nodes.</returns>
        public static Ranorex.Libs.Xml.XmlNode Filter(Ranorex.Libs.Xml.XmlNode config)
        {
            if (config == null) { return null; }
            // Changes the given node in place and returns the same instance. Null passes through
            // as null.
            config.Children.RemoveAll(c => LegacyBacklist.IgnoredNodes.Contains(c.Name));
            return config;
        }
    }

}
