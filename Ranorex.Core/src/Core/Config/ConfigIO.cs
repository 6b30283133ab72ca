/*
 * Supplies the file and path operations the configuration code uses, backed by shared static path,
 * system IO and file system services. Settings files are read as UTF-8 text, parsed as XML and
 * passed through the legacy filter before callers see them. Writes serialize the node as multiline
 * XML and then tell the IDE that the file was saved. It also looks in a folder for a solution
 * settings file named Ranorex with the solution settings extension.
 */
namespace Ranorex.Core.Config
{
    using System;
    using Ranorex.Core.Repository;
    using Ranorex.Libs.Xml;
    using Ranorex.Libs.IO;
    using Ranorex.Common.Util;
    using Ranorex.Common.Types;
    using Ranorex.Libs.Domain;
    using Ranorex.Common.IO;
    using Ranorex.Libs.Extensions;

    /// <summary>
    /// Implements IConfigIO as the normal, "production" IO for Ranorex.Core.Configuration.
    /// </summary>
    internal class ConfigIO : IConfigIO
    {
        /// <summary>
        /// Provides access to the IO methods that are supposed to be used for IO access on production machines.
        /// </summary>
        private static readonly IRanorexPathService pathService = RanorexPathService.CreateDefault();
        private static readonly ISystemIO systemIO = BaseServices.SystemIO;
        private static readonly IFileSystemService fileSystem = BaseServices.FileSystem;

        /// <inheritdoc/>
        public AbsoluteDirPath ExecutingAssemblyDirectory => AbsoluteDirPath.FromString(systemIO.ExecutingAssemblyDirectory);

        /// <inheritdoc/>
        public ISettingsFilesWatcher CreateFileWatcher(Action onChange, Action<string, Exception> onError)
        {
            return new SettingsFilesWatcher(onChange, onError);
        }

        /// <inheritdoc/>
        public XmlNode FromFile(string file)
        {
            // Filtering runs on every read, so top-level nodes listed in LegacyBacklist are
            // removed from what callers receive, even when they are present on disk.
            return LegacyBacklist.Filter(XmlDoc.CreateFromString(StringTools.ReadUtf8String(file), false));
        }

        /// <inheritdoc/>
        public void ToFile(string file, XmlNode node)
        {
            string content = node.ToXmlString(XmlFormattingMode.Multiline);
            StringTools.WriteUtf8String(file, content);
            // The IDE is notified only after the write returns; if writing throws, no notification
            // is sent.
            BaseServices.Ide.NotifyFileSaved(FilePath.FromString(file).ToAbsolute());
        }

        /// <inheritdoc/>
        public string GetRanorexFile(Ranorex.Libs.IO.RanorexFile file)
        {
            return pathService.GetExistingOrCreateFilePath(file);
        }

        public Opt<AbsoluteFilePath> FindSolutionConfigFile(AbsoluteDirPath folder)
        {
            var file = FileName.WithName("Ranorex").AndExtension(Ranorex.Libs.Domain.FileExtensions.SolutionSettings);
            return AbsoluteFilePathExtensions.Exists(AbsoluteFilePath.WithPath(folder).AndFile(file), fileSystem);
        }
    }
}
