/*
 * Collects the absolute paths of the items listed in an MSBuild project. ExtractProjectItemFiles
 * loads the project through GetProject, walks its Compile, None, Content and EmbeddedResource
 * items and resolves each evaluated include against the project's directory into a shared results
 * list. A path that fails to resolve becomes a warning in Messages instead of an exception, so one
 * bad item does not stop the rest.
 */
using Microsoft.Build.Evaluation;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Construction;
using System.IO;
using System.Xml;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader.Parser
{
    internal class ProjectItemParser
    {
        public ProjectItemParser(AbsoluteFilePath projectFilePath)
        {
            projectFilePath.Check();
            this.projectFilePath = projectFilePath;
        }

        public IEnumerable<Message> Messages
        {
            get { return messages; }
        }

        private AbsoluteFilePath projectFilePath;
        private IList<AbsoluteFilePath> results = new List<AbsoluteFilePath>();
        private IList<Message> messages = new List<Message>();

        /// <summary>
        /// Unloads an already loaded copy of the same path from the global collection, then builds
        /// a new Project from the raw XML with that FullPath; the reader is disposed once the
        /// constructor has read it.
        /// </summary>
        public static Microsoft.Build.Evaluation.Project GetProject(AbsoluteFilePath fp)
        {
            var strFP = fp.Value;

            var loadedProjects = ProjectCollection.GlobalProjectCollection.GetLoadedProjects(strFP);
            if (loadedProjects.Any())
            {
                ProjectCollection.GlobalProjectCollection.UnloadProject(loadedProjects.First());
            }
            using (var sr = File.OpenText(strFP))
            using (var projReader = XmlReader.Create(sr))
            {
                return new Project(projReader) { FullPath = strFP };
            }
        }

        public IEnumerable<AbsoluteFilePath> ExtractProjectItemFiles()
        {
            var project = GetProject(projectFilePath);
            // The finally block unloads the project even when extraction throws. The results list
            // is never cleared, so a second call returns the earlier paths again.
            try
            {
                ExtractProjectItemFiles(project);
                return results;
            }
            finally
            {
                ProjectCollection.GlobalProjectCollection.UnloadProject(project);
            }
        }

        static bool IsRelevantItemType(ProjectItem projectItem)
        {
            var type = projectItem.ItemType;
            return type == "Compile" || type == "None" || type == "Content" || type == "EmbeddedResource";
        }

        private void ExtractProjectItemFiles(Project p)
        {
            AbsoluteDirPath? projectDirectory = null;
            try
            {
               // If the project's full path cannot be parsed, a warning is recorded and no items
               // are processed.
               projectDirectory = AbsoluteFilePath.FromString(p.FullPath).Directory; 
            }
            catch (Exception ex)
            {
                var msg = new Message(Message.MessageLevel.Warning, ex.Message, p.FullPath);
                messages.Add(msg);
                return;
            }

            var relevantItems = p.Items.Where(pi => IsRelevantItemType(pi));

            foreach (var projectItem in relevantItems)
            {
                ProcessProjectItem(projectDirectory, projectItem);
            }

          
        }

        void ProcessProjectItem(AbsoluteDirPath projectDirectory, ProjectItem projectItem)
        {
            FilePath? fp = null;
            try
            {
                fp = FilePath.FromString(projectItem.EvaluatedInclude);
                // Relative includes resolve against the project directory, so "src\A.cs" in a
                // project under C:\P gives C:\P\src\A.cs.
                var absoluteFilePath = fp.IsAbsolute ? fp.ToAbsolute() : fp.ToAbsolute(projectDirectory);
                results.Add(absoluteFilePath);
            }
            catch (Exception ex)
            {
                // The warning names the parsed path if parsing succeeded and the raw include text
                // otherwise.
                var foundFp = fp != null ? fp.Value : projectItem.EvaluatedInclude;
                var msg = new Message(Message.MessageLevel.Warning, ex.Message, foundFp);
                messages.Add(msg);
            }

        }
    }
}
