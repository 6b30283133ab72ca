using System;
using Ranorex.Common.Threading;
using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations.Studio
{
    /// <summary>
    /// ItemPath is stored as given, null included.
    /// </summary>
    public class ProjectItemChangedEventArgs : EventArgs
    {
        public ProjectItemChangedEventArgs(string itemPath)
        {
            ItemPath = itemPath;
        }

        public string ItemPath { get; }
    }

    /// <summary>
    /// Represents the types of a Visual Studio project
    /// </summary>
    internal sealed class ProjectType
    {
        /// <summary>
        /// The constructor is private, so CSharp and VB are the only instances and comparing by
        /// reference is enough.
        /// </summary>
        private ProjectType(string type)
        {
            Value = type;
        }

        /// <summary>
        /// C# project
        /// </summary>
        public static readonly ProjectType CSharp = new ProjectType("C#");

        /// <summary>
        /// Visual basic project
        /// </summary>
        public static readonly ProjectType VB = new ProjectType("VBNet");

        /// <summary>
        /// The project type
        /// </summary>
        public string Value { get; }
    }
}
