/*
 * Produces an instrumented and/or re-signed copy of an IPA. The package is extracted in memory and
 * described by IosAppInfo. In instrument mode, apps that are already linked or encrypted are
 * rejected. Otherwise the automation dylib is added next to the main binary, and a load command
 * for it is added to every Mach-O header of that binary. In sign mode, IosSigningService then
 * signs the package. The result is written as "<name>-instrumented<ext>" beside the source file.
 * AppInfo and InstrumentedIpaFileName are filled only by StartInstrumentation, so read them after
 * it returns.
 */
using System;
using System.IO;
using Ranorex.Common.Types;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal sealed class IosInstrumentation
    {
        readonly string ipaFileName;
        readonly string dylibSourceFileName;
        readonly int progressStart;
        readonly int progressDelta;
        /// <summary>
        /// Defaults to both steps. The constructor reduces this to Sign alone when ResignOnly is
        /// set, which skips all binary changes.
        /// </summary>
        readonly InstrumentationMode mode = InstrumentationMode.Instrument | InstrumentationMode.Sign;
        readonly InstrumentIpaOptions instrumentationOptions;
        readonly IPathService pathService;
        readonly Action<int, string> ProgressChangedDel;

        public IosInstrumentation(string ipaFileName, IPathService pathService, Action<int, string> progressChangedDel,
                                  int progress, int progressDelta, InstrumentIpaOptions instrumentationOptions)
        {
            if (progressChangedDel == null)
            {
                throw new ArgumentNullException(nameof(progressChangedDel));
            }

            ProgressChangedDel = progressChangedDel;
            this.pathService   = pathService;
            // The dylib's location is resolved once, here. Its bytes are read from disk only
            // later, during StartInstrumentation.
            this.dylibSourceFileName = pathService.GetSpecialPath(RemotePlatform.Ios, "RxAutomation.dylib");

            this.ipaFileName = ipaFileName;
            this.progressStart = progress;
            this.progressDelta = progressDelta;
            this.instrumentationOptions = instrumentationOptions.CheckNotNull(nameof(instrumentationOptions));
					
			if (instrumentationOptions.ResignOnly)
			{
				mode = InstrumentationMode.Sign;
			}
        }

        internal IosAppInfo AppInfo { get; private set; }

        internal string InstrumentedIpaFileName { get; private set; }

        public void StartInstrumentation()
        {
            // Integer division gives two progress points. For progressDelta 25, halfProgress is
            // 12, so the reports are start+12 and start+24.
            int halfProgress = this.progressDelta / 2;
            
            using (IIpaPackage zipPackage = new IpaPackageManagerInMemory(ipaFileName))
            {
				zipPackage.Extract();

				AppInfo = new IosAppInfo(zipPackage, this.instrumentationOptions.ProvisionPath);
				CIString ipaBinFolder = AppInfo.IpaBinDir;
                // Bit tests against mode, so each step runs only when its flag is set.
                if ((mode & InstrumentationMode.Instrument) != 0)
                {
                    // The checks run before anything is added to the package, so a rejected app
                    // leaves the in-memory package unchanged.
                    IosInstrumentation.ThrowNotSupportedExceptionIfNecessary(AppInfo);

					// Copy dylib to app bundle
					ProgressChangedDel(this.progressStart + halfProgress, MobileResources.IosInstrumentationStartInstrumentationText);
					string dylibName         = Path.GetFileName(this.dylibSourceFileName);
					string dylibInIpaFileName = IpaPackageEntry.PathCombineUnix(ipaBinFolder, dylibName);
					zipPackage.AddEntry(dylibInIpaFileName, File.ReadAllBytes(this.dylibSourceFileName), false); // don't compress, as probably be loaded with mmap
	
					// Modify main binary
					byte[] mainBinaryData = zipPackage.GetEntry(AppInfo.MainBinaryPath).GetData();
	
					// link against automation dylib
					byte[] neweSreMainBinaryData = IosInstrumentation.AddDylibMachOHeader(mainBinaryData, "@executable_path/" + dylibName);
				
					// The patched binary is stored compressed, unlike the dylib. UpdateEntry
					// replaces the existing entry at the same path.
					var mainBinEntry = zipPackage.CreateEntry(AppInfo.MainBinaryPath, neweSreMainBinaryData, true);
					zipPackage.UpdateEntry(mainBinEntry);
				}

                // Signing comes after instrumentation so that the signature covers the added dylib
                // and the modified main binary.
                if ((mode & InstrumentationMode.Sign) != 0)
                {
                    // def: CodeSign    
					ProgressChangedDel(this.progressStart + 2 * halfProgress, MobileResources.IosInstrumentationStartSigningText);
					var signingService = new IosSigningService();
					signingService.CreateAndAddCodeSigningUnits(zipPackage, AppInfo, this.instrumentationOptions, this.pathService);
					signingService.SignAndUpdatePackageUnits();
                }
                
                // The output path is derived from the input path, so any existing file of that
                // name is the target of CreateIpa.
                InstrumentedIpaFileName = IosInstrumentation.GetInstrumentedIpaFileName(ipaFileName);
                zipPackage.CreateIpa(new CIString(InstrumentedIpaFileName));
            }
        }

        /// <summary>
        /// Checks run in order: null argument, then an already linked engine, then encryption. The
        /// first match throws.
        /// </summary>
        static void ThrowNotSupportedExceptionIfNecessary(IosAppInfo appInfo)
		{
            if (appInfo == null) {
                throw new ArgumentNullException(nameof(appInfo));
            }

            if (appInfo.HasStaticInstrumentation){
                throw new NotSupportedException(MobileResources.IosInstrumentationAlreadyLinkedErrorMessage);
            }

            // Check encryption key on binary
            if (appInfo.HasEncryptionSystem){
                throw new NotSupportedException(MobileResources.IosInstrumentationEncryptionSystemFoundErrorMessage);
            }
        }

        /// <summary>
        /// Example: "C:\apps\My.ipa" becomes "C:\apps\My-instrumented.ipa". With a bare "My.ipa",
        /// the directory is empty and the result is "My-instrumented.ipa".
        /// </summary>
        static string GetInstrumentedIpaFileName(string ipaFileName)
        {
            return Path.Combine(Path.GetDirectoryName(ipaFileName),
                                Path.GetFileNameWithoutExtension(ipaFileName) + "-instrumented" + Path.GetExtension(ipaFileName));
        }

        /// <summary>
        /// Adds the same dylib command to each header that the reader returns. Save then produces
        /// the complete new binary bytes.
        /// </summary>
        static byte[] AddDylibMachOHeader(byte[] mainBinaryData, string dylibName)
        {
            using (var mainBinaryStream = IosUtil.CreateReadonlyExposableMemoryStream(mainBinaryData))
            using (var mach = MachOReaderWriter.Create(mainBinaryStream))
            {           
                foreach (var header in mach.GetHeaders())
                {
                    header.AddDylibCommand(dylibName);
                }
                return mach.Save();
            }
        }
    }
}
