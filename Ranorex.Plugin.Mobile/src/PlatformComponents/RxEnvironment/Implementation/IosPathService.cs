/*
 * Resolves named iOS files and folders to full host paths from a table pairing each name with a
 * subpath and a base-folder selector. Executables and instrumentation payloads sit in an iOS
 * subfolder of the install folder. The working folders sit in temp and the instrumented store in
 * the documents folder. GetOperationResultPath places each step's output in the store or the
 * instrumentation temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Core.Remoting;
using IosPaths = Ranorex.Plugin.Mobile.Tools.RxEnvironment.Paths.Ios;
using Operations = Ranorex.Plugin.Mobile.Tools.RxEnvironment.Paths.Operations;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation
{
	/// <summary>
	/// Paths of the iOS tools (in the install folder; asked for on the device's platform and on the Windows host), the
	/// instrumentation payloads, the working folders and the store of instrumented packages.
	/// </summary>
	internal sealed class IosPathService : PlatformPathServiceBase, IPlatformPathService
	{
		private readonly IBasePathService basePathService;
		private readonly Dictionary<string, PathEntry> specialPaths = new Dictionary<string, PathEntry>(StringComparer.OrdinalIgnoreCase);

		public IosPathService(IBasePathService basePathService)
		{
			this.basePathService = basePathService ?? throw new ArgumentNullException(nameof(basePathService));
			foreach (var file in new[] { IosPaths.Exe.ServiceApp, IosPaths.Exe.DeviceInstaller, IosPaths.Exe.DeviceInfo, IosPaths.Exe.Proxy,
				IosPaths.Exe.DeviceId, IosPaths.Instrumentation.AppleWwwdrCa, IosPaths.Instrumentation.AppleRootCa,
				IosPaths.Instrumentation.RxAutomationDylib, IosPaths.Instrumentation.BrowserIpa, IosPaths.Instrumentation.ServiceIpa })
			{
				// Every executable and payload resolves to install path, then iOS, then the file
				// name.
				specialPaths[file] = new PathEntry(Path.Combine("iOS", file), s => s.GetInstallPath());
			}
			specialPaths[IosPaths.Dir.Decompile] = new PathEntry(IosPaths.Dir.Decompile, s => s.GetTempPath());
			specialPaths[IosPaths.Dir.InstrumentationTemp] = new PathEntry(IosPaths.Dir.InstrumentationTemp, s => s.GetTempPath());
			// Only the instrumented store is kept in the documents folder; the other folders are
			// temporary.
			specialPaths[IosPaths.Dir.InstrumentedIpaStore] = new PathEntry(IosPaths.Dir.InstrumentedIpaStore, s => s.GetRanorexDocumentsPath());
		}

		public bool PlatformSupported(RemotePlatform platform)
		{
			return platform == RemotePlatform.Ios || platform == RemotePlatform.Ios;
		}

		public bool SpecialPathSupported(string specialDir)
		{
			// Unlike Android there is no configured-path special case, so only table entries
			// count.
			return specialPaths.ContainsKey(specialDir);
		}

		public string GetSpecialPath(string specialDir)
		{
			// Throws KeyNotFoundException for names outside the table.
			var entry = specialPaths[specialDir];
			return Path.Combine(entry.BasePathSelector(basePathService), entry.SubPath);
		}

		public bool OperationSupported(string operation)
		{
			return operation == Operations.CopyInstrumentedToStore || operation == Operations.CreateTemporaryCopy
				|| operation == Operations.Instrument;
		}

		public string GetOperationResultPath(string sourcePath, string operation)
		{
			// Any operation other than the store copy goes to the instrumentation temp folder, and
			// the file name is kept unchanged.
			var dir = operation == Operations.CopyInstrumentedToStore ? IosPaths.Dir.InstrumentedIpaStore : IosPaths.Dir.InstrumentationTemp;
			// Unlike Android no suffix is added, so instrumenting app.ipa writes app.ipa in the
			// temp folder, the same path as its temporary copy.
			return Path.Combine(GetSpecialPath(dir), Path.GetFileName(sourcePath));
		}
	}
}
