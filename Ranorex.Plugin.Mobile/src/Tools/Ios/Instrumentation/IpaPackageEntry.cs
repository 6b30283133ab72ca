/*
 * Extension helpers that treat an ipa entry's path as a '/'-separated string, for testing whether
 * it lies in a folder and for getting its directory, directory name and file name. Paths built
 * with System.IO.Path are turned back to '/' separators, so results stay comparable with entry
 * paths on any platform.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal static class IpaPackageEntry
    {
        /// <summary>
        /// With folder "Payload/A.app/" (length 14), "Payload/A.app/Info.plist" has its last slash
        /// at 13 and passes, while "Payload/A.app/B/x" has it at 15 and fails; the folder's own
        /// entry also passes.
        /// </summary>
        internal static bool IsMemberOfFolderSameLevel(this IIpaPackageEntry entry, CIString folder) //only objects in the same "level" are part of that folder
        {
            if (string.IsNullOrEmpty(entry.Path.Value)) return false;
            if (!entry.Path.Value.StartsWith(folder)) return false; //remove all which are not part of the folder

            var lastSlash = entry.Path.Value.LastIndexOf('/');
            if (lastSlash > folder.Length) return false; //remove all in other subfolders
            return true;
        }
        internal static bool IsMemberOfFolderAllLevels(this IIpaPackageEntry entry, CIString folder)
        {
            if (string.IsNullOrEmpty(entry.Path.Value)) return false;
            return entry.Path.Value.StartsWith(folder);
        }

        /// <summary>
        /// The same prefix test as IsMemberOfFolderAllLevels, but without its empty-path check
        /// first.
        /// </summary>
        internal static bool IsDescendantOf(this IIpaPackageEntry entry, CIString folder)
        {
            return entry.Path.Value.StartsWith(folder);
        }

        /// <summary>
        /// "Payload/A.app/Info.plist" gives "Payload/A.app/", and a directory entry
        /// "Payload/A.app/" maps to itself. A root-level file gives "/".
        /// </summary>
        internal static CIString GetDirectoryPathUnix(this IIpaPackageEntry entry)
        {
            var getDirectoryName = Path.GetDirectoryName(entry.Path).Replace('\\', '/');
            if (!getDirectoryName.EndsWith("/"))
                getDirectoryName += "/";
            var dir = (CIString)getDirectoryName;
            return dir;
        }

        internal static CIString GetDirectoryName(this IIpaPackageEntry entry)
        {
            var paths = entry.GetDirectoryPathUnix().Value.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
            // A root-level entry yields "/", which splits into no segments, so there is no
            // directory name.
            if (paths.Length == 0) return null;

            return (CIString)paths.Last();
        }

        internal static CIString GetName(this IIpaPackageEntry entry)
        {
            return (CIString)Path.GetFileName(entry.Path).Replace('\\', '/');
        }

        internal static CIString PathCombineUnix(CIString path, CIString path2)
        {
            return (CIString)Path.Combine(path, path2).Replace('\\', '/');
        }
    }
}
