// Stand-in of the IDE framework's project item event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectItemEventArgs : EventArgs
    {
        /// <summary>Why an item is added or removed (the fork's reasons).</summary>
        public enum ReasonType
        {
            Add,
            AddCopy,
            Added,
            IncludingFile,
            Remove,
            Removed,
            RemovingFile,
        }

        public ProjectItemEventArgs(IProject project, ProjectItem projectItem, ReasonType reason = ReasonType.Add)
        {
            Project = project;
            ProjectItem = projectItem;
            Reason = reason;
        }

        public ReasonType Reason { get; }

        public IProject Project { get; }

        public ProjectItem ProjectItem { get; }
    }
}
