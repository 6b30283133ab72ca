/*
 * Abstracts the file and XML operations that configuration code needs, such as reading and writing
 * XML nodes and creating a settings-file watcher whose callbacks report changes and errors.
 */
using System;

using Ranorex.Common.Types;

namespace Ranorex.Core.Config
{
    internal interface IConfigIO
    {
        AbsoluteDirPath ExecutingAssemblyDirectory { get; }

        /// <summary>
        /// Returns an Opt, so a folder with no solution config file yields an empty result rather
        /// than a path.
        /// </summary>
        Opt<AbsoluteFilePath> FindSolutionConfigFile(AbsoluteDirPath folder);

        string GetRanorexFile(Ranorex.Libs.IO.RanorexFile file);

        Ranorex.Libs.Xml.XmlNode FromFile(string file);

        void ToFile(string file, Ranorex.Libs.Xml.XmlNode node);

        ISettingsFilesWatcher CreateFileWatcher(Action onChange, Action<string, Exception> onError);
    }
}
