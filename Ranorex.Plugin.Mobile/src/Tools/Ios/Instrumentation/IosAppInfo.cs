/*
 * Gathers, in the constructor, what instrumentation needs to know about an IPA package. It finds
 * the first folder under Payload and parses its Info.plist for the bundle id, minimum OS version,
 * device families and executable name, then checks that the main binary exists. It loads the
 * bundle's embedded.mobileprovision and the provisioning profile named in the instrument options,
 * taking the allowed device UDIDs from the latter. Finally it reads the main binary as Mach-O to
 * list CPU slices and detect encryption, and checks it for static-library instrumentation.
 * GetDifferenceWarnings compares the two profiles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NLog;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal sealed class IosAppInfo
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		#region --- interface IosAppInfo ---
		public static readonly List<IosCpuType> NoSupportedCpus
			= new List<IosCpuType>();

		/// <summary>
		/// Filled by LoadIpaBinInfo with one CPU type per architecture slice of the main binary.
		/// </summary>
		private readonly IList<IosCpuType> supportedCpuTypes = new List<IosCpuType>();

		private CIString instrumentOptionsMobileProvisionPath;

	    public IosAppInfo(IIpaPackage ipaPackage, CIString instrumentOptionsMobileProvisionPath)
	    {
	        this.instrumentOptionsMobileProvisionPath = instrumentOptionsMobileProvisionPath;
            ipaPackage.CheckNotNull("ipaPackage");
			IpaBinDir = ipaPackage.GetFirstFolderInPayloadFolder();
			if(IpaBinDir == null)
			{
                throw new FileNotFoundException($"Could not find binary folder for IPA package '{ipaPackage}'.");
			}

		    MainInfoPListPath = IpaPackageEntry.PathCombineUnix(IpaBinDir, "Info.plist");
            var mainInfoPlist = InfoPList.Create(ipaPackage.Entries.FirstOrDefault(e => e.Path == MainInfoPListPath));
            BundleId = mainInfoPlist.BundleIdentifier;
            MinimumOsVersion = mainInfoPlist.MinimumOsVersion;
            SupportedDeviceFamilies = mainInfoPlist.UiDeviceFamilies;
		    // The executable name comes from CFBundleExecutable or, when that key is absent, from
		    // the name of the Info.plist's directory.
		    MainBinaryPath = IpaPackageEntry.PathCombineUnix(IpaBinDir, mainInfoPlist.BundleExeName);

			var mainBinaryPathEntry = (IIpaPackageEntry)ipaPackage.GetEntry(MainBinaryPath);
			if(mainBinaryPathEntry == null)
			{
			    throw new FileNotFoundException($"Could not find main binary file '{MainBinaryPath}'.");
			}

			CIString embeddedPListPath = IpaPackageEntry.PathCombineUnix(IpaBinDir, "embedded.mobileprovision");
			using (var inMemoryStream = IosUtil.CreateReadonlyExposableMemoryStream(ipaPackage.Entries.FirstOrDefault(e => e.Path == embeddedPListPath).GetData()))
			{
                EmbeddedProvisionPList = ProvisionPList.Create(inMemoryStream);
			}

            // Device UDIDs and the all-devices flag come from this profile, not from the embedded
            // one.
            InstrumentOptionsProvisionPList = ProvisionPList.Create(instrumentOptionsMobileProvisionPath);

            SupportedDeviceUdids = InstrumentOptionsProvisionPList.DeviceUdids;
            AllDeviceIdsAllowed = InstrumentOptionsProvisionPList.HasProvisionsAllDevicesKey;

            // The binary is read once and the same bytes serve both the Mach-O parse and the
            // instrumentation check.
            var mainBinaryData = mainBinaryPathEntry.GetData();
            LoadIpaBinInfo(mainBinaryData);

			HasStaticInstrumentation = IsInstrumentedWithStaticLib(mainBinaryData);
		}

		internal ProvisionPList EmbeddedProvisionPList { get; }

		internal ProvisionPList InstrumentOptionsProvisionPList { get; }

		internal string BundleId { get; }

		internal Version MinimumOsVersion { get; }

		internal bool HasStaticInstrumentation	{ get; }
		internal bool HasEncryptionSystem { get; private set; }

        internal CIString IpaBinDir { get; }


		internal CIString MainBinaryPath { get; }

        internal CIString MainInfoPListPath { get; }

		internal ReadOnlyCollection<UiDeviceFamily> SupportedDeviceFamilies { get; }

		internal IList<IosCpuType> SupportedCpuTypes
		{
			get { return supportedCpuTypes; }
		}

        internal ReadOnlyCollection<CaseInsensitiveString> SupportedDeviceUdids { get; }

        internal bool AllDeviceIdsAllowed { get; }

        /// <summary>
        /// The embedded profile is the base of the comparison and the options profile the other
        /// side; the two strings label them in the warnings.
        /// </summary>
        internal List<string> GetDifferenceWarnings()
        {
            return EmbeddedProvisionPList.GetDifferenceWarnings(
                "embedded.MobileProvision",
                instrumentOptionsMobileProvisionPath.ToString(),
                InstrumentOptionsProvisionPList);
        }

		private static bool IsInstrumentedWithStaticLib(byte[] mainBinaryData)
		{
			var check = new InstrumentationCheck(mainBinaryData);
			return check.IsStaticLibInstrumented();
		}

		private void LoadIpaBinInfo(byte[] mainBinaryData)
		{
            using (var inMemoryStream = IosUtil.CreateReadonlyExposableMemoryStream(mainBinaryData))
            using (var macHOReaderWriter = MachOReaderWriter.Create(inMemoryStream))
            {
                foreach (var architecture in macHOReaderWriter.Architectures)
                {
                    // One CPU type is added per slice, in the order the reader lists the
                    // architectures.
                    IosCpuType cpuType = IosUtil.GetIosCpuTypeFromApp(architecture);
                    supportedCpuTypes.Add(cpuType);
                    logger.Info(() => $"Supported CPU slice: {cpuType}");
                }


                var encryptionInfoCommands = IosUtil.GetCommands<EncryptionInfoCommand>(macHOReaderWriter);
                // The binary counts as encrypted when any encryption info command has a non-zero
                // CryptId; with no such commands, the flag is false.
                HasEncryptionSystem = encryptionInfoCommands.Any(c => c.CryptId != 0);
            }
        }
		#endregion
	}
    
}
