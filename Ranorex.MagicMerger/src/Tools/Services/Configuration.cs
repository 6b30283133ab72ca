/*
 * Keeps a settings object of type T in a JSON file under the user's application data folder, at
 * Ranorex\Merger\VisMerConfig.json. GetValue reloads the file on every call and then applies the
 * selector. SetValue changes the in-memory object and rewrites the whole file. Setup supplies the
 * starting object and writes it only when no file exists yet, so an existing file takes over on
 * the next read.
 */
using System;
using Newtonsoft.Json;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Services
{
    /// <summary>
    /// Configuration provides user configuration capability for object of type T.
    /// Configuration data provided by getter function serialized as JSON file
    /// in current user's Application data folder.
    /// </summary>
    /// <typeparam name="T">The configuration object type</typeparam>
    internal sealed class Configuration<T>
        : IConfiguration<T>
        where T : class
    {
        private readonly AbsoluteFilePath configFilePath;
        private readonly IFileSystemService fileSystem;
        private T loadedConfig;

        public Configuration(IFileSystemService fileSystem)
        {
            this.fileSystem = fileSystem.CheckNotNull(nameof(fileSystem));
            configFilePath = AbsoluteDirPath.FromString(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
                                  / new DirName("Ranorex")
                                  / new DirName("Merger")
                                  / FileName.FromString("VisMerConfig.json");
            // T needs a public parameterless constructor, or construction throws.
            loadedConfig = (T)Activator.CreateInstance(typeof(T));
        }

        public R GetValue<R>(Func<T, R> selector, R def = default)
        {
            try
            {
                // Any failure while reading, deserializing or selecting is swallowed, and the
                // caller gets def.
                Load();
                return selector(loadedConfig);
            }
            catch
            {
                return def;
            }
        }

        public void SetValue(Action<T> setter)
        {
            // SetValue does not reload first, so it edits whatever object the last Load or Setup
            // left in memory.
            setter(loadedConfig);
            Save();
        }

        public void Setup(T initial)
        {
            loadedConfig = initial;
            if(!fileSystem.File.Exists(configFilePath))
            {
                Save();
            }
        }

        private void Load()
        {
            if(fileSystem.File.Exists(configFilePath))
            {
                var loadedJson = fileSystem.File.ReadAllText(configFilePath);
                loadedConfig = JsonConvert.DeserializeObject<T>(loadedJson);
            }
            else
            {
                // With no file, the object from Setup or the constructor is kept and not replaced.
                loadedConfig = loadedConfig ?? (T) Activator.CreateInstance(typeof(T));
            }
        }

        private void Save()
        {
            var serializedJson = JsonConvert.SerializeObject(loadedConfig, Formatting.Indented);
            // Creates the Ranorex\Merger folders on first save.
            fileSystem.EnsureDirectoryExists(configFilePath.Directory);
            fileSystem.File.WriteAllText(configFilePath, serializedJson);
        }
    }
}
