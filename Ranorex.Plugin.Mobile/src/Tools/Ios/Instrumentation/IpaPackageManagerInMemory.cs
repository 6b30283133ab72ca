using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Ionic.Zip;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Instrumentation;
using Ranorex.Libs;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Represents an ipa package held in memory.
    /// </summary>
    internal sealed class IpaPackageManagerInMemory : IIpaPackage, IDisposable
    {
        private const string PayloadFolderName = "Payload/";

        static readonly uint UNIX_FILETYPE_MASK;
        static readonly uint UNIX_SYMLINK;
        static readonly byte UNIX_MADE_ID;
        static readonly byte MAC_MADE_ID;
        static readonly byte OSX_MADE_ID;
        static IpaPackageManagerInMemory()
        {
            UNIX_FILETYPE_MASK = 0xF000;
            UNIX_SYMLINK = 0xa000;
            UNIX_MADE_ID = 3;
            MAC_MADE_ID = 7;
            OSX_MADE_ID = 19;
            //This is a workaround for the following exception ::= System.NotSupportedException: No data is available for encoding 65001
            //With a call on encoding the following exception happens.n
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // for the bug details, see 
            // http://stackoverflow.com/questions/49215791/vs-code-c-sharp-system-notsupportedexception-no-data-is-available-for-encodi
        }


        private readonly string ipaPackagePath;
        private readonly ReadOptions readOptions = new ReadOptions() { Encoding = Encoding.UTF8 };
        private ZipFile readingZipFile;
        private ZipFile outputZipFile;


        public HashSet<IIpaPackageEntry> Entries { get; } = new HashSet<IIpaPackageEntry>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IpaPackageManagerInMemory" /> class.
        /// </summary>
        /// <param name="ipaPackagePath">The path of the instrumented ipa package ("*.ipa").</param>
        internal IpaPackageManagerInMemory(string ipaPackagePath)
        {
            this.ipaPackagePath = ipaPackagePath ?? throw new ArgumentNullException(nameof(ipaPackagePath));

            this.readingZipFile = ZipFile.Read(this.ipaPackagePath, this.readOptions);
            this.outputZipFile = new ZipFile(readOptions.Encoding);
            outputZipFile.ParallelDeflateThreshold = -1;
        }

        /// <summary>
        /// Returns the content of the zip file.
        /// </summary>
        public override string ToString()
        {
            return readingZipFile.ToString();
        }

        /// <summary>
        /// Extracts the specified zipped ipa package file ("*.ipa").
        /// </summary>
        public void Extract()
        {
            foreach (var r in readingZipFile.Entries)
            {
                var isAppleSymlink = IsAppleSymlink(r);

                this.Entries.Add(new IpaPackageReadonlyEntry(r, isAppleSymlink));
            }
        }

        /// <summary>
        /// Creates the zipped instrumented + signed ipa package file ("instrumented_signed.ipa").
        /// </summary>
        public void CreateIpa(CIString ipaPackagePath)
        {
            if (ipaPackagePath == null) throw new ArgumentNullException(nameof(ipaPackagePath));
            FileSystem.DeleteFileIfExists(ipaPackagePath);

            foreach (var e in Entries)
            {
                AddZipEntryDirectly((ZipEntry)e.GetZipEntry(), outputZipFile);
               
            }

            outputZipFile.Save(ipaPackagePath);
        }


        public IIpaPackageEntry GetEntry(CIString path)
        {
            return Entries.FirstOrDefault(e => path.Equals(e.Path));
        }


        /// <summary>
        /// Gets the path of the directory "*.app" which is located in the zipped ipa package. *.app can have different filename like "Runner.app", "WikipediaDev.app".
        /// </summary>
        /// <returns>The folder path of the first "*.app" which was found in the specified zip stream.</returns>
        public CIString GetFirstFolderInPayloadFolder()
        {
            var result = Entries.FirstOrDefault(e => e.IsDirectory
            && !string.Equals((string)e.Path, PayloadFolderName, StringComparison.InvariantCultureIgnoreCase)
             && e.Path.Value.StartsWith(PayloadFolderName, StringComparison.InvariantCultureIgnoreCase))?.Path;

            if (result != null) return result;

            result = Entries.FirstOrDefault(e => e.Path.Value.StartsWith(PayloadFolderName, StringComparison.InvariantCultureIgnoreCase)
                                        && e.Path.Value.Count(c => c == '/') > 1)?.Path;
            if (result == null) return null;
            var sections = result.Value.Split('/');
            return IpaPackageEntry.PathCombineUnix((CIString)sections[0], (CIString)(sections[1] + "/"));
        }

        public IIpaPackageEntry CreateEntry(CIString path, byte[] data, bool? isBinary)
        {
            var zipEntry = outputZipFile.AddEntry(path, data);
            outputZipFile.RemoveEntry(zipEntry);
            return new IpaPackageReadonlyEntry(zipEntry, false, isBinary);
        }

        public void AddEntry(CIString path, byte[] data, bool? isBinary)
        {
            var entry = CreateEntry(path, data, isBinary);

            this.Entries.Add(entry);
        }

        public void UpdateEntry(IIpaPackageEntry entry)
        {
            this.Entries.Remove(entry);
            this.Entries.Add(entry);
        }

        public void RemoveEntry(CIString path)
        {
            //Removes the IIpaPackageEntry which is registered in hashset Entries. (not the zip entry, because we only register "IIpaPackageEntries"). 
            Entries.RemoveWhere(e => e.Path.Equals(path));
        }

        /// <summary>
        /// Unix symlinks need some special care. Check if the symlink was created on a Unix system. This is needed since hard links look like symlinks. See http://stackoverflow.com/questions/34753920/how-can-i-tell-if-a-file-in-a-zip-is-a-symlink-when-using-the-dotnetzip-library
        /// </summary>
        private static bool IsAppleSymlink(ZipEntry symlink)
        {
            return (((uint)symlink.Attributes >>16 ) & 0xffff &  UNIX_FILETYPE_MASK) == UNIX_SYMLINK // Is symlink
                   && WasCreatedOnAppleOs(GetVersionMadeBy(symlink));
        }

        private static void AddZipEntryDirectly(ZipEntry zipEntry, ZipFile newZip)
        {
            BindingFlags allPrivateFlags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(ZipFile).GetMethod("InternalAddEntry", allPrivateFlags)
                .Invoke(newZip, new object[] {zipEntry.FileName, zipEntry});
            
        }

        private static short GetVersionMadeBy(ZipEntry symlink)
        {
            var versionMadePrefix = "Version Made By: ";
            var idx = symlink.Info.IndexOf(versionMadePrefix) + versionMadePrefix.Length;
            var sub = symlink.Info.Substring(idx);
            var lineEnd = sub.IndexOf("\n");
            short.TryParse(sub.Substring(0, lineEnd), out var versionMadeBy);
            return versionMadeBy;
        }

        private static bool WasCreatedOnAppleOs(short versionMadeBy)
        {
            var op = (byte) (versionMadeBy >> 8);
            if (op != UNIX_MADE_ID && op != MAC_MADE_ID && op != OSX_MADE_ID)
                return false;

            return true;
        }

        public void Dispose()
        {
            readingZipFile?.Dispose();
            readingZipFile = null;
            outputZipFile?.Dispose();
            outputZipFile = null;
        }
    }
}
