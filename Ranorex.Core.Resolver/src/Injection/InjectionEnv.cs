using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;

namespace Ranorex.Core.Injection
{
#pragma warning disable 1591, 618 // Ignore obsolete warning until it is removed
	/// <summary>
	///     Ranorex application injection environment.
	/// </summary>
	public class InjectionEnv
	{
		/// <summary>
		/// Key prefix in a process's Data; the flavor name is appended, so each flavor is marked
		/// separately for the same process.
		/// </summary>
		const string MarkedAsBlackListedId = "MarkedAsBlackListed_";

		private InjectionEnv()
		{
		}

		internal ProcessCache ProcessCache { get; } = new ProcessCache();

		/// <summary>
		/// Singleton: the one and only Ranorex environment instance.
		/// </summary>
		static InjectionEnv instance;

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "rx")]
		internal static InjectionEnv Instance =>
			instance ?? (instance = new InjectionEnv());

		internal bool IsIgnoredProcess(int processId)
		{
			var pi = ProcessCache.Get(processId);
			// A process missing from the cache counts as not ignored.
			return pi != null && pi.IsIgnored;
		}

		internal bool IsCachedProcessMarkedAsBlackListed(int processId, string flavorName)
		{
			var pi = Instance.ProcessCache.Get(processId);
			// Without a cache entry the process counts as not blacklisted.
			if (pi == null)
				return false;

			var data = pi.Data;
			// Locks the Data dictionary itself, as MarkCachedProcessAsBlackListed does, so a check
			// and a mark on the same process never interleave.
			System.Threading.Monitor.Enter(data);
			try
			{
				return pi.Data.ContainsKey(MarkedAsBlackListedId + flavorName);
			}
			finally
			{
				System.Threading.Monitor.Exit(data);
			}
		}

		internal void MarkCachedProcessAsBlackListed(int processId, string flavorName)
		{
			var pi = Instance.ProcessCache.Get(processId);
			// Only cached processes can be marked; otherwise nothing is recorded, and a later
			// check still returns false.
			if (pi == null)
				return;

			var data = pi.Data;
			System.Threading.Monitor.Enter(data);
			try
			{
				pi.Data[MarkedAsBlackListedId + flavorName] = true;
			}
			finally
			{
				System.Threading.Monitor.Exit(data);
			}
		}
	}
#pragma warning restore 1591, 618
}




namespace Ranorex.Core.Injection
{
	/// <summary>
	/// Encapsulate the result of a hook installation.
	/// </summary>
	public struct HookResult
	{
		/// <summary>
		/// Final hook result (i.e. how was the hook established).
		/// </summary>
		public readonly HookResultType Type;
		/// <summary>
		/// Win32 error code of error, otherwise 0.
		/// </summary>
		public readonly int Win32Error;
		/// <summary>
		/// Handle of the associated window.
		/// </summary>
		public readonly IntPtr Window;
		/// <summary>
		/// Handle of the [candidate] hook.
		/// </summary>
		public readonly IntPtr HookHandle;
		/// <summary>
		/// Process ID of produced process [or process owing the window when a window handle was hooked].
		/// </summary>
		public readonly uint ProcessID;

		/// <summary>
		/// Creates a <see cref="HookResult"/> given its arguments.
		/// </summary>
		/// <param name="type"><see cref="HookResultType"/>.</param>
		/// <param name="win32Error">Win32 error.</param>
		/// <param name="window">Associated window.</param>
		/// <param name="hookHandle">Hook handle.</param>
		/// <param name="processId">Process ID of produced process.</param>
		public HookResult(HookResultType type, int win32Error, IntPtr window, IntPtr hookHandle, uint processId)
		{
			Type = type;
			Win32Error = win32Error;
			Window = window;
			HookHandle = hookHandle;
			ProcessID = processId;
		}

		/// <summary>
		/// Indicates whether installing the hook was a success.
		/// </summary>
		/// <returns></returns>
		public bool IsSuccess()
		{
			return Type == HookResultType.Success;
		}
	}
}
