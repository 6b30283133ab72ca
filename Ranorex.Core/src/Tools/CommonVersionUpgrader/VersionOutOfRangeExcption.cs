using System;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// The Ranorex version of a file lies outside the versions the upgraders accept.
    /// </summary>
    [Serializable]
    internal sealed class VersionOutOfRangeExcption : Exception
    {
        public VersionOutOfRangeExcption(string message, AbsoluteFilePath file)
            : base(message)
        {
            File = file;
        }

        public AbsoluteFilePath File { get; }
    }
}
