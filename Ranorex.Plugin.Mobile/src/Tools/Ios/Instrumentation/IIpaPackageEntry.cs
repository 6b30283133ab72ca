using Ranorex.Common.Types;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// One file or folder of an ipa package; entries are told apart by their path.
    /// </summary>
    internal interface IIpaPackageEntry
    {
        CIString Path { get; }

        bool IsDirectory { get; }

        bool IsSymLink { get; }

        /// <summary>
        /// Whether the entry is a binary (Mach-O); null where not known.
        /// </summary>
        bool? IsBinary { get; }

        byte[] GetData();

        object GetZipEntry();
    }
}
