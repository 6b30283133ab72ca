/*
 * Turns an Android APK into an instrumented copy whose activities call a static Hook on resume and
 * UnHook on pause. Instrument is the only entry point. It copies the APK, decodes it with apktool
 * and rewrites the manifest, then edits smali classes, rebuilds, page-aligns with zipalign, signs
 * with apksigner and copies the result to a store path. Every intermediate location comes from
 * IPathService: GetSpecialPath gives fixed tool and temp paths, and GetOperationResultPath gives
 * per-APK result paths keyed by an operation name. The steps only find each other's output because
 * they agree on those keys: "instrument", "align", "sign" and "copyinstrumentedtostore". Progress
 * goes to an optional BackgroundWorker, and text messages go to registered subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using NLog;
using Ranorex.Common.Process;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    /// <summary>
    /// Holds per-run state in the fields bgw, featureFlags and pathService, which Instrument sets
    /// before it runs any step. A single instance should therefore not run two instrumentations at
    /// the same time.
    /// </summary>
    internal sealed class ApkFileInstrumenter : BackgroundWorkerSupported, IMessagePublisher
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Comes from the constructor and never changes. It supplies InstrumentTimeout, which every
        /// external java or zipalign process is given.
        /// </summary>
        private readonly IToolConfig config;
        /// <summary>
        /// Starts as the factory-created service. Instrument replaces it when the feature flags ask
        /// for an override path service, so later calls keep whichever service was set last.
        /// </summary>
        private IPathService pathService;
        private InstrumentationFeatureFlags featureFlags;

        /// <summary>
        /// May be null. ReportProgress checks for that, so the pipeline also runs without a worker.
        /// </summary>
        private BackgroundWorker bgw;
        private readonly MessagePublisher messagePublisher = new MessagePublisher();

        /// <summary>
        /// A null config throws at once. The default path service is built here so that a path
        /// service exists even before Instrument applies any override.
        /// </summary>
        public ApkFileInstrumenter(IToolConfig config)
        {
            this.config = config ?? throw new ArgumentNullException("config");
            var pathServiceFactory = new PathServiceFactory();
            this.pathService = pathServiceFactory.Create();
        }
        
        /// <summary>
        /// Always false, so every external tool process is started without a visible window.
        /// </summary>
        private static bool ShowProcessWindows => false;

        /// <summary>
        /// Percentages passed to the BackgroundWorker as the pipeline moves on. InstrumentFiles and
        /// InstrumentFilesStatic interpolate between ProgressInstrumentationDependencies (50) and
        /// 70 with a span of 20 taken from ProgressCopingDone.
        /// </summary>
        private const int ProgressDeleteOldTemp = 5;
        private const int ProgressPreparationsDone = 10;
        private const int ProgressCopingDone = 20;
        private const int ProgressDecompilationDone = 30;
        private const int ProgressInstrumentationSmaliRedist = 40;
        private const int ProgressInstrumentationDependencies = 50;
        private const int ProgressInstrumentationDone = 70;
        private const int ProgressCompilationDone = 80;
        private const int ProgressSignDone = 90;
        private const int ProgressCustomFilesDone = 95;
        private const int ProgressAlignDone = 99;

        /// <summary>
        /// The classic Windows path length limit. MoveSmaliFiles skips any file whose source or
        /// destination path reaches this length.
        /// </summary>
        private const int MAX_PATH = 260;

        /// <summary>
        /// The search pattern "*.smali" is built from this value to list every class file in the
        /// decoded tree.
        /// </summary>
        private const string DecompiledFileExtension = ".smali";
        /// <summary>
        /// Method signatures as SmaliClass looks them up. They are case sensitive, and the trailing
        /// V is the smali void return type.
        /// </summary>
        private const string SmaliMethodResume = "onResume()V";
        private const string SmaliMethodResumeLine = "invoke-static {p0}, Lcom/ranorex/android/RanorexAndroidAutomation;->Hook(Landroid/app/Activity;)V";
        private const string SmaliMethodPause = "onPause()V";
        private const string SmaliMethodPauseLine = "invoke-static {p0}, Lcom/ranorex/android/RanorexAndroidAutomation;->UnHook(Landroid/app/Activity;)V";
        /// <summary>
        /// The static field and class-initializer names used only by the static-initializer mode,
        /// InstrumentFilesStatic.
        /// </summary>
        private const string SmaliStaticFieldLine = ".field static hook_:Lcom/ranorex/android/RanorexHook;";
        private const string SmaliStaticConstructor = "constructor <clinit>()V";

        /// <summary>
        /// Lines added to an existing class initializer. They use register v0, which is why
        /// InstrumentFilesStatic afterwards sets the method's locals count to one. The $CLASS$
        /// token is handed over unchanged, because no string.Format is applied here.
        /// </summary>
        private const string SmaliStaticConstructorLines = @"
    new-instance v0, Lcom/ranorex/android/RanorexHook;
    invoke-direct {v0}, Lcom/ranorex/android/RanorexHook;-><init>()V
    sput-object v0, $CLASS$->hook_:Lcom/ranorex/android/RanorexHook;
";
        /// <summary>
        /// A complete class initializer for classes that have none. It declares .locals 1 itself,
        /// since it uses v0.
        /// </summary>
        private const string SmaliStaticConstructorBlock = @"
.method static constructor <clinit>()V
    .locals 1
    .prologue
    new-instance v0, Lcom/ranorex/android/RanorexHook;
    invoke-direct {v0}, Lcom/ranorex/android/RanorexHook;-><init>()V
    sput-object v0, $CLASS$->hook_:Lcom/ranorex/android/RanorexHook;
    return-void
.end method
";

        /// <summary>
        /// A string.Format template in which {0} becomes the superclass descriptor for
        /// invoke-super. The doubled braces {{p0}} turn into a literal {p0} after formatting. For
        /// example, a superclass of Landroid/app/Activity; yields invoke-super {p0},
        /// Landroid/app/Activity;-&gt;onResume()V.
        /// </summary>
        private const string SmaliMethodResumeBlock = @"
.method public onResume()V
   .locals 0
   .prologue
   invoke-super {{p0}}, {0}->onResume()V
   invoke-static  {{p0}}, Lcom/ranorex/android/RanorexAndroidAutomation;->Hook(Landroid/app/Activity;)V
   return-void
.end method
";
        /// <summary>
        /// The same template pattern as the resume block. Here the super onPause call runs first,
        /// and UnHook follows it.
        /// </summary>
        private const string SmaliMethodPauseBlock = @"
.method public onPause()V
   .locals 0
   .prologue
   invoke-super {{p0}}, {0}->onPause()V
   invoke-static  {{p0}}, Lcom/ranorex/android/RanorexAndroidAutomation;->UnHook(Landroid/app/Activity;)V
   return-void
.end method
";

        /// <summary>
        /// The apktool argument templates. In decode mode, {0} is the jar, {1} the APK, {2} the
        /// output directory and {3} an optional --no-res. The -f flag lets apktool overwrite an
        /// existing output directory. In build mode, {3} is an optional -f and {4} an optional
        /// --use-aapt1.
        /// </summary>
        private const string ArgsApkToolDecompile = "-jar \"{0}\" d \"{1}\" {3} -f -o \"{2}\"";
        private const string ArgsApkToolCompile = "-jar \"{0}\" b \"{1}\" {3} {4} -o \"{2}\"";
        /// <summary>
        /// The default signing command line for the bundled test certificate and pk8 key. The
        /// custom variant below passes the keystore, both passwords and the alias to apksigner.
        /// </summary>
        private const string ArgsSigning = "-jar \"{0}\" sign --cert \"{1}\" --key \"{2}\" --in \"{3}\" --out \"{4}\"";
        private const string ArgsCustomSigning = "-jar \"{0}\" sign --verbose --ks \"{1}\" --key-pass pass:\"{2}\" --ks-pass pass:\"{3}\" --ks-key-alias \"{4}\" --in \"{5}\" --out \"{6}\"";
        /// <summary>
        /// Uses 4-byte alignment. The -p variant also page-aligns uncompressed shared libraries,
        /// and AlignApkFile picks it when native libraries are not to be extracted.
        /// </summary>
        private const string ArgsZipalign = "4 \"{0}\" \"{1}\"";
        private const string ArgsZipalignPageAlignUncompressedFiles = "-p 4 \"{0}\" \"{1}\"";

        /// <summary>
        /// The result of decoding, filled in two stages. ProcessManifest sets PackageName,
        /// MainActivity, Activieties and AlreadyInstrumented. ResolveInheritanceDependencies then
        /// rebuilds the three class collections from the decoded smali files.
        /// </summary>
        public class DecompileInfo
        {
            public string PackageName { get; set; }

            public List<string> Activieties { get; set; }

            public string MainActivity { get; set; }

            public bool AlreadyInstrumented { get; set; }

            /// <summary>
            /// Maps each class descriptor returned by SmaliClass.GetClass to its parsed class. A
            /// later file with the same descriptor replaces the earlier entry.
            /// </summary>
            public Dictionary<string, SmaliClass> ClassMap = new Dictionary<string, SmaliClass>();
            /// <summary>
            /// ManifestClasses holds the smali classes whose simple name is the main activity or
            /// one of the listed activities. ClassesToInstrument is the deduplicated subset, or
            /// ancestors of that subset, that receive the onResume and onPause hooks.
            /// </summary>
            public List<SmaliClass> ManifestClasses = new List<SmaliClass> ();
            public List<SmaliClass> ClassesToInstrument = new List<SmaliClass>();
        }

        /// <summary>
        /// Only forwards to the JRE installation check. The flag decides whether that check may ask
        /// the user for a path.
        /// </summary>
        public static void CheckPrequesites(bool askForPath)
        {
            AndroidDeviceBridgePrequesites.CheckJreInstallation(askForPath);
        }

        #region static helper methods 


        /// <summary>
        /// Copies Src into Dst recursively. Files that already exist are overwritten only when
        /// overwrite is true. Dst is created if it is missing, but an empty Dst throws at the index
        /// check because there is no last character to read.
        /// </summary>
        public static void CopyDirectory(string Src, string Dst, bool overwrite)
        {
            // Appends a separator so that Dst + file name forms a child path. For example, "out"
            // plus "a.txt" becomes "out\a.txt" and not "outa.txt".
            if (Dst[Dst.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                Dst += System.IO.Path.DirectorySeparatorChar;
            if (!System.IO.Directory.Exists(Dst)) System.IO.Directory.CreateDirectory(Dst);
            string[] fileEntries = System.IO.Directory.GetFileSystemEntries(Src);
            foreach (string path in fileEntries)
            {
                // A subdirectory recurses with the same overwrite flag. Any other entry is copied
                // as a single file.
                if (System.IO.Directory.Exists(path))
                    CopyDirectory(path, Dst + System.IO.Path.GetFileName(path), overwrite);
                else
                    System.IO.File.Copy(path, Dst + System.IO.Path.GetFileName(path), overwrite);
            }
        }

        #endregion

        #region Broadcast information via MessagePublisher

        /// <summary>
        /// Subscription is handled entirely by the inner MessagePublisher. Messages published later
        /// in the pipeline reach every subscriber registered at that time.
        /// </summary>
        public void RegisterSubscriber(IMessageSubscriber s)
        {
            this.messagePublisher.RegisterSubscriber(s);
        }

        public bool UnregisterSubscriber(IMessageSubscriber s)
        {
            return this.messagePublisher.UnregisterSubscriber(s);
        }

        /// <summary>
        /// Wraps the text as an Info message. Instrument calls this before each major step so that
        /// subscribers can show the current phase.
        /// </summary>
        public void PublishInfoMessage(string message)
        {
            this.messagePublisher.PublishMessage(new Message(MessageTypes.Info, message));
        }

        #endregion
       
        #region instrument

        public DecompileInfo Instrument(string apkFilePath, InstrumentApkOptions deployOptions, BackgroundWorker bgw)
        {
            logger.Debug(() => "ApkFileInstrumenter:Instrument()");

            // A null path and a whitespace-only path are rejected before any state is changed or
            // any file is touched.
            if (apkFilePath == null)
                throw new ArgumentNullException("apkFilePath");
            if (apkFilePath.Trim().Length <= 0)
            {
                throw new ArgumentException(MobileResources.ExcEmptyStringNotAllowed, "apkFilePath");
            }
            // The worker and the flags are stored in fields because ReportProgress and the
            // instance step methods read them rather than taking them as parameters.
            this.bgw = bgw;
            this.featureFlags = new InstrumentationFeatureFlags(deployOptions);

            // Swaps in the override path service when the flags ask for it. Every path below, and
            // the pathService field used by GetSafeOutputDirPath, then follows that service.
            this.pathService = featureFlags.UseOverridePathService ? this.featureFlags.OverridePathService : this.pathService;
            var ps = this.pathService;
            // These are the per-APK result paths. The "align" and "sign" keys must match the ones
            // AlignApkFile and the signing methods compute for themselves, because the file at
            // signed_apk_file is only produced inside those methods.
            var outputDir = ps.GetSpecialPath(RemotePlatform.Windows,"temp\\Android");
            var tempCopyOfApk = ps.GetOperationResultPath(RemotePlatform.Windows, apkFilePath, "tempcopy");
            var aligned_apk_file = ps.GetOperationResultPath(RemotePlatform.Windows, apkFilePath, "align");
            var signed_apk_file = ps.GetOperationResultPath(RemotePlatform.Windows, apkFilePath, "sign");
            var copyInstrumentedToHere = ps.GetOperationResultPath(RemotePlatform.Windows, apkFilePath, "copyinstrumentedtostore");

            // delete output directory
            if (Directory.Exists(outputDir))
            {
                // Leftovers from an earlier run are removed. If deletion fails, only a warning is
                // logged, and the run goes on with whatever remains.
                this.ReportProgress(ProgressDeleteOldTemp);
                try
                {
                    DeleteDirectory(outputDir);
                }
                catch (Exception exc)
                {
                    logger.Warn(() => "Deleting temporary android decompile directory failed. " + exc);
                }
            }
            ReportProgress(ProgressPreparationsDone);
            // Recreates the temp directory after the deletion, or after a deletion that failed.
            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }
            // Overwrites any previous temp copy. Only this copy is handed to apktool for decoding.
            File.Copy(apkFilePath, tempCopyOfApk, true);
            this.ReportProgress(ProgressCopingDone);

            // step 1: decompile 
            DecompileInfo dcInfo = this.DecompileApkFile(tempCopyOfApk, ApkFileInstrumenter.ShowProcessWindows, ps, deployOptions);
            ReportProgress(ProgressDecompilationDone);
            
            // The optional hook scripts are looked up in the parent of the temp directory. A
            // missing or failing script never stops the pipeline.
            RunScriptIfExists("beforeInstrumentation", outputDir);

            // step 2: instrument
            PublishInfoMessage(MobileResources.MsgDecompileApk);
            // Edits the smali classes in place under the decoded directory. This has to happen
            // before CompileApkFile rebuilds the APK from that directory.
            ExecuteBgwCode(InstrumentCode, ProgressInstrumentationDone, MobileResources.MsgDecompileApk, dcInfo, ps, bgw);

            RunScriptIfExists("afterInstrumentation", outputDir);

            // step 3: compile 
            PublishInfoMessage(MobileResources.MsgRecompileApk);
            ExecuteBgwCode(CompileApkFile, ProgressCompilationDone, MobileResources.MsgRecompileApk, apkFilePath, ps, bgw);

            RunScriptIfExists("afterCompilation", outputDir);

            // step 3.1: copy custom files
            PublishInfoMessage(MobileResources.MsgCopyCustomResources);
            ExecuteBgwCode(CopyCustomFiles, ProgressCustomFilesDone, MobileResources.MsgCopyCustomResources, apkFilePath, ps, bgw);

            // step 4: zipalign
            PublishInfoMessage(MobileResources.MsgAligningApk);
            // The aligned output must exist before signing, because both signing methods read the
            // "align" path and write the "sign" path.
            ExecuteBgwCode(AlignApkFile, ProgressAlignDone, MobileResources.MsgAligningApk, apkFilePath, aligned_apk_file, ps, config, deployOptions.ExtractNativeLibs, bgw);

            RunScriptIfExists("afterAligning", outputDir);

            // step 5: sign
            PublishInfoMessage(MobileResources.MsgSigningApk);
            // Custom signing uses the keystore, passwords and alias from the options. Otherwise
            // the bundled test certificate and key are used.
            if (deployOptions.DoCustomSigning)
            {
                ExecuteBgwCode(CustomSignInstrumentedApkFile, ProgressSignDone, MobileResources.MsgSigningApk, apkFilePath, ps, config, deployOptions, bgw);
            }
            else
            {
                ExecuteBgwCode(SignInstrumentedApkFile, ProgressSignDone, MobileResources.MsgSigningApk, apkFilePath, ps, config, bgw);
            }

            RunScriptIfExists("afterSigning", outputDir);

            // step 6: copy to target
            PublishInfoMessage(string.Format(MobileResources.MsgCreatingDestinationFile1A, copyInstrumentedToHere));
            // Creates the store directory if needed. The signed APK then overwrites any earlier
            // file at the target path.
            if (!Directory.Exists(Path.GetDirectoryName(copyInstrumentedToHere)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(copyInstrumentedToHere));
            }
            File.Copy(signed_apk_file, copyInstrumentedToHere, true);

            // Runs the "afterInstrumentation" script again, now after the final copy. That is its
            // second run in the pipeline.
            RunScriptIfExists("afterInstrumentation", outputDir);
            
            return dcInfo;
        }

        /// <summary>
        /// Goes through LongPathHelper, which is also used for reading smali files, so that deep
        /// decoded trees can be deleted.
        /// </summary>
        private static void DeleteDirectory(string targetDir)
        {
            LongPathHelper.DeleteDirectory(targetDir);
        }

        /// <summary>
        /// Returns the path of the next smali_classesN folder beside the given folder. It takes the
        /// count of existing folders plus 2, because the first dex lives in "smali" and numbering
        /// starts at 2. For example, with smali_classes2 and smali_classes3 present it returns
        /// smali_classes4.
        /// </summary>
        private static string FindNextMultidexFolder(string defaultSmaliFolder)
        {
            var pattern = "smali_classes";
            string root = Directory.GetParent(defaultSmaliFolder).FullName;
            string[] smaliClassesDirectories = Directory
                .GetDirectories(root)
                .Where(q => q.Contains(pattern))
                .ToArray();
            int dexIndex = smaliClassesDirectories.Length + 2;

            if (smaliClassesDirectories.Length > 0)
            {
                smaliClassesDirectories.ToList().OrderBy(x => x, new NumericStringComparer());
            }
            var dexName = pattern + dexIndex.ToString();
            return Path.Combine(root, dexName);
        }

        /// <summary>
        /// Builds the apksigner argument string. The call order matches the ArgsCustomSigning
        /// placeholders: keystore, key password, store password, alias, input and output.
        /// </summary>
        private static string GetCustomSignArgs(
            string signApkJarPath, string toSignApk, string signedApk,
            string keystore, string keypass, string storepass, string alias)
        {
            return string.Format(ArgsCustomSigning, signApkJarPath, keystore, keypass, storepass, alias, toSignApk, signedApk);
        }

        /// <summary>
        /// Signs the aligned APK with the caller's keystore and writes the result to the "sign"
        /// path. A non-zero exit throws, with the process error text in the message.
        /// </summary>
        private static void CustomSignInstrumentedApkFile(
            string sourceApkPath, IPathService pathService, IToolConfig config, InstrumentApkOptions options)
        {
            var alignedFile = pathService.GetOperationResultPath(RemotePlatform.Windows, sourceApkPath, "align");
            var signedFile = pathService.GetOperationResultPath(RemotePlatform.Windows, sourceApkPath, "sign");
            var signApkJar = pathService.GetSpecialPath(RemotePlatform.Windows, "apksigner.jar");
            var workDir = pathService.GetSpecialPath(RemotePlatform.Windows, @"Android\tools");
            var java_exe = pathService.GetSpecialPath(RemotePlatform.Windows, "java.exe");
            var args = GetCustomSignArgs(signApkJar, alignedFile, signedFile, options.KeyStore,
                options.KeyPass, options.KeyStorePass, options.KeyAlias);
            // A second argument string with both passwords replaced by *** so that the log line
            // never holds the real secrets.
            var logArgs = GetCustomSignArgs(signApkJar, alignedFile, signedFile, options.KeyStore,
                "***", "***", options.KeyAlias);

            logger.Info(java_exe + " " + logArgs);

            var procRunner = new ProcessRunner(java_exe, args);
            var retVal = procRunner.RunShortProcess(ShowProcessWindows, config.InstrumentTimeout, new List<string> { workDir });

            if (retVal != 0)
                throw new InvalidOperationException(string.Format(MobileResources.ExcFailedToSignApkFile1A, procRunner.ProcessRunError));
        }

        /// <summary>
        /// Signs the aligned APK with the bundled testkey certificate and pk8 key. The input and
        /// output paths are the same as in the custom signing method.
        /// </summary>
        private static void SignInstrumentedApkFile(
            string sourceApkPath, IPathService pathService, IToolConfig config)
        {
            var alignedFile = pathService.GetOperationResultPath(RemotePlatform.Windows, sourceApkPath, "align");
            var signedFile = pathService.GetOperationResultPath(RemotePlatform.Windows, sourceApkPath, "sign");
            var signApkJar = pathService.GetSpecialPath(RemotePlatform.Windows, "apksigner.jar");
            var cert = pathService.GetSpecialPath(RemotePlatform.Windows, "testkey.x509.pem");
            var key = pathService.GetSpecialPath(RemotePlatform.Windows, "testkey.pk8");
            var workDir = pathService.GetSpecialPath(RemotePlatform.Windows, @"Android\tools");

            var java_exe = pathService.GetSpecialPath(RemotePlatform.Windows, "java.exe");

            // No secret is passed here, so the full command line is logged.
            var args = string.Format(ArgsSigning, signApkJar, cert, key, alignedFile, signedFile);

            logger.Info(java_exe + " " + args);

            var procRunner = new ProcessRunner(java_exe, args);
            var retVal = procRunner.RunShortProcess(ShowProcessWindows, config.InstrumentTimeout, new List<string> { workDir });

            if (retVal != 0)
                throw new InvalidOperationException(string.Format(MobileResources.ExcFailedToSignApkFile1A, procRunner.ProcessRunError));
        }

        /// <summary>
        /// Runs zipalign from the "instrument" path, where CompileApkFile wrote the rebuilt APK, to
        /// the "align" path. A non-zero exit code throws.
        /// </summary>
        private static void AlignApkFile(string sourceApkFile, string alignedPath, IPathService pathService, IToolConfig config, bool extractNativeLibs)
        {
            var instrumentedApkPath = pathService.GetOperationResultPath(RemotePlatform.Windows,  sourceApkFile, "instrument");
            var zipAlignedApkPath = pathService.GetOperationResultPath(RemotePlatform.Windows,  sourceApkFile, "align");

            // When native libraries are extracted at install time, plain 4-byte alignment is used.
            // When they are not, -p page-aligns the uncompressed .so files so that they can be
            // loaded straight from the APK.
            string ArgsZipalign = extractNativeLibs ? ApkFileInstrumenter.ArgsZipalign : ApkFileInstrumenter.ArgsZipalignPageAlignUncompressedFiles;
            // If the rebuilt APK is missing, this waits until a file is created in its directory
            // or until InstrumentTimeout runs out. After that it continues either way, and
            // zipalign reports the error if the file is still absent.
            if (!File.Exists(instrumentedApkPath))
            {
                using (var watcher = new FileSystemWatcher(Path.GetDirectoryName(instrumentedApkPath)))
                {
                    watcher.WaitForChanged(WatcherChangeTypes.Created, (int)config.InstrumentTimeout.TotalMilliseconds);
                }
            }

            var zipalign_exe = pathService.GetSpecialPath(RemotePlatform.Windows, "zipalign.exe");
            var workDir = pathService.GetSpecialPath(RemotePlatform.Windows,  @"Android\tools");

            // The local ArgsZipalign hides the constant of the same name and holds whichever
            // template was chosen above.
            var args = string.Format(ArgsZipalign, instrumentedApkPath, zipAlignedApkPath);

            var procRunner = new ProcessRunner(zipalign_exe, args);
            logger.Info(zipalign_exe + args);
            var retVal = procRunner.RunShortProcess(ShowProcessWindows, config.InstrumentTimeout, new List<string> { workDir });

            if (retVal != 0)
                throw new InvalidOperationException(string.Format(MobileResources.ExcFailedToAlignApkFile1A, procRunner.ProcessRunError));
        }

        /// <summary>
        /// Parses every smali file under the decoded directory and picks the classes to hook. A
        /// manifest activity that declares onResume or onPause is hooked itself. Otherwise its
        /// deepest manifest-listed ancestor is hooked, unless a Fragment appears in that ancestor's
        /// hierarchy. For example, if A extends B extends C, all three are in the manifest and none
        /// override those methods, then C is hooked once for all of them.
        /// </summary>
        private static DecompileInfo ResolveInheritanceDependencies(DecompileInfo dcInfo, IPathService pathService, 
            InstrumentationFeatureFlags flags)
        {
            var outDir = pathService.GetSpecialPath(RemotePlatform.Windows,  @"Android\temp\decomp");
            var smaliFilePattern = $"*{DecompiledFileExtension}";
            // SearchOption.AllDirectories covers "smali" and every smali_classesN folder, so the
            // ClassMap spans all dex folders.
            var files = Directory.GetFiles(outDir, smaliFilePattern, SearchOption.AllDirectories);

            // Fresh collections replace the ones filled before, so a second call does not add
            // duplicates.
            dcInfo.ClassMap = new Dictionary<string, SmaliClass>();
            dcInfo.ManifestClasses = new List<SmaliClass>();
            dcInfo.ClassesToInstrument = new List<SmaliClass>();

            foreach (var file in files)
            {
                using (var reader = new StreamReader(LongPathHelper.CreateStreamRead(file)))
                {
                    var smali = new SmaliClass(reader.ReadToEnd(), file);
                    // The map is keyed by descriptor so that superclass names from GetSuperClass
                    // can be resolved straight to parsed classes.
                    dcInfo.ClassMap[smali.GetClass()] = smali;

                    // Matches by simple class name against the manifest's main activity and
                    // activity list.
                    if (IsInManifest(smali.GetSimpleClassName(), dcInfo))
                    {
                        dcInfo.ManifestClasses.Add(smali);
                    }
                }
            }

            // Because the Contains checks are made before each Add, a class is added to
            // ClassesToInstrument at most once, even when several manifest classes share the same
            // deepest ancestor.
            foreach (var smali in dcInfo.ManifestClasses)
            {
                SmaliClass deapestManifestEntry = FindDeapestManifestEntry(smali,
                    dcInfo.ManifestClasses, dcInfo.ClassMap);
                // A class that declares one of the two lifecycle methods is hooked in its own
                // body. The continue skips the ancestor path, so its ancestors are not added
                // because of it.
                if (!dcInfo.ClassesToInstrument.Contains(smali) &&
                    (smali.MethodExists(SmaliMethodResume, flags.UseStaticInstrumentationMethod) ||
                     smali.MethodExists(SmaliMethodPause, flags.UseStaticInstrumentationMethod)))
                {
                    dcInfo.ClassesToInstrument.Add(smali);
                    continue;
                }

                // The Fragment check applies only to ancestors chosen through the deepest-entry
                // path, never to classes that declare the methods themselves.
                if (!dcInfo.ClassesToInstrument.Contains(deapestManifestEntry) &&
                    IsNoActivityFragment(dcInfo, deapestManifestEntry, flags))
                {
                    dcInfo.ClassesToInstrument.Add(deapestManifestEntry);
                }
            }

            return dcInfo;
        }

        /// <summary>
        /// Returns false when some ancestor has a superclass name ending in "/Fragment;". The walk
        /// follows superclasses through ClassMap and stops at the first name that is not a decoded
        /// class, such as a framework class. The SkipInheritanceValidation flag skips the check and
        /// accepts every candidate.
        /// </summary>
        private static bool IsNoActivityFragment(DecompileInfo dcInfo, SmaliClass candidateClassForInstrumentation, 
            InstrumentationFeatureFlags flags)
        {
            if (flags.SkipInheritanceValidation)
                return true;

            string superClassName = candidateClassForInstrumentation.GetSuperClass();
            while (dcInfo.ClassMap.ContainsKey(superClassName))
            {
                superClassName = dcInfo.ClassMap[superClassName].GetSuperClass();
                if (superClassName.EndsWith("/Fragment;"))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Walks up the superclass chain for as long as each superclass is a decoded class, and
        /// remembers the last manifest class met on the way. If no ancestor is in the manifest, the
        /// class itself is returned.
        /// </summary>
        private static SmaliClass FindDeapestManifestEntry(SmaliClass smali,
            List<SmaliClass> manifestClasses, Dictionary<string, SmaliClass> classMap)
        {
            SmaliClass deapestManifestEntry = smali;
            SmaliClass currentSmali = smali;
            while (classMap.ContainsKey(currentSmali.GetSuperClass()))
            {
                currentSmali = classMap[currentSmali.GetSuperClass()];
                if (manifestClasses.Contains(currentSmali))
                {
                    deapestManifestEntry = currentSmali;
                }
            }
            return deapestManifestEntry;
        }

        /// <summary>
        /// Adds a hook to one lifecycle method. If CreateMethod succeeds, a full override that
        /// calls super and then the hook is written. If it returns false, the hook line is inserted
        /// into the existing method. The class is saved to its file either way.
        /// </summary>
        private static void CreateOrInsertMethod(SmaliClass smali, string methodName, string createBlock, string insertLine, DecompileInfo dcInfo)
        {
            // The target may be an ancestor. A final method cannot be overridden in a subclass, so
            // the hook must go into the class that declares it final.
            SmaliClass sc = FindSmaliWithValidModifiersForMethod(methodName, smali, dcInfo.ClassMap, false);
            string supClass = sc.GetSuperClass();
            // The createBlock template is formatted with the target's superclass so that
            // invoke-super calls the right parent.
            if (!sc.CreateMethod(methodName, string.Format(createBlock, supClass)))
            {
                sc.InsertInMethod(methodName, insertLine);
            }
            sc.SaveToFile();
        }

        /// <summary>
        /// Returns the first class, going up from smali, whose method with this name is marked
        /// final, looking at classes that still have a decoded superclass. If none is found, smali
        /// itself is returned.
        /// </summary>
        private static SmaliClass FindSmaliWithValidModifiersForMethod(string methodName, SmaliClass smali,
            Dictionary<string, SmaliClass> classMap, bool isStatic)
        {
            var current = smali;
            while (classMap.ContainsKey(current.GetSuperClass()))
            {
                if (current.MethodHasQualifier(methodName, SmaliClass.SmaliMethodQualifiers.Final, isStatic))
                    return current;
                current = classMap[current.GetSuperClass()];
            }
            return smali;
        }

        /// <summary>
        /// True when the name is in the activity list or equals the main activity. Both values must
        /// already have been set by ProcessManifest.
        /// </summary>
        private static bool IsInManifest(string superClass, DecompileInfo dcInfo)
        {
            return dcInfo.Activieties.Contains(superClass) || dcInfo.MainActivity.Equals(superClass);
        }

        /// <summary>
        /// Any exception, including a missing parent directory, is swallowed, so hook scripts are
        /// fully optional.
        /// </summary>
        private static void RunScriptIfExists(string scriptName, string tempDir)
        {
            try
            {
                // The scripts are looked up in the parent of the temp directory passed in, one
                // level above it.
                string apkDir = Directory.GetParent(tempDir).FullName;
                ScriptUtil.RunScriptIfExists(scriptName, apkDir);
            }
            catch (Exception)
            {
                // Ignore missing or faulty hook scripts.
                // Let's go on with instrumentation.
            }
        }

        #endregion

        #region Helpers


        
        /// <summary>
        /// Creates the decode directory if needed and returns its Windows short path, so that
        /// apktool's output paths get shorter. The directory has to exist first because a short
        /// name can only be resolved for an existing path. A null short path becomes an
        /// IOException.
        /// </summary>
        private string GetSafeOutputDirPath()
        {
            /* Workaround to deal with archives with paths longer than 256 characters.
             * Decompile in a path with the length less than 256 and restore the long path after that.*/
            var decompilePath = pathService.GetSpecialPath(RemotePlatform.Windows, @"Android\temp\decomp");
            if (!Directory.Exists(decompilePath))
            {
                Directory.CreateDirectory(decompilePath);
            }
            string shortDecompilePath = Libs.FileSystem.ToShortPathName(decompilePath);
            if (shortDecompilePath == null)
            {
                throw new IOException( $"Failed to build short path for {decompilePath}.");
            }

            return shortDecompilePath;
        }

        #endregion

        #region Process Apk - Tasks

        private DecompileInfo DecompileApkFile(string apkFilePath, bool showProcessWindows, IPathService pathService, InstrumentApkOptions deployOptions)
        {
            var dcInfo = new DecompileInfo();
            var apkToolPath = pathService.GetSpecialPath(RemotePlatform.Windows, "apktool.jar");
            var outDir = GetSafeOutputDirPath();
            // The fourth format argument is --no-res when the NoRes flag is set. Resource decoding
            // is then skipped, which CompileApkFile takes into account before it tries to fix
            // resources.
            var args = string.Format(ArgsApkToolDecompile, apkToolPath, apkFilePath, outDir, this.featureFlags.NoRes?"--no-res": string.Empty);
            var workDir = pathService.GetSpecialPath(RemotePlatform.Windows,  @"Android\tools");
            var java_exe = pathService.GetSpecialPath(RemotePlatform.Windows, "java.exe");

            // Publishes the full java command line to subscribers. Only the arguments go to the
            // log.
            this.messagePublisher.PublishMessage(new Message(MessageTypes.Info, string.Format("Exec: " + java_exe + " " + args)));
            logger.Info(args);

            var procRunner = new ProcessRunner(java_exe, args);
            var retVal = procRunner.RunShortProcess(showProcessWindows, config.InstrumentTimeout, new List<string> { workDir });

            if (retVal != 0)
                throw new InvalidOperationException(string.Format(MobileResources.ExcFailedToDecompileApkFile1A, procRunner.ProcessRunError));

            // A fixed one-second pause after apktool exits, before the manifest file is read.
            ThreadOps.TracedSleep(1000);

            // The manifest is located through the "ProcManifest" operation for this APK path.
            // ProcessManifest then rewrites it in place.
            var manifestPath = pathService.GetOperationResultPath(RemotePlatform.Windows,  apkFilePath, "ProcManifest");
            ProcessManifest(manifestPath, ref dcInfo, deployOptions);

            return dcInfo;
        }

        /// <summary>
        /// Copies extra resources with CustomRessourcesManager only when the CopyCustomResources
        /// flag is set. Otherwise this step does nothing.
        /// </summary>
        private void CopyCustomFiles(string sourcePath, IPathService pathService)
        {
            if (this.featureFlags.CopyCustomResources)
            {
                var customRessourcesManager = new CustomRessourcesManager(sourcePath, pathService);
                customRessourcesManager.CopyRessources();
            }
        }

        /// <summary>
        /// Adds the hook library's smali files, optionally repairs resources, and then rebuilds the
        /// decoded tree with apktool into the "instrument" path, which AlignApkFile reads. A
        /// non-zero exit code throws.
        /// </summary>
        private void CompileApkFile(string sourceApkFilePath, IPathService pathService)
        {
            var slibDir = pathService.GetSpecialPath(RemotePlatform.Windows,  @"Android\slib");
            var masterDecompilDir = pathService.GetSpecialPath(RemotePlatform.Windows,  @"Android\temp\decomp");
            var apkToolPath = pathService.GetSpecialPath(RemotePlatform.Windows, "apktool.jar");
            var workDir = pathService.GetSpecialPath(RemotePlatform.Windows,  @"Android\tools");
            var slibZipPath = pathService.GetSpecialPath(RemotePlatform.Windows, "slib.zip");
            var masterInstrumentTempApkPath = pathService.GetOperationResultPath(RemotePlatform.Windows, sourceApkFilePath, "instrument");
            var java_exe = pathService.GetSpecialPath(RemotePlatform.Windows, "java.exe");

            // The library smali has to be in place before the build, because the hooked classes
            // call into it.
            CopyRanorexLib(slibDir, slibZipPath);

            // The resource repair runs only when resources were decoded (NoRes off) and
            // TryFixResources is set.
            if (!this.featureFlags.NoRes && this.featureFlags.TryFixResources)
            {
                SmaliResourceUtil.FixBrokenResources(masterDecompilDir);
            }

            // ForceRecompile adds -f, and Aapt adds --use-aapt1. An empty string leaves only extra
            // spaces in the command line.
            var args = string.Format(
                ArgsApkToolCompile,
                apkToolPath,
                masterDecompilDir,
                masterInstrumentTempApkPath,
                this.featureFlags.ForceRecompile ? "-f" : string.Empty,
                this.featureFlags.Aapt ? "--use-aapt1" : string.Empty);
            logger.Info(args);
            var procRunner = new ProcessRunner(java_exe, args);
            var timeout = config.InstrumentTimeout;
            var retVal = procRunner.RunShortProcess(ApkFileInstrumenter.ShowProcessWindows, timeout, new List<string> { workDir });

            if (retVal != 0)
                throw new InvalidOperationException(string.Format(MobileResources.ExcFailedToRecompileApkFile1A, procRunner.ProcessRunError));
        }

        /// <summary>
        /// Extracts the library archive into the given folder. With UseMultiDex, it goes into the
        /// next free smali_classesN folder instead, so its classes land in a new dex rather than an
        /// existing one. The file count logged afterwards covers every .smali file in the target
        /// folder.
        /// </summary>
        private void CopyRanorexLib(string targetSmaliFolder, string smaliLibInstallSourcePath)
        {
            logger.Info("=== CopyRanorexLib: STARTED ===");
            logger.Info("Original target folder: " + targetSmaliFolder);
            
            if (this.featureFlags.UseMultiDex)
            {
                string nextMultidexFolder = FindNextMultidexFolder(targetSmaliFolder);
                logger.Info("UseMultiDex = true, new target: " + nextMultidexFolder);
                targetSmaliFolder = nextMultidexFolder;
            }
            else
            {
                logger.Info("UseMultiDex = false, keeping original target");
            }
            
            logger.Info("Final target: " + targetSmaliFolder);
            logger.Info("Source: " + smaliLibInstallSourcePath);
            
            ZipUtil.ExtractAll(smaliLibInstallSourcePath, targetSmaliFolder);
            
            if (Directory.Exists(targetSmaliFolder))
            {
                var fileCount = Directory.GetFiles(targetSmaliFolder, "*.smali", SearchOption.AllDirectories).Length;
                logger.Info($"✓ Extracted {fileCount} Ranorex .smali files");
            }

            logger.Info("=== CopyRanorexLib: COMPLETED ===");
        }

        /// <summary>
        /// Reads the manifest, records whether it was already instrumented, applies the
        /// modifications, and then pulls the package name, main activity and activities from the
        /// modified document before writing it back to the same path.
        /// </summary>
        private void ProcessManifest(string manifestPath, ref DecompileInfo dcInfo, InstrumentApkOptions instrumentOptions)
        {

            var android = new AndroidManifest(instrumentOptions, featureFlags);

            // open and read android xml file
            var androidXmlDocument = android.ReadAndroidManifest(manifestPath);

            // check if already instrumented
            dcInfo.AlreadyInstrumented = AndroidManifest.IsAlreadyInstrumented(androidXmlDocument);
            // An already-instrumented APK is accepted only in ResignOnly mode. InstrumentCode then
            // skips all smali edits and only rebuilds, aligns and signs.
            if (dcInfo.AlreadyInstrumented && !instrumentOptions.ResignOnly)
                throw new InvalidOperationException("APK is already instrumented.");

            // add tracking mods
            androidXmlDocument = android.AddRanorexModifications(androidXmlDocument);

            // get package name
            dcInfo.PackageName = AndroidManifest.GetPackageNameFromManifest(androidXmlDocument);

            // These values feed IsInManifest, which selects the manifest classes during
            // ResolveInheritanceDependencies.
            dcInfo.MainActivity = android.GetMainActivity(androidXmlDocument);
            dcInfo.Activieties = AndroidManifest.GetActivities(androidXmlDocument);

            // save as new android xml file
            android.WriteAndroidManifest(androidXmlDocument, manifestPath);
        }

        /// <summary>
        /// Optionally rebalances oversized dex folders, then hooks the classes by one of two
        /// strategies. Balancing happens before ResolveInheritanceDependencies scans the files, so
        /// the SmaliClass paths it records are the paths after the files were moved.
        /// </summary>
        private void InstrumentCode(DecompileInfo dcInfo, IPathService pathService)
        {
            Console.WriteLine("InstrumentCode");
            
            // Log DEX sizes BEFORE ForceBalanceMultidex
            LogAllDexSizes(pathService);

            // SmaliRedist turns on ForceBalanceMultidex. The dex sizes are logged before and after
            // it for comparison.
            if (featureFlags.SmaliRedist)
            {
                ForceBalanceMultidex(pathService);
                
                // Log DEX sizes AFTER ForceBalanceMultidex
                logger.Info("=== DEX sizes AFTER ForceBalanceMultidex ===");
                LogAllDexSizes(pathService);
            }
            else
            {
                logger.Info(">>> Skipping DEX balancing (SmaliRedist = false)");
            }
            ReportProgress(ProgressInstrumentationSmaliRedist);

            // With UseStaticInstrumentationMethod, every manifest class gets a static field and a
            // class initializer. Otherwise the lifecycle-method hooks go into ClassesToInstrument.
            if (!dcInfo.AlreadyInstrumented)
            {
                if (featureFlags.UseStaticInstrumentationMethod)
                    InstrumentCodeStaticInitializer(dcInfo, pathService);
                else
                {
                    InstrumentCodeMethods(dcInfo, pathService);
                }
            }

            logger.Info("=== InstrumentCode: COMPLETED ===");
            logger.Info("=================================================");
        }

        /// <summary>
        /// Logs the smali file count of each dex folder, main "smali" first and then smali_classesN
        /// in numeric order. More than 65000 files is marked over the limit, and more than 60000
        /// near it. Every error is caught and logged, so this never breaks the pipeline.
        /// </summary>
        private void LogAllDexSizes(IPathService pathService)
        {
            try
            {
                var smaliRootPath = pathService.GetSpecialPath(RemotePlatform.Windows, @"Android\temp\decomp");
                if (!Directory.Exists(smaliRootPath))
                {
                    logger.Info("  Decompile directory does not exist yet");
                    return;
                }

                var smaliFolders = new List<string>();
                
                // Add main smali folder
                var mainSmaliPath = Path.Combine(smaliRootPath, "smali");
                // A missing main folder is simply left out, and any smali_classesN folders are
                // still listed.
                if (Directory.Exists(mainSmaliPath))
                {
                    smaliFolders.Add(mainSmaliPath);
                }
                
                // Add smali_classes2, smali_classes3, etc.
                smaliFolders.AddRange(Directory
                    .GetDirectories(smaliRootPath)
                    .Where(q => Path.GetFileName(q).StartsWith("smali_classes"))
                    .OrderBy(x => x, new NumericStringComparer()));

                if (smaliFolders.Count == 0)
                {
                    logger.Info("  No smali directories found");
                    return;
                }

                // Log each DEX with file count
                foreach (var folder in smaliFolders)
                {
                    try
                    {
                        var fileCount = Directory.GetFiles(folder, "*.smali", SearchOption.AllDirectories).Length;
                        var folderName = Path.GetFileName(folder);
                        // Two-level check. For example, 62000 files gives the near-limit mark, and
                        // 66000 gives the over-limit mark.
                        var warning = fileCount > 65000 ? " 🚨 OVER LIMIT" : 
                                     fileCount > 60000 ? " ⚠️ NEAR LIMIT" : "";
                        logger.Info($"  {folderName}: {fileCount} files{warning}");
                    }
                    catch (Exception ex)
                    {
                        logger.Warn($"  Error counting files in {Path.GetFileName(folder)}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Warn($"LogAllDexSizes failed: {ex.Message}");
            }
        }

        private void InstrumentCodeMethods(DecompileInfo dcInfo, IPathService pathService)
        {
            dcInfo = ResolveInheritanceDependencies(dcInfo, pathService, featureFlags);
            ReportProgress(ProgressInstrumentationDependencies);

            InstrumentFiles(dcInfo);
        }

        /// <summary>
        /// Both strategies resolve the inheritance first. The static strategy then works on
        /// ManifestClasses rather than ClassesToInstrument.
        /// </summary>
        private void InstrumentCodeStaticInitializer(DecompileInfo dcInfo, IPathService pathService)
        {
            dcInfo = ResolveInheritanceDependencies(dcInfo, pathService, featureFlags);
            ReportProgress(ProgressInstrumentationDependencies);

            InstrumentFilesStatic(dcInfo);
        }

        /// <summary>
        /// Hooks onResume and onPause in each chosen class. Progress moves from 50 toward 70 as
        /// counter * 20 / count. With 4 classes, it reports 50, 55, 60 and 65. An empty list skips
        /// the loop, so the division never runs with a zero count.
        /// </summary>
        private void InstrumentFiles(DecompileInfo dcInfo)
        {
            var classesToInstrumentCount = dcInfo.ClassesToInstrument.Count;
            int percentage;
            var counter = 0;
            const int range = ProgressCopingDone;
            foreach (var smaliClassToInstrument in dcInfo.ClassesToInstrument)
            {
                var info = this.messagePublisher;
                info.PublishMessage(new Message(MessageTypes.Info, $"Processing file '{Path.GetFileName(smaliClassToInstrument.GetFileName())}' (Pass2)."));
                logger.Debug("Instrumenting file: " + smaliClassToInstrument.GetFileName());
                percentage = (counter * range) / classesToInstrumentCount;
                ReportProgress(ProgressInstrumentationDependencies + percentage);

                counter++;

                // method names are case sensitive
                CreateOrInsertMethod(smaliClassToInstrument, SmaliMethodResume, SmaliMethodResumeBlock, SmaliMethodResumeLine, dcInfo);
                CreateOrInsertMethod(smaliClassToInstrument, SmaliMethodPause, SmaliMethodPauseBlock, SmaliMethodPauseLine, dcInfo);
            }
        }

        /// <summary>
        /// Adds a static hook field and an initializer that creates the hook object to every
        /// manifest class, and saves each one. Progress is interpolated in the same way as in
        /// InstrumentFiles, but over ManifestClasses.
        /// </summary>
        private void InstrumentFilesStatic(DecompileInfo dcInfo)
        {
            var classesToInstrumentCount = dcInfo.ManifestClasses.Count;
            int percentage;
            var counter = 0;
            const int range = ProgressCopingDone;
            foreach (var smali in dcInfo.ManifestClasses)
            {
                var info = this.messagePublisher;
                info.PublishMessage(new Message(MessageTypes.Info, $"Processing file '{Path.GetFileName(smali.GetFileName())}' (Pass2)."));
                logger.Debug("Instrumenting static file: " + smali.GetFileName());
                percentage = (counter * range) / classesToInstrumentCount;
                ReportProgress(ProgressInstrumentationDependencies + percentage);

                counter++;
                // CreateStaticMethod returning false means an initializer already exists. The hook
                // lines are then inserted into it, and its locals count is set to one, because the
                // inserted lines use v0.
                if (!smali.CreateStaticMethod(SmaliStaticConstructor, SmaliStaticConstructorBlock))
                {
                    smali.InsertInStaticMethod(SmaliStaticConstructor, SmaliStaticConstructorLines);
                    smali.SetLocalsCountToOne(SmaliStaticConstructor, resultInPrologueBlock: true);
                }
                // The field is added in both cases, since the initializer code stores into hook_.
                smali.InsertMember(SmaliStaticFieldLine);

                smali.SaveToFile();
            }
        }

        /// <summary>
        /// Skips reporting when no worker was given or when cancellation is pending. Cancellation
        /// itself does not stop the pipeline here.
        /// </summary>
        private void ReportProgress(int progress)
        {
            if (this.bgw != null && !this.bgw.CancellationPending)
            {
                this.bgw.ReportProgress(progress);
            }
        }

        /// <summary>
        /// Estimates each dex folder's method count from its file count. Files are moved out of any
        /// folder estimated above 40000 methods into a new smali_classesN folder. If the decode
        /// directory is missing or no folder is over the limit, it returns without changes.
        /// </summary>
        private void ForceBalanceMultidex(IPathService pathService)
        {
            logger.Info("┌─────────────────────────────────────────────┐");
            logger.Info("│ ForceBalanceMultidex: EXECUTION STARTED     │");
            logger.Info("└─────────────────────────────────────────────┘");

            var decompilationRootFolder = pathService.GetSpecialPath(RemotePlatform.Windows, @"Android\temp\decomp");
            logger.Info($"Decompile root: {decompilationRootFolder}");

            if (!Directory.Exists(decompilationRootFolder))
            {
                logger.Warn($"❌ Decompile directory does not exist: {decompilationRootFolder}");
                logger.Info("└─ ForceBalanceMultidex: ABORTED (no decompile dir)");
                return;
            }

            var mainSmaliFolder = Path.Combine(decompilationRootFolder, "smali");
            var smaliFolders = GetSmaliFolders(decompilationRootFolder);
            // The estimate uses 6.7 methods per file. For example, 6000 files give about 40200
            // methods, which is over 40000, so that folder is counted as overloaded.
            var overloadedDex = GetOverloadedDexFolders(smaliFolders, 40000, 6.7);
            
            if (overloadedDex.Count == 0)
            {
                logger.Info("✓ No overloaded DEX found");
                logger.Info("└─ ForceBalanceMultidex: COMPLETED (no action needed)");
                return;
            }

            logger.Info($"⚠️ Found {overloadedDex.Count} overloaded DEX files");
            // The same limit and ratio must be passed here as above, so that the number of files
            // to keep matches the estimate.
            RedistributeOverloadedDexFolders(overloadedDex, mainSmaliFolder, 40000, 6.7);
            
            logger.Info("┌─────────────────────────────────────────────┐");
            logger.Info("│ ForceBalanceMultidex: EXECUTION COMPLETED   │");
            logger.Info("└─────────────────────────────────────────────┘");
        }

        /// <summary>
        /// Lists "smali" first, if present, then every smali_classesN folder in numeric order. This
        /// gives the same ordering that LogAllDexSizes uses.
        /// </summary>
        private List<string> GetSmaliFolders(string decompilationRootFolder)
        {
            var smaliFolders = new List<string>();
            
            // Add main smali folder first
            var mainSmaliPath = Path.Combine(decompilationRootFolder, "smali");
            if (Directory.Exists(mainSmaliPath))
            {
                smaliFolders.Add(mainSmaliPath);
            }
            
            // Add smali_classes2, smali_classes3, etc.
            smaliFolders.AddRange(Directory
                .GetDirectories(decompilationRootFolder)
                .Where(q => Path.GetFileName(q).StartsWith("smali_classes"))
                .OrderBy(x => x, new NumericStringComparer()));
            
            logger.Info($"Found {smaliFolders.Count} smali directories");
            return smaliFolders;
        }
        
        /// <summary>
        /// Returns each folder whose estimated method count exceeds the limit, together with its
        /// smali file count. The estimate is truncated to an integer before it is compared.
        /// </summary>
        private Dictionary<string, int> GetOverloadedDexFolders(List<string> smaliFolders, int safeLimitMethodsCount, double methodPerFileRatio)
        {
            var overloadedDex = new Dictionary<string, int>();
            
            foreach (var forlBuff in smaliFolders)
            {
                var fileCount = Directory.GetFiles(forlBuff, "*.smali", 
                    SearchOption.AllDirectories).Length;
                // For example, 5000 files times 6.7 gives 33500, which is under the limit and
                // logged as OK.
                var estimatedMethods = (int)(fileCount * methodPerFileRatio);
                var folderName = Path.GetFileName(forlBuff);
                
                if (estimatedMethods > safeLimitMethodsCount)
                {
                    logger.Info($"  {folderName}: {fileCount} files (~{estimatedMethods:N0} methods) 🚨 EXCEEDS LIMIT");
                    overloadedDex.Add(forlBuff, fileCount);
                }
                else
                {
                    logger.Info($"  {folderName}: {fileCount} files (~{estimatedMethods:N0} methods) ✅ OK");
                }
            }
            
            return overloadedDex;
        }
        
        /// <summary>
        /// For each overloaded folder, keeps the number of files that fits under the limit and
        /// moves the rest to a new dex folder. Each folder gets its own destination, because
        /// FindNextMultidexFolder is called again after the previous move created a folder.
        /// </summary>
        private void RedistributeOverloadedDexFolders(Dictionary<string, int> overloadedDex, string mainSmaliFolder, 
            int safeLimitMethodsCount, double methodPerFileRatio)
        {
            foreach (var forlBuff in overloadedDex)
            {
                var folderPath = forlBuff.Key;
                var totalFilesCount = forlBuff.Value;
                
                var currentMethods = (int)(totalFilesCount * methodPerFileRatio);
                // The number of files to keep is limit / ratio, truncated. 40000 / 6.7 gives 5970.
                // With 6000 files, filesToMove is 30, and that value is only logged.
                var targetFiles = (int)(safeLimitMethodsCount / methodPerFileRatio);
                var filesToMove = totalFilesCount - targetFiles;

                logger.Info($"├─ Processing {Path.GetFileName(folderPath)}");
                logger.Info($"│  Current: {totalFilesCount} files (~{currentMethods} methods)");
                logger.Info($"│  Target: {targetFiles} files (~{safeLimitMethodsCount} methods)");
                logger.Info($"│  Must move: {filesToMove} files");

                // Computed from the main "smali" folder, so the new folder is a sibling of every
                // other dex folder under the decode root.
                var destSmaliFolder = FindNextMultidexFolder(mainSmaliFolder);
                logger.Info($"│  Target DEX: {Path.GetFileName(destSmaliFolder)}");
                
                // The keep count, targetFiles, is passed in, not filesToMove. MoveSmaliFiles skips
                // that many files and moves all the files after them.
                var movedCount = MoveSmaliFiles(targetFiles, folderPath, destSmaliFolder);
                logger.Info($"└─ Redistribution completed. Moved files count: {movedCount}");
            }
        }
        
        
        
        
        
        /// <summary>
        /// Skips the first filesToLeave files in enumeration order and moves every other .smali
        /// file into the destination folder, keeping its path relative to sourceFolder. Returns how
        /// many were actually moved.
        /// </summary>
        private int MoveSmaliFiles(int filesToLeave, string sourceFolder, string destinationFolder)
        {
            // The length of sourceFolder plus one for the separator. Substring then yields the
            // relative path, so sourceFolder\com\a\B.smali becomes com\a\B.smali under the
            // destination.
            var substrLen = sourceFolder.Length + 1;
            // The whole list is built with ToList before any file is moved, so moving files does
            // not disturb the enumeration.
            var toBeMoved = Directory.GetFiles(sourceFolder, "*.smali", SearchOption.AllDirectories).Skip(filesToLeave).ToList();
            var cnt = 0;
            foreach (var item in toBeMoved)
            {
                var buff2 = Path.Combine(destinationFolder, item.Substring(substrLen));
                // A file is skipped if its source or destination path reaches 260 characters. It
                // stays in the source folder and is not counted.
                if (item.Length >= MAX_PATH || buff2.Length >= MAX_PATH)
                {
                    continue;
                }

                var targetPath = Path.GetDirectoryName(buff2);
                if (!Directory.Exists(targetPath))
                {
                    Directory.CreateDirectory(targetPath);
                }
                // File.Move throws if the destination file already exists, and that exception
                // leaves this method.
                File.Move(item, buff2);
                cnt++;
            }
            return cnt;
        }

        #endregion
    }
}
