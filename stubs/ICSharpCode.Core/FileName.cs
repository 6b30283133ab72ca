// Stand-in of the IDE framework's file name (ICSharpCode.Core, not served): a normalized path, compared without case.
using System;
using System.IO;

namespace ICSharpCode.Core
{
    public sealed class FileName : IEquatable<FileName>
    {
        readonly string normalizedFileName;

        public FileName(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }
            normalizedFileName = FileUtility.NormalizePath(fileName);
        }

        public static FileName Create(string fileName)
        {
            return fileName == null ? null : new FileName(fileName);
        }

        public static implicit operator string(FileName fileName) => fileName?.normalizedFileName;

        public override string ToString() => normalizedFileName;

        public bool Equals(FileName other) => other != null && string.Equals(normalizedFileName, other.normalizedFileName, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as FileName);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(normalizedFileName);
    }
}
