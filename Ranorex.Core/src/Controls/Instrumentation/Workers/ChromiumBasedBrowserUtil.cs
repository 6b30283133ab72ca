/*
 * Writes and removes the per-hive registry entry that tells a Chromium-based browser where the
 * native messaging host manifest is. It also lists hive and view pairs for callers to iterate.
 * Both public operations log failures and report them as a boolean result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using NLog;
using Ranorex.Libs;

namespace Ranorex.Controls.Instrumentation.Workers
{
	internal static class ChromiumBasedBrowserUtil
	{
		private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Returns false without touching the registry when the assembly directory is unknown; any
		/// registry exception is logged and turned into false.
		/// </summary>
		internal static bool CreateOrUpdateMsgHostRegistryEntry(RegistryHive hive, RegistryView view, string path)
		{
			var binDir = RanorexEnvironment.GetRanorexAssemblyDir();
			if (binDir == null)
				return false;

			try
			{
				InstallFor(hive, view, path, binDir);
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, $"Install message host key failed for {hive} {view}");
			}

			return false;
		}

		/// <summary>
		/// Also returns false when the assembly directory is unknown, so nothing is deleted in that
		/// case.
		/// </summary>
		internal static bool DeleteMsgHostRegistryEntry(RegistryHive hive, RegistryView view, string path)
		{
			var binDir = RanorexEnvironment.GetRanorexAssemblyDir();
			if (binDir == null)
				return false;

			try
			{
				DeleteFor(hive, view, path);
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, $"Uninstall message host key failed for hive={hive} view={view} path={path}");
				return false;
			}
		}

		/// <summary>
		/// Yields both registry views lazily; the order is 32-bit first, then 64-bit.
		/// </summary>
		internal static IEnumerable<Tuple<RegistryHive, RegistryView>> GetLocalMachineHiveAndViewPermutations()
		{
			yield return Tuple.Create(RegistryHive.LocalMachine, RegistryView.Registry32);
			yield return Tuple.Create(RegistryHive.LocalMachine, RegistryView.Registry64);
		}

		internal static IEnumerable<Tuple<RegistryHive, RegistryView>> GetCurrentUserHiveAndViewPermutations()
		{
			yield return Tuple.Create(RegistryHive.CurrentUser, RegistryView.Registry32);
			yield return Tuple.Create(RegistryHive.CurrentUser, RegistryView.Registry64);
		}

		private static void InstallFor(RegistryHive hive, RegistryView view, string path, string binDir)
		{
			// CreateSubKey opens an existing key or creates it, so repeated calls overwrite the
			// unnamed default value with the current manifest path.
			var key = OpenBaseKey(hive, view).CreateSubKey(path);
			key.SetValue(string.Empty, Path.Combine(binDir, "Ranorex.Plugin.ChromeMsgHost.manifest"));
			key.Flush();
		}

		private static void DeleteFor(RegistryHive hive, RegistryView view, string path)
		{
			// DeleteSubKeyTree removes the key with all children and throws when the path does not
			// exist; the caller logs that and returns false.
			OpenBaseKey(hive, view).DeleteSubKeyTree(path);
		}

		private static RegistryKey OpenBaseKey(RegistryHive hive, RegistryView view)
		{
			return RegistryKey.OpenBaseKey(hive, view);
		}
	}
}
