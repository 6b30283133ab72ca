/*
 * Holds the file, directory and operation names used by the Android and iOS tooling, plus one
 * helper that places a file at a resolved output location. Directory names are relative paths with
 * backslash separators, and each platform's All list lets callers walk that platform's
 * directories.
 */
namespace Ranorex.Plugin.Mobile.Tools.RxEnvironment {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Ranorex.Core.Instrumentation;

	static class Paths {
		public static class Common {
			/// <summary>
			/// Asks the path service to split outFile, resolved against source, into a directory
			/// and a file name, creates the directory if it is missing, and copies source there,
			/// overwriting any existing file; returns the destination path. A null or empty outFile
			/// throws ArgumentException.
			/// </summary>
			internal static string CreateOutFile( IPathService pathService, string source, string outFile ) {
				if( String.IsNullOrEmpty( outFile ) ) {
					throw new ArgumentException( "outfile" );
				}

				string directory, fileName;
				pathService.ResolveOutFile( outFile, source, out directory, out fileName );

				var destination = Path.Combine( directory, fileName );

				// ensure directory exists
				if( !Directory.Exists( directory ) ) {
					Directory.CreateDirectory( directory );
				}

				// Strings compare ordinally here, so paths that differ only in letter case or
				// separators count as different and the copy is attempted.
				if( !Object.Equals( source, destination ) ) {
					// copy file to destination, overwriting an existing one if need be.
					File.Copy( source, destination, true );
				}

				return destination;
			}
		}

		public static class Android {
			internal static class Files {
				internal static class Exe {
					public const string Adb = "adb.exe";
					public const string ZipAlign = "zipalign.exe";
					public const string Java = "java.exe";
				}

				internal static class Jar {
					public const string Runner = "runner.jar";
					public const string ApkTool = "apktool.jar";
					public const string JarSigner = "signapk.jar";
					public const string ApkSigner = "apksigner.jar";
				}

				internal static class Misc {
					public const string TestKeyPem = "testkey.x509.pem";
					public const string TestKeyPk8 = "testkey.pk8";
					public const string SlibZip = "slib.zip";
					public const string ServiceApk = "service.apk";
					public const string RxBrowser = "browser.apk";
				}
			}

			internal static class Dir {
				public const string SLib = @"Android\slib";
				public const string Decompile = @"Android\temp\decomp";
				public const string Temp = @"temp\Android";
				public const string InstrumentedApkStore = "InsrumentedApk";
				public const string Tools = @"Android\tools";
				public const string RunnerTemp = @"Android\runnertemp";

				/// <summary>
				/// A new list is built on each read, so changing it doesn't affect later reads.
				/// </summary>
				public static IList<String> All {
					get {
						return new List<String> { Decompile, InstrumentedApkStore, SLib, Temp, Tools };
					}
				}
			}
		}

		public static class Ios {
			public static class Exe {
				public const string ServiceApp = "Ranorex.Ios.Service.exe";
				public const string DeviceInstaller = "deviceapps.exe";
				public const string DeviceInfo = "deviceinfo.exe";
				public const string Proxy = "iproxy.exe";
				public const string DeviceId = "deviceid.exe";
			}

			public static class Instrumentation {
				public const string AppleWwwdrCa = "AppleWWDRCA.cer";
				public const string AppleRootCa = "AppleIncRootCertificate.cer";
				public const string RxAutomationDylib = "RxAutomation.dylib";
				public const string BrowserIpa = "RxBrowser.ipa";
				public const string ServiceIpa = "RxService.ipa";
			}

			public static class Dir {
				public const string Decompile = @"iOS\temp\decomp";
				public const string InstrumentationTemp = @"iOS\temp\instrumentation";
				public const string InstrumentedIpaStore = "InstrumentedIpa";
				/// <summary>
				/// A new list is built on each read, so changing it doesn't affect later reads.
				/// </summary>
				public static IList<string> All {
					get {
						return new List<string> { Decompile, InstrumentationTemp, InstrumentedIpaStore };
					}
				}
			}
		}

		public static class Operations {
			public const string Instrument = "instrument";
			public const string CopyInstrumentedToStore = "copyinstrumentedtostore";
			public const string CreateTemporaryCopy = "tempcopy";
			public const string ProcessManifest = "ProcManifest";
			public const string Sign = "sign";
			public const string Align = "align";
			public const string CreateArchive = "createarchieve";
		}
	}
}
