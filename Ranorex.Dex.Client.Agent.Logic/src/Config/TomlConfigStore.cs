/*
 * Stores the configuration as TOML in the config file named by the path service. CanLoad,
 * ReadRawText and Load all read that one path, and Save writes it back through the file system
 * service, using the given TomlSettings in both directions.
 */
using Nett;
using Ranorex.Common.IO;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Infrastructure.Config
{
    /// <summary>
    /// Keeps the configuration as TOML in the config file of the path service.
    /// </summary>
    public sealed class TomlConfigStore<T> : IConfigStore<T>
    {
        private readonly IFileSystemService io;
        private readonly IPathService pathService;
        private readonly TomlSettings settings;

        public TomlConfigStore(IFileSystemService io, IPathService pathService, TomlSettings settings)
        {
            this.io = io.CheckNotNull(nameof(io));
            this.pathService = pathService.CheckNotNull(nameof(pathService));
            this.settings = settings;
        }

        public bool CanLoad()
        {
            return io.File.Exists(pathService.ConfigFile);
        }

        public string ReadRawText()
        {
            // A missing file yields an empty string instead of an exception.
            return CanLoad() ? io.ReadTextFile(pathService.ConfigFile) : string.Empty;
        }

        public T Load()
        {
            // Does not check CanLoad; a missing file fails in ReadTextFile.
            return Toml.ReadString<T>(io.ReadTextFile(pathService.ConfigFile), settings);
        }

        public void Save(T config)
        {
            // Creates the folder first so the first save works when it does not exist yet.
            io.EnsureDirectoryExists(pathService.ConfigFile.Directory);
            io.WriteTextFile(pathService.ConfigFile, Toml.WriteString(config, settings));
        }
    }
}
