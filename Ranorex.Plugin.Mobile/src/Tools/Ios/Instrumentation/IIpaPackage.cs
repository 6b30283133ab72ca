using System;
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// An ipa package (zip) whose entries are read, replaced and written again while an app is re-signed.
    /// </summary>
    internal interface IIpaPackage : IDisposable
    {
        HashSet<IIpaPackageEntry> Entries { get; }

        void Extract();

        void CreateIpa(CIString ipaPackagePath);

        IIpaPackageEntry GetEntry(CIString path);

        CIString GetFirstFolderInPayloadFolder();

        IIpaPackageEntry CreateEntry(CIString path, byte[] data, bool? isBinary);

        void AddEntry(CIString path, byte[] data, bool? isBinary);

        void UpdateEntry(IIpaPackageEntry entry);
    }
}
