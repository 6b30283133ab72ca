using System;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// The Ranorex version of a file could not be read.
    /// </summary>
    [Serializable]
    internal sealed class VersionUnknownException : Exception
    {
        public VersionUnknownException(string message, AbsoluteFilePath file)
            : base(message)
        {
            File = file;
        }

        public AbsoluteFilePath File { get; }
    }
}
