/*
 * Static service locator that holds a default implementation of each shared service; every
 * property is settable so another implementation can be swapped in.
 */
namespace Ranorex.Dex.Common.Util
{
	using System.Diagnostics;
	using System.Threading;

	using Ranorex.Common.IO;
	using Ranorex.Common.Network;
	using Ranorex.Common.Process;
	using Ranorex.Dex.Common.Time;

	public static class BaseServices
	{
		/// <summary>
		/// Conditional("DEBUG") drops calls to this method from builds without DEBUG, so there
		/// mainThreadId stays -1.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DebugRegisterMainThread()
		{
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		[Conditional("DEBUG")]
		public static void DebugAssertNotMainThread()
		{
		}

		[Conditional("DEBUG")]
		public static void DebugAssertMainThread()
		{
		}

		public static ITimeProvider TimeProvider { get; set; } = new DefaultTimeProvider();
		public static IWebIO WebIO { get; set; } = new NoWebIO();
		public static IDexSystemIO SystemIO { get; set; } = new DexSystemIO();
		public static IFileSystemService FileSystem { get; set; } = new FileSystemService();
		public static INetworkService Network { get; set; } = new NetworkService();
		public static IProcessService Process { get; set; } = new ProcessService();
		/// <summary>
		/// Static initializers run in textual order, so SystemIO and FileSystem are already set
		/// here; PathService keeps these instances even if the properties are replaced later.
		/// </summary>
		public static IPathService PathService { get; set; } = new PathService(SystemIO, FileSystem);
		public static IArchiveIO ArchiveIO { get; set; } = new ArchiveIO();
		public static IWindowsInterop WindowsInterop { get; set; } = new NoWindowsInterop();

		private static int mainThreadId = -1;

		public static bool DisableThreadCheck = false;
	}
}
