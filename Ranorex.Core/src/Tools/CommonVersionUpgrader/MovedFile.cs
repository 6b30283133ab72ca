/*
 * Pairs a file's old and new path; being a struct, equal pairs collapse to one entry in the
 * result's HashSet.
 */
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal struct MovedFile
    {
        public MovedFile(AbsoluteFilePath source, AbsoluteFilePath destination)
        {
            this.Source = source;
            this.Destination = destination;
        }

        internal AbsoluteFilePath Source { get; }

        internal AbsoluteFilePath Destination { get; }

        /// <summary>
        /// Produces the line listed under moved files in the result's text summary.
        /// </summary>
        public override string ToString()
        {
            return $"Moved the file {Source} to {Destination}";
        }
    }
}
