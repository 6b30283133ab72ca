/*
 * Signing units for parts of an app bundle, all built on BaseSignUnit. FrameworkSignUnit rewrites
 * the Info.plist and writes a CodeResources file for the binary's directory, registering both in
 * the package before the base signing runs. AppExtensionSignUnit first adds
 * embedded.mobileprovision next to its Info.plist. DylibSignUnit keeps the base behaviour.
 * IosCertInfo exposes a certificate's friendly name.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal sealed class AppExtensionSignUnit : FrameworkSignUnit
    {

        #region Constructor
        public AppExtensionSignUnit(
            IIpaPackageEntry binaryEntry,
            IIpaPackageEntry infoPListEntry,
            CIString codeResourcesCreationPath,
            InstrumentIpaOptions options,
            IPathService pathService, IIpaPackage ipaPackage)
            : base(binaryEntry, infoPListEntry, codeResourcesCreationPath, options, pathService, ipaPackage)
        {

        }
        #endregion

        public override void Sign()
        {
            //Add embedded.mobileprovision
            var mobileProvisionPath = IpaPackageEntry.PathCombineUnix(IpaPackageEntry.GetDirectoryPathUnix(infoPListEntry), (CIString) "embedded.mobileprovision");

            // For "Payload/A.app/PlugIns/E.appex/Info.plist" the file goes to
            // "Payload/A.app/PlugIns/E.appex/embedded.mobileprovision", holding the bytes of
            // options.ProvisionPath.
            var ipaPackageEntry = ipaPackage.CreateEntry(mobileProvisionPath, File.ReadAllBytes(options.ProvisionPath), false);
            //Important: since the embeddded.mobileprovision file was not registered in 'ipaPackage.Entries', we need to register it.
            ipaPackage.UpdateEntry(ipaPackageEntry);

            // This runs last, so the provisioning file is already in ipaPackage.Entries when
            // FrameworkSignUnit.Sign builds CodeResources from them.
            base.Sign();
        }

    }
    internal sealed class DylibSignUnit : BaseSignUnit
    {
        #region Constructors
        public DylibSignUnit(
            IIpaPackageEntry binaryEntry,
            InstrumentIpaOptions options,
            IPathService pathService, IIpaPackage ipaPackage)
            : base(binaryEntry, options, pathService, ipaPackage)
        {
        }
        #endregion
    }

    /// <summary>
    /// A file path, which is allocated to a "normal" installed app or a Framework
    /// </summary>
    internal class FrameworkSignUnit : BaseSignUnit
    {
        /// <summary>
        /// Sign swaps this field for the entry rebuilt from the rewritten Info.plist.
        /// </summary>
        protected IIpaPackageEntry infoPListEntry;
        private readonly CIString codeResourcesPath;
        protected override bool IsBinaryEntry { get; } = true;
            #region Constructor
            public FrameworkSignUnit(
            IIpaPackageEntry binaryEntry,
            IIpaPackageEntry infoPListEntry,
            CIString codeResourcesCreationPath,
            InstrumentIpaOptions options,
            IPathService pathService, IIpaPackage ipaPackage)
            : base(binaryEntry, options, pathService, ipaPackage)
        {
            infoPListEntry.CheckNotNull(nameof(infoPListEntry));
            codeResourcesCreationPath.CheckNotNull(nameof(codeResourcesCreationPath));
            this.infoPListEntry = infoPListEntry;
            this.codeResourcesPath = codeResourcesCreationPath;
        }
        #endregion

        public override void Sign()
        {
            //Read and reset Info.plist  
            infoPListData = InfoPList.Create(infoPListEntry).SaveData();
            // The new entry keeps the old path, and the field now points to it instead of the
            // entry that was read.
            infoPListEntry = ipaPackage.CreateEntry(infoPListEntry.Path, infoPListData, false);

            //Important: since the info.plist file was not registered in 'ipaPackage.Entries', we need to register it :)
            ipaPackage.UpdateEntry(infoPListEntry);

            // This comes after the Info.plist update, so CodeResources sees the rewritten file
            // among the entries of the binary's directory.
            var codeResources = new CodeResources(BinaryEntry.GetDirectoryPathUnix(),
                ipaPackage.Entries);

            //Create CodeResources data (resourceRules.plist)
            codeResourcesData = codeResources.SaveData();
            var codeResourcesEntry = ipaPackage.CreateEntry(codeResourcesPath, codeResourcesData, false);
            //Important: since the resourceRules.plist file was not registered in 'ipaPackage.Entries', we need to register it :)
            ipaPackage.UpdateEntry(codeResourcesEntry);

            // The base signing starts only once Info.plist and CodeResources are both registered.
            base.Sign();
        }
    }


    internal sealed class IosCertInfo
    {

        private readonly X509Certificate2 cert;

        public IosCertInfo(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public string FriendlyName => cert.FriendlyName;
    }
}
