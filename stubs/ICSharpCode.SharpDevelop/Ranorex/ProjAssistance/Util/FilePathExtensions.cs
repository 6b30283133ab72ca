// Stand-in of the IDE framework fork's file path helpers (ICSharpCode.SharpDevelop.Ranorex.ProjAssistance.Util, not
// served): whether a file is a code file, and a path with another extension.
using System;
using System.IO;
using Ranorex.Common.Types;

namespace ICSharpCode.SharpDevelop.Ranorex.ProjAssistance.Util
{
    public static class FilePathExtensions
    {
        public static bool IsSourceFile(this string fileName)
        {
            var extension = Path.GetExtension(fileName ?? string.Empty);
            return extension.Equals(".cs", StringComparison.OrdinalIgnoreCase) || extension.Equals(".vb", StringComparison.OrdinalIgnoreCase);
        }

        public static string ChangeFileExtension(this string fileName, FileExtension extension)
        {
            return Path.ChangeExtension(fileName, extension.Value.Length == 0 ? null : extension.Value);
        }
    }
}
