using System.IO;
using Ionic.Zip;
using Ranorex.Common.Types;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// An ipa package entry over a zip entry. A changed file becomes a new entry with the same path, which replaces
    /// the old one in the package's entry set (equality is by path).
    /// </summary>
    internal sealed class IpaPackageReadonlyEntry : IIpaPackageEntry
    {
        private readonly ZipEntry zipEntry;
        private byte[] data;

        public IpaPackageReadonlyEntry(ZipEntry zipEntry, bool isAppleSymlink, bool? isBinary = null)
        {
            this.zipEntry = zipEntry;
            Path = (CIString)zipEntry.FileName;
            IsSymLink = isAppleSymlink;
            IsBinary = isBinary;
        }

        public CIString Path { get; }

        public bool IsDirectory => zipEntry.IsDirectory;

        public bool IsSymLink { get; }

        public bool? IsBinary { get; }

        public byte[] GetData()
        {
            if (data == null)
            {
                using (var stream = new MemoryStream())
                {
                    // an entry added from memory has not been written to a zip yet: its source stream holds the data
                    if (zipEntry.Source == ZipEntrySource.Stream && zipEntry.InputStream != null)
                    {
                        zipEntry.InputStream.Position = 0;
                        zipEntry.InputStream.CopyTo(stream);
                    }
                    else
                    {
                        zipEntry.Extract(stream);
                    }
                    data = stream.ToArray();
                }
            }
            return data;
        }

        public object GetZipEntry()
        {
            return zipEntry;
        }

        public override bool Equals(object obj)
        {
            return obj is IIpaPackageEntry other && Path.Equals(other.Path);
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }

        public override string ToString()
        {
            return (string)Path;
        }
    }
}
