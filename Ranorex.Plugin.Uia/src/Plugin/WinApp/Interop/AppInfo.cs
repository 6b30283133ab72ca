using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using NLog;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin.WinApp.Interop
{
#region Class
	/// <summary>
	/// WinApp information.
	/// </summary>
	internal class AppInfo
	{
		#region Fields

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Manifest namespaces probed in this order; when several match, the last one wins, and a
		/// name with no namespace is the last resort.
		/// </summary>
		private static readonly string[] probedNamespaces = {
				"http://schemas.microsoft.com/appx/2010/manifest",
				"http://schemas.microsoft.com/appx/2013/manifest",
				"http://schemas.microsoft.com/appx/manifest/foundation/windows10",
				"http://schemas.microsoft.com/appx/manifest/uap/windows10"
		};

		private const string PackageRegKey = @"Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages";

		/// <summary>
		/// Keyed by process id and window handle. The value pairs the lookup result, null included,
		/// with the immersive flag. CanBeRemoved drops entries whose window is gone.
		/// </summary>
		private static readonly Cache<long, KeyValuePair<AppInfo, bool>> appInfoCache
			= new Cache<long, KeyValuePair<AppInfo, bool>>(100, CanBeRemoved);

		#endregion

		#region Properties

		public string Id { get; private set; }

		public Icon Logo { get; private set; }

		public AppPackageInfo Package { get; private set; }

		/// <summary>
		/// Family name and app Id joined by '!': family "Sample.App_abc123" with Id "App" gives
		/// "Sample.App_abc123!App".
		/// </summary>
		public string AppUserModelId => Package.FamilyName + "!" + Id;
		#endregion

		#region Public methods

		/// <summary>
		///  Tries to obtain an <see cref="AppInfo"/> object from the process associated to the given
		/// windows handle.
		/// </summary>
		/// <param name="hwnd">The window handle of a win app window.</param>
		/// <param name="isImmersiveProcess">A value indicating whether the window is beeing host in
		/// an immersive process.</param>
		/// <returns>A valid <see cref="AppInfo"/> object if the process is an app that is installed in
		/// a version that can be used w/ the system, otherwise <c>null</c>.</returns>
		/// <remarks>The aquired <see cref="AppInfo"/> objects are cached: They are removed early if the
		/// associated window is no longer available, and otherwise kept for a short while. The
		/// cache can hold at most 100 items.
		/// </remarks>
		public static AppInfo Get(IntPtr hwnd, out bool isImmersiveProcess)
		{
			isImmersiveProcess = false;
			// Null before Windows 8 or when the COM object could not be created; no window is then
			// treated as an app.
			if (StateHelper.PackageDebugSettings == null) return null;

			Win32.GetWindowThreadProcessId(hwnd, out int pid);
			if (pid == 0) return null;

			// Process id goes in the low 32 bits and the handle in the high 32 bits, which
			// CanBeRemoved shifts back out. pid 0x1234 with hwnd 0x5678 gives 0x0000567800001234.
			long key = pid | (hwnd.ToInt64() << 32);

			KeyValuePair<AppInfo, bool> cachedAppInfo;
			bool found;
			lock (appInfoCache)
				found = appInfoCache.TryGetValue(key, out cachedAppInfo);
			// The probe runs outside the lock so native and file work does not block other
			// callers. Two concurrent misses for one key both probe, and the later store wins.
			// Null results are cached too, so a non-app window is not probed again while its entry
			// lives.
			if (!found)
			{
				cachedAppInfo = new KeyValuePair<AppInfo, bool>(
					AppInfo.Get(hwnd, pid, out isImmersiveProcess), isImmersiveProcess);
				lock (appInfoCache)
					appInfoCache[key] = cachedAppInfo;
			}
			isImmersiveProcess = cachedAppInfo.Value;
			return cachedAppInfo.Key;
		}

		/// <summary>
		/// Returns a list or all win app packages installed for the current user. The apps are not
		/// necessarily producing any visible windows.
		/// </summary>
		/// <returns>A non-null collection of win app packages.</returns>
		public static IList<AppInfo> GetInstalledApps()
		{
			var apps = new List<AppInfo>();

			// Any failure while enumerating returns the apps gathered up to that point.
			if (StateHelper.PackageDebugSettings != null)
				try
				{
					foreach (var pkgLoc in GetInstalledPackageLocations())
						apps.AddRange(GetAppInfos(pkgLoc.Key, pkgLoc.Value));
				}
				catch (Exception ex)
				{
					logger.Warn(() => "Failed to retrieve installed apps. " + ex);
				}

			return apps;
		}

		public override string ToString() => $"(WinApp Id:{Id} Logo:{Logo} Package:{Package})";
		#endregion


		#region Private methods

		/// <summary>
		/// Filter predicate to find long cache keys that identify objects that should not be cached anymore.
		/// </summary>
		/// <param name="kvp">A <see cref="Cache{TKey,TValue}"/> item.</param>
		/// <returns><c>True</c> if the item can be removed.</returns>
		static bool CanBeRemoved (KeyValuePair<long, KeyValuePair<AppInfo, bool>> kvp)
		{
			long key = kvp.Key;
			return !Win32.IsWindow ((IntPtr)(key >> 32));
		}

		private static AppInfo Get(IntPtr hwnd, int pid, out bool isImmersiveProcess)
		{
			// appId stays null for non-app processes and when the user model id could not be read;
			// no AppInfo is then built.
			AppPackageInfo packInfo = AppPackageInfo.Create(hwnd, pid, out isImmersiveProcess, out string appId);
			if (appId != null)
			{
				IList<AppInfo> matchingApps = GetAppInfos(packInfo, appId);
				if (matchingApps.Count > 0)
					return matchingApps[0];
			}
			return null;
		}

		/// <summary>
		/// Dictionary of all app package names that are actually installed, keys are package names,
		/// values are installation locations.
		/// </summary>
		private static Dictionary<string, string> GetInstalledPackageLocations()
		{
		    var packLocs = new Dictionary<string, string>();
		    var pl = Registry.ClassesRoot.OpenSubKey (PackageRegKey, false);
		    if (pl == null)
				return new Dictionary<string, string>();

		    foreach (string packName in pl.GetSubKeyNames())
		    {
		        var pk = pl.OpenSubKey (packName, false);
		        if (pk != null)
		        {
		            object framework = pk.GetValue ("Framework", null);
		            // Framework packages are skipped, and a missing Framework value counts as not
		            // a framework. Packages without PackageRootFolder are skipped too.
		            if (framework == null || framework.ToString() == "0")
		            {
		                object root = pk.GetValue ("PackageRootFolder", null);
		                if (root != null)
		                    packLocs[packName] = root.ToString();
		            }
		        }
		    }
		    return packLocs;
		}

		private static IList<AppInfo> GetAppInfos(string appFullName, string dir)
		{
			logger.Trace(() => $"Getting info for app package '{appFullName}' from '{dir}'.");

			AppPackageInfo packInfo = AppPackageInfo.Parse(appFullName, dir);

			return packInfo != null ? GetAppInfos(packInfo, null) : new List<AppInfo>();
		}

		/// <summary>
		/// A null appId collects every application in the manifest; otherwise only the one whose Id
		/// equals it, compared case-sensitively.
		/// </summary>
		private static IList<AppInfo> GetAppInfos(AppPackageInfo pi, string appId)
		{
			logger.Trace(() => $"Getting app infos for '{pi.Name}' and appId '{appId ?? "(null)"}'...");

			var appInfos = new List<AppInfo>();

			string dir = pi.Path;
			string manifestFile = Path.Combine(dir, "AppxManifest.xml");

			if (File.Exists(manifestFile))
			{
				logger.Trace(() => $"Parsing app info file '{manifestFile}'.");
				try
				{
					var appManifestDoc = new XmlDocument();
					appManifestDoc.Load(manifestFile);

					var manifestNode = new NamespaceProbingXmlNodeWrapper(appManifestDoc, probedNamespaces);
					var packageNode = manifestNode["Package"];
					var identityNode = packageNode ["Identity"];
					// These overwrite the package's Publisher and Version. A missing Version
					// attribute makes new Version throw, which is caught and yields an empty list.
					pi.Publisher = identityNode.GetAttribute("Publisher");
					pi.Version = new Version(identityNode.GetAttribute("Version"));

					var appsNode = packageNode["Applications"];
					if (appsNode != null)
					{
						foreach (object o in appsNode.ChildNodes)
						{
							var appNode = o as XmlElement;
							if (appNode != null && appNode.Name.EndsWith("Application"))
							{
								string appNodeId = appNode.GetAttribute("Id");
								if (appId != null && !appId.Equals(appNodeId)) continue; // if not null, it must match

								var probeAppNode = new NamespaceProbingXmlElementWrapper(appNode, appsNode.ProbedNamespaces);
								Image logoImage = LogoHelper.GetLogoFromVisualElements(dir, probeAppNode)
												  ?? LogoHelper.GetPackageLogo(dir, packageNode);

								var appInfo = new AppInfo
								{
									Id = appNodeId,
									Logo = LogoHelper.TryConvertLogo(logoImage),
									Package = pi
								};

								appInfos.Add(appInfo);
							}
						}
					}
					else
					{
						// Without an Applications node, an entry is built only for a known appId.
						if (appId != null)
						{
							// Some apps (e.g. PowerShell) for some reason miss all UI elements.
							Image logoImage = LogoHelper.GetPackageLogo(dir, packageNode);
							appInfos.Add(
								new AppInfo
								{
									Id = appId,
									Logo = LogoHelper.TryConvertLogo(logoImage),
									Package = pi
								});
						}
					}
				}
				catch (Exception ex)
				{
					// A failure inside the loop, logo loading included, keeps the apps added so
					// far.
					logger.Warn(() => $"Failed to parse AppX manifest {manifestFile}. {ex}");
				}
			}
			return appInfos;
		}
		#endregion
	} // (class AppInfo)
#endregion
}
