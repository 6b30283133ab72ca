/*
 * Resolves named Android files and folders to full host paths by pairing each name with a relative
 * subpath and a selector that picks the base folder. Tools go under the install folder's tools
 * directory, payload files under an Android install subfolder, and working folders under the temp
 * folder. The instrumented package store lives in the documents folder, and the Java executable is
 * resolved through the configured JRE. GetOperationResultPath names the output file of each
 * packaging step, placing it either in the store or in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.JalvaLor;
using AndroidPaths = Ranorex.Plugin.Mobile.Tools.RxEnvironment.Paths.Android;
using Operations = Ranorex.Plugin.Mobile.Tools.RxEnvironment.Paths.Operations;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation
{
	/// <summary>
	/// Paths of the Android tools (in the install folder; asked for on the device's platform and on the
	/// Windows host), the working folders (in the temp folder) and the store of instrumented packages
	/// (in the documents folder).
	/// </summary>
	internal sealed class AndroidPathService : PlatformPathServiceBase, IPlatformPathService
	{
		private readonly IBasePathService basePathService;
		/// <summary>
		/// Keys compare ignoring case, so callers may ask for a name in any casing.
		/// </summary>
		private readonly Dictionary<string, PathEntry> specialPaths = new Dictionary<string, PathEntry>(StringComparer.OrdinalIgnoreCase);

		public AndroidPathService(IBasePathService basePathService)
		{
			this.basePathService = basePathService ?? throw new ArgumentNullException(nameof(basePathService));
			foreach (var tool in new[] { AndroidPaths.Files.Exe.Adb, AndroidPaths.Files.Exe.ZipAlign, AndroidPaths.Files.Jar.Runner,
				AndroidPaths.Files.Jar.ApkTool, AndroidPaths.Files.Jar.JarSigner, AndroidPaths.Files.Jar.ApkSigner })
			{
				// The base folder is picked at lookup time by the selector, so a changed install
				// path is seen by every later call.
				specialPaths[tool] = new PathEntry(Path.Combine(AndroidPaths.Dir.Tools, tool), s => s.GetInstallPath());
			}
			foreach (var file in new[] { AndroidPaths.Files.Misc.TestKeyPem, AndroidPaths.Files.Misc.TestKeyPk8, AndroidPaths.Files.Misc.SlibZip,
				AndroidPaths.Files.Misc.ServiceApk, AndroidPaths.Files.Misc.RxBrowser })
			{
				// Payload files sit in an Android subfolder of the install folder, not in the
				// tools directory.
				specialPaths[file] = new PathEntry(Path.Combine("Android", file), s => s.GetInstallPath());
			}
			specialPaths[AndroidPaths.Dir.Tools] = new PathEntry(AndroidPaths.Dir.Tools, s => s.GetInstallPath());
			// Working folders go to temp, while the instrumented store alone goes to the documents
			// folder.
			specialPaths[AndroidPaths.Dir.SLib] = new PathEntry(AndroidPaths.Dir.SLib, s => s.GetTempPath());
			specialPaths[AndroidPaths.Dir.Decompile] = new PathEntry(AndroidPaths.Dir.Decompile, s => s.GetTempPath());
			specialPaths[AndroidPaths.Dir.Temp] = new PathEntry(AndroidPaths.Dir.Temp, s => s.GetTempPath());
			specialPaths[AndroidPaths.Dir.RunnerTemp] = new PathEntry(AndroidPaths.Dir.RunnerTemp, s => s.GetTempPath());
			specialPaths[AndroidPaths.Dir.InstrumentedApkStore] = new PathEntry(AndroidPaths.Dir.InstrumentedApkStore, s => s.GetRanorexDocumentsPath());
		}

		public bool PlatformSupported(RemotePlatform platform)
		{
			return platform == RemotePlatform.Android || platform == RemotePlatform.Windows;
		}

		public bool SpecialPathSupported(string specialDir)
		{
			// Java is supported without a table entry because its folder comes from configuration.
			return specialPaths.ContainsKey(specialDir) || specialDir == AndroidPaths.Files.Exe.Java;
		}

		public string GetSpecialPath(string specialDir)
		{
			if (specialDir == AndroidPaths.Files.Exe.Java)
			{
				var jrePath = MobilePluginConfig.Android.JrePath;
				// With no configured JRE the bare executable name is returned unchanged; otherwise
				// the result is the JRE path, then bin, then that name.
				return string.IsNullOrEmpty(jrePath) ? specialDir : Path.Combine(jrePath, "bin", specialDir);
			}
			// Throws KeyNotFoundException for a name outside the table, so callers test
			// SpecialPathSupported first.
			var entry = specialPaths[specialDir];
			return Path.Combine(entry.BasePathSelector(basePathService), entry.SubPath);
		}

		public bool OperationSupported(string operation)
		{
			return operation == Operations.CopyInstrumentedToStore || operation == Operations.CreateTemporaryCopy
				|| operation == Operations.Instrument || operation == Operations.ProcessManifest || operation == Operations.Sign
				|| operation == Operations.Align;
		}

		/// <summary>
		/// The store keeps the package's name; every other step writes its own file in the temp folder.
		/// </summary>
		public string GetOperationResultPath(string sourcePath, string operation)
		{
			if (operation == Operations.CopyInstrumentedToStore)
			{
				// The store copy keeps the package's file name, so a later copy of the same name
				// overwrites it.
				return Path.Combine(GetSpecialPath(AndroidPaths.Dir.InstrumentedApkStore), Path.GetFileName(sourcePath));
			}
			// A temporary copy keeps its name. Other steps append the operation string, so source
			// app.apk and operation op give app_op.apk in the temp folder, and successive steps
			// chain suffixes.
			var fileName = operation == Operations.CreateTemporaryCopy
				? Path.GetFileName(sourcePath)
				: Path.GetFileNameWithoutExtension(sourcePath) + "_" + operation + Path.GetExtension(sourcePath);
			return Path.Combine(GetSpecialPath(AndroidPaths.Dir.Temp), fileName);
		}
	}
}
