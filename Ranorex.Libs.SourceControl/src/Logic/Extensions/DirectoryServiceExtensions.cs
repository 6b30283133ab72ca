using System;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Extensions
{
    internal static class DirectoryServiceExtensions
    {
        /// <summary>
        /// Walks from <paramref name="dir"/> up to its root and returns the first folder the predicate accepts.
        /// </summary>
        public static Opt<AbsoluteDirPath> TraverseFromCurDirUpwards(this IDirectoryService directorySvc, AbsoluteDirPath dir, Func<AbsoluteDirPath, bool> predicate)
        {
            for (var current = dir; current != null; )
            {
                if (predicate(current))
                {
                    return current.ToOpt();
                }

                var parent = directorySvc.GetParent(current);
                current = parent != null ? AbsoluteDirPath.FromString(parent.FullName) : null;
            }

            return Opt.From<AbsoluteDirPath>(null);
        }
    }
}
