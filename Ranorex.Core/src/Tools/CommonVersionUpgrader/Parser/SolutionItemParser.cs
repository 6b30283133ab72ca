/*
 * Scans a Visual Studio solution text line by line and collects the absolute paths of its C# and
 * VB.NET projects and of the entries listed in solution folder sections. ExtractFiles opens one
 * reader that ReadProjectSections, ReadSolutionFolderProject and ReadProjectSection share, so
 * lines consumed by the nested readers are never seen by the outer loop. URL locations and
 * unparsable type GUIDs are ignored, and paths that fail to resolve become warnings in Messages.
 */
using Ranorex.Common.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.CommonVersionUpgrader.Parser
{
    internal class SolutionItemParser
    {
        public SolutionItemParser(AbsoluteFilePath solutionFilePath)
        {
            this.solutionFilePath = solutionFilePath;
        }

        public IEnumerable<Message> Messages
        {
            get { return messages; }
        }

        private AbsoluteFilePath solutionFilePath;
        private IList<AbsoluteFilePath> results = new List<AbsoluteFilePath>();
        private IList<Message> messages = new List<Message>();

        // ref: http://www.mztools.com/articles/2008/MZ2008011.aspx
        static readonly Regex projectLinePattern = new Regex(@"Project\(""(?<ProjectGuid>.*)""\)\s+=\s+""(?<Title>.*)"",\s*""(?<Location>.*)"",\s*""(?<Guid>.*)""", RegexOptions.Compiled);
        /// <summary>
        /// Matches a section header such as ProjectSection(SolutionItems) = preProject, with any
        /// amount of surrounding whitespace.
        /// </summary>
        static readonly Regex sectionHeaderPattern = new Regex(@"\s*ProjectSection\((?<Name>.*)\)\s*=\s*(?<Type>.*)", RegexOptions.Compiled);
        /// <summary>
        /// Captures a key and a value with the surrounding whitespace trimmed, so "  a.txt = a.txt
        /// " gives Key "a.txt" and Value "a.txt".
        /// </summary>
        static readonly Regex sectionPattern = new Regex(@"\s*(?<Key>.*\S)\s*=\s*(?<Value>.*\S)\s*", RegexOptions.Compiled);

        /// <summary>
        /// The results list is never cleared, so repeated calls return the earlier paths again. The
        /// reader is disposed before the results are returned.
        /// </summary>
        public IEnumerable<AbsoluteFilePath> ExtractFiles()
        {
            using (var sr = new StreamReader(solutionFilePath.Value))
            {
                ReadProjectSections(sr);
            }
            return results;

        }

        static bool IsUrl(string path)
        {
            GenericValidationExtensions.CheckNotNull(path, "path");
            return path.IndexOf("://", StringComparison.Ordinal) > 0;
        }

        void ReadProjectSections(StreamReader sr)
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                var match = projectLinePattern.Match(line);
                if (match.Success)
                {
                    // Only Location and the project type GUID are used; the Title and Guid
                    // captures are ignored.
                    var location = match.Result("${Location}");
                    var project = match.Result("${ProjectGuid}");
                    Guid guidProject;
                    if (!IsUrl(location) && Guid.TryParse(project, out guidProject))
                    {
                        // Solution folders list their entries in nested sections, while C# and
                        // VB.NET entries add their own project path. All other project types are
                        // skipped.
                        if (guidProject == ProjectTypeGuids.FolderGuid)
                            ReadSolutionFolderProject(sr);
                        else if (guidProject == ProjectTypeGuids.CSharp || guidProject == ProjectTypeGuids.VBNet)
                        {
                            var absoluteFp = GetAbsolutePath(location);
                            if (absoluteFp != null)
                            {
                                results.Add(absoluteFp);
                            }
                        }
                    }
                }
            }
        }

        private void ReadSolutionFolderProject(StreamReader sr)
        {
            string line;
            // Stops at the project's EndProject line or at the end of the stream, and hands each
            // section header to ReadProjectSection.
            while ((line = sr.ReadLine()) != null && !line.Trim().Equals("EndProject", StringComparison.Ordinal))
            {
                var match = sectionHeaderPattern.Match(line);
                if (match.Success)
                {
                    ReadProjectSection(sr);
                }
            }
        }

        private void ReadProjectSection(StreamReader sr)
        {
            string line;
            // Each key = value line inside the section adds its value as a path, until
            // EndProjectSection is reached.
            while ((line = sr.ReadLine()) != null && !line.Trim().Equals("EndProjectSection", StringComparison.Ordinal))
            {
                var match = sectionPattern.Match(line);
                if (match.Success)
                {
                    var location = match.Result("${Value}");
                    var absoluteFp = GetAbsolutePath(location);
                    if (absoluteFp != null)
                    {
                        results.Add(absoluteFp);
                    }
                }
            }
        }

        AbsoluteFilePath? GetAbsolutePath(string location)
        {
            FilePath? fp = null;
            try
            {
                fp = FilePath.FromString(location);
                // Relative locations resolve against the solution's directory. A failure is
                // recorded as a warning and returns null, which callers skip.
                var absoluteFp = fp.IsAbsolute ? fp.ToAbsolute() : fp.ToAbsolute(solutionFilePath.Directory);
                return absoluteFp;
            }
            catch (Exception ex)
            {
                var foundFp = fp != null ? fp.ToString() : location;
                var msg = new Message(Message.MessageLevel.Warning, ex.Message, foundFp);
                messages.Add(msg);
            }
            return null;            
        }
   }
}
