/*
 * Collects one sign unit per binary of an app and signs them in the order collected.
 * CreateAndAddCodeSigningUnits queues every dylib file under the app folder first. It then queues
 * the framework and appex folders that hold an Info.plist and the executable it names, deepest
 * first, and the main app binary last. SignAndUpdatePackageUnits calls Sign on each unit, which
 * replaces that binary's entry in the package. Units accumulate in the list across calls, so a
 * second collecting call adds every unit again.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Signs the binaries of an app bundle anew: loose dylibs and frameworks first, then app extensions, the app
    /// itself last, so that each bundle's CodeResources seals the signed code it holds.
    /// </summary>
    internal sealed class IosSigningService
    {
        /// <summary>
        /// Folder entries are matched with a trailing slash, so only bundle folders qualify.
        /// </summary>
        private const string FrameworkExtension = ".framework/";
        private const string AppExtensionExtension = ".appex/";

        private readonly List<BaseSignUnit> signUnits = new List<BaseSignUnit>();

        public void CreateAndAddCodeSigningUnits(IIpaPackage ipaPackage, IosAppInfo appInfo, InstrumentIpaOptions options, IPathService pathService)
        {
            var entries = ipaPackage.Entries.ToList();
            var bundleDirs = entries.Where(e => e.IsDirectory && e.IsDescendantOf(appInfo.IpaBinDir)
                                                && (e.Path.Value.EndsWith(FrameworkExtension) || e.Path.Value.EndsWith(AppExtensionExtension)))
                                    .Select(e => e.Path)
                                    .ToList();

            // Every dylib under the app folder, at any depth and also inside bundles, gets its own
            // unit ahead of all bundle units; symlink entries are left out.
            foreach (var dylib in entries.Where(e => !e.IsDirectory && !e.IsSymLink && e.IsDescendantOf(appInfo.IpaBinDir)
                                                     && e.Path.Value.EndsWith(".dylib")))
            {
                signUnits.Add(new DylibSignUnit(dylib, options, pathService, ipaPackage));
            }

            // deeper bundles first: a framework inside an extension is signed before the extension
            foreach (var bundleDir in bundleDirs.OrderByDescending(d => d.Value.Count(c => c == '/')))
            {
                // A bundle folder without an Info.plist, or without the executable its Info.plist
                // names, is skipped, so its binary is not re-signed.
                var infoPListEntry = ipaPackage.GetEntry(IpaPackageEntry.PathCombineUnix(bundleDir, (CIString)InfoPList.Name));
                if (infoPListEntry == null)
                {
                    continue;
                }
                var binaryEntry = ipaPackage.GetEntry(IpaPackageEntry.PathCombineUnix(bundleDir, (CIString)InfoPList.Create(infoPListEntry).BundleExeName));
                if (binaryEntry == null)
                {
                    continue;
                }
                var codeResourcesPath = IpaPackageEntry.PathCombineUnix(bundleDir, (CIString)CodeResources.CodeResourceFullName);
                // Appex folders get an AppExtensionSignUnit; every other matched folder, that is a
                // framework, gets a FrameworkSignUnit.
                signUnits.Add(bundleDir.Value.EndsWith(AppExtensionExtension)
                    ? new AppExtensionSignUnit(binaryEntry, infoPListEntry, codeResourcesPath, options, pathService, ipaPackage)
                    : new FrameworkSignUnit(binaryEntry, infoPListEntry, codeResourcesPath, options, pathService, ipaPackage));
            }

            // The main app also gets an AppExtensionSignUnit, built from the app info's paths; if
            // its binary entry is missing, the unit's null check throws.
            signUnits.Add(new AppExtensionSignUnit(
                ipaPackage.GetEntry(appInfo.MainBinaryPath),
                ipaPackage.GetEntry(appInfo.MainInfoPListPath),
                IpaPackageEntry.PathCombineUnix(appInfo.IpaBinDir, (CIString)CodeResources.CodeResourceFullName),
                options, pathService, ipaPackage));
        }

        public void SignAndUpdatePackageUnits()
        {
            // Signing follows list order. An exception from one unit ends the loop, and entries
            // replaced by earlier units stay replaced.
            foreach (var signUnit in signUnits)
            {
                signUnit.Sign();
            }
        }
    }
}
