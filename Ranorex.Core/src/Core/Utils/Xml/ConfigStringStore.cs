/*
 * Keeps a string in one configuration value. The delegate is called anew on every Load and Save,
 * so each call works on whatever configuration the delegate returns at that moment.
 */
using System;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Keeps a string in one parameter of the Ranorex configuration; <see cref="Save"/> writes the
    /// user settings.
    /// </summary>
    internal sealed class ConfigStringStore : IDataStore<string>
    {
        private readonly Func<Configuration> getConfiguration;
        private readonly string key;

        public ConfigStringStore(Func<Configuration> getConfiguration, string key)
        {
            if (getConfiguration == null) throw new ArgumentNullException("getConfiguration");
            if (key == null) throw new ArgumentNullException("key");
            this.getConfiguration = getConfiguration;
            this.key = key;
            Data = string.Empty;
        }

        public string Data { get; set; }

        public void Load()
        {
            // A missing key or a value that is not a string loads as an empty string, never as
            // null.
            Data = getConfiguration()[key] as string ?? string.Empty;
        }

        public void Save()
        {
            var configuration = getConfiguration();
            // Null is stored as an empty string, and the result of the save is not checked.
            configuration[key] = Data ?? string.Empty;
            configuration.TrySaveToUserSettings();
        }
    }
}
