/*
 * Edits git config files as ini data. Each operation parses the whole file, changes sections in
 * memory and, if it writes, replaces the file with the formatter's text. A missing file reads as
 * empty data, so lookups find nothing and an update creates the file.
 */
using IniParser.Model;
using IniParser.Model.Formatting;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig
{
    /// <summary>
    /// Reads and rewrites sections of a git config file.
    /// </summary>
    internal sealed class GitConfigHandler : IGitConfigHandler
    {
        private readonly IFileSystemService fileSystemSvc;
        private readonly IIniParserFactory iniParserFactory;
        private readonly IIniDataFormatter iniDataFormatter;

        public GitConfigHandler(IFileSystemService fileSystemSvc, IIniParserFactory iniParserFactory, IIniDataFormatter iniDataFormatter)
        {
            this.fileSystemSvc = fileSystemSvc.CheckNotNull(nameof(fileSystemSvc));
            this.iniParserFactory = iniParserFactory.CheckNotNull(nameof(iniParserFactory));
            this.iniDataFormatter = iniDataFormatter.CheckNotNull(nameof(iniDataFormatter));
        }

        public bool ContainsSection(AbsoluteFilePath path, string sectionName, string sectionKey)
        {
            var data = Read(path);
            // Both the section and the key must exist; a section that has only a name key and no
            // driver key gives false.
            return data.Sections.ContainsSection(sectionName) && data.Sections[sectionName].ContainsKey(sectionKey);
        }

        public void UpdateSection(AbsoluteFilePath path, GitConfigSection section)
        {
            section.CheckNotNull(nameof(section));

            var data = Read(path);
            // The section is added only when absent. Keys already in it but not in section.Keys
            // are kept, and keys with the same name are overwritten.
            if (!data.Sections.ContainsSection(section.Name))
            {
                data.Sections.AddSection(section.Name);
            }

            foreach (var key in section.Keys)
            {
                data.Sections[section.Name][key.Key] = key.Value;
            }

            Write(path, data);
        }

        public void RemoveSectionFromConfig(AbsoluteFilePath path, string sectionName)
        {
            var data = Read(path);
            // Writes only when a section was actually removed, so a missing section leaves the
            // file as it was, or still absent.
            if (data.Sections.RemoveSection(sectionName))
            {
                Write(path, data);
            }
        }

        private IniData Read(AbsoluteFilePath path)
        {
            path.CheckNotNull(nameof(path));
            // A new git-config parser is created on each read.
            return fileSystemSvc.File.Exists(path)
                ? iniParserFactory.CreateForGitConfigFileParsing().Parse(fileSystemSvc.File.ReadAllText(path))
                : new IniData();
        }

        private void Write(AbsoluteFilePath path, IniData data)
        {
            fileSystemSvc.File.WriteAllText(path, iniDataFormatter.IniDataToString(data));
        }
    }
}
